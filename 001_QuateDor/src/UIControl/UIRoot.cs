/*
 * Instance finds or creates the "UIRoot" object and gives it a UIRoot component if it has none. It
 * then resolves the NormalRoot, FixedRoot and PopupRoot children, creating any that are missing,
 * and a UICamera child with a Camera. UIPage uses these layers to parent pages by type.
 */
using UnityEngine;

namespace UIControl
{
    /// <summary>
    /// UI根节点：NormalRoot、FixedRoot、PopupRoot 三层页面根和 UI 相机
    /// </summary>
    public class UIRoot : MonoBehaviour
    {
        /// <summary>
        /// Cached on first access; it is resolved again if the object has been destroyed, since a
        /// destroyed object compares equal to null.
        /// </summary>
        private static UIRoot m_Instance;
        /// <summary>
        /// Instance overwrites these fields with the found or created children on first access.
        /// </summary>
        public Transform root;
        public Transform fixedRoot;
        public Transform normalRoot;
        public Transform popupRoot;
        public Camera uiCamera;

        public static UIRoot Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    GameObject go = GameObject.Find("UIRoot") ?? new GameObject("UIRoot");
                    m_Instance = go.GetComponent<UIRoot>() ?? go.AddComponent<UIRoot>();
                    m_Instance.root = go.transform;
                    m_Instance.normalRoot = Child(go.transform, "NormalRoot");
                    m_Instance.fixedRoot = Child(go.transform, "FixedRoot");
                    m_Instance.popupRoot = Child(go.transform, "PopupRoot");
                    Transform cam = Child(go.transform, "UICamera");
                    m_Instance.uiCamera = cam.GetComponent<Camera>() ?? cam.gameObject.AddComponent<Camera>();
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// Transform.Find with a plain name searches only direct children. A missing child is
        /// created under the parent, keeping its local values.
        /// </summary>
        static Transform Child(Transform parent, string name)
        {
            Transform t = parent.Find(name);
            if (t == null)
            {
                t = new GameObject(name).transform;
                t.SetParent(parent, false);
            }
            return t;
        }
    }
}
