/*
 * Pages share a static stack, m_currentPageNodes, whose last entry is the top. ShowPage fetches or
 * creates the single instance for a type and stores the data on it. Show loads the prefab through
 * delegateSyncLoadUI under the UIRoot layer for the page's type, running Awake only then. Every
 * Show then calls Active, Refresh and PopNode. ClosePage pops the top page and shows the one below
 * it again only when the closed page is Normal. DestoryGam drops a page from the cache, so the
 * next ShowPage builds a new instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UIControl
{
    /// <summary>
    /// 页面基类：页面按类型缓存，首次显示时由 uiPath 加载预制体，HideOther 隐藏其他页面，NeedBack 的页面可返回
    /// </summary>
    public abstract class UIPage
    {
        public string name = string.Empty;
        public UIType type = UIType.Normal;
        public UIMode mode = UIMode.DoNothing;
        public UICollider collider = UICollider.None;
        public string uiPath = string.Empty;
        public GameObject gameObject;
        public Transform transform;
        protected object m_data = null;
        /// <summary>
        /// Set by ShowPage before Show runs, so Awake and Refresh can read it.
        /// </summary>
        public object data { get { return m_data; } }

        //所有页面
        public static Dictionary<string, UIPage> allPages;
        //当前显示的页面，末尾为最上层
        private static List<UIPage> m_currentPageNodes;
        /// <summary>
        /// Null when no page is on the stack.
        /// </summary>
        public static UIPage CurrentPage { get { return m_currentPageNodes == null || m_currentPageNodes.Count == 0 ? null : m_currentPageNodes[m_currentPageNodes.Count - 1]; } }
        /// <summary>
        /// Show calls this to get the prefab for uiPath, so it has to be set before the first page
        /// is shown.
        /// </summary>
        public static Func<string, Object> delegateSyncLoadUI = null;

        public UIPage(UIType type, UIMode mod, UICollider col)
        {
            this.type = type;
            this.mode = mod;
            this.collider = col;
            // The full type name, the same key that GetPage uses in allPages.
            this.name = this.GetType().ToString();
            UIBind.Bind();
        }

        public virtual void Awake(GameObject go) { }

        protected static void Destroy(Object obj)
        {
            Object.Destroy(obj);
        }

        public virtual void Refresh() { }

        public virtual void Active()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 返回：关闭当前页面，回到上一个页面
        /// </summary>
        public virtual void Back()
        {
            // The static ClosePage closes the top of the stack, not necessarily this page.
            ClosePage();
        }

        private bool isActive()
        {
            // activeSelf reflects only this object's own flag, not whether its parents are active.
            return gameObject != null && gameObject.activeSelf;
        }

        protected void Show()
        {
            if (gameObject == null)
            {
                GameObject go = Object.Instantiate(delegateSyncLoadUI(uiPath)) as GameObject;
                // Fixed pages go under fixedRoot, PopUp pages under popupRoot, and every other
                // type under normalRoot.
                Transform parent = type == UIType.Fixed ? UIRoot.Instance.fixedRoot : type == UIType.PopUp ? UIRoot.Instance.popupRoot : UIRoot.Instance.normalRoot;
                go.transform.SetParent(parent, false);
                gameObject = go;
                transform = go.transform;
                Awake(go);
            }
            // Active and Refresh run on every show, even for a page that is already loaded.
            // PopNode runs last, so a HideOther page is visible before the others are hidden.
            Active();
            Refresh();
            PopNode(this);
        }

        private static void PopNode(UIPage page)
        {
            if (m_currentPageNodes == null)
            {
                m_currentPageNodes = new List<UIPage>();
            }
            // A page that hides nothing (DoNothing: the delete confirmation) is no step back: closing it shows no page again.
            if (page.type != UIType.Normal && page.mode != UIMode.NeedBack || page.mode == UIMode.DoNothing)
            {
                // && binds tighter than ||, so a page stays off the stack when it is neither
                // Normal nor NeedBack, or when it is DoNothing. For example, a PopUp with NeedBack
                // is tracked, while a Fixed page with HideOther is not.
                return;
            }
            // Removing and then adding moves a page that is already listed to the top, so the
            // stack never holds a page twice.
            m_currentPageNodes.Remove(page);
            m_currentPageNodes.Add(page);
            if (page.mode == UIMode.HideOther)
            {
                // Hidden pages stay on the stack, so ClosePage can show them again later.
                foreach (UIPage other in m_currentPageNodes.ToArray())
                {
                    if (other != page && other.isActive())
                    {
                        other.Hide();
                    }
                }
            }
        }

        private static T GetPage<T>() where T : UIPage, new()
        {
            if (allPages == null)
            {
                allPages = new Dictionary<string, UIPage>();
            }
            string pageName = typeof(T).ToString();
            UIPage page;
            if (!allPages.TryGetValue(pageName, out page))
            {
                // One instance per type, created through the parameterless constructor that the
                // new() constraint requires.
                page = new T();
                allPages.Add(pageName, page);
            }
            return (T)page;
        }

        public static void ShowPage<T>() where T : UIPage, new()
        {
            ShowPage<T>(null);
        }

        public static void ShowPage<T>(object pageData) where T : UIPage, new()
        {
            T page = GetPage<T>();
            // The data is replaced on every call; the overload without data stores null.
            page.m_data = pageData;
            page.Show();
        }

        /// <summary>
        /// 关闭最上层页面；关闭的是普通页面时重新显示它下面的页面（弹窗不曾隐藏它）
        /// </summary>
        public static void ClosePage()
        {
            if (m_currentPageNodes == null || m_currentPageNodes.Count == 0)
            {
                return;
            }
            UIPage closePage = m_currentPageNodes[m_currentPageNodes.Count - 1];
            // Example: with stack [A, B], closing B leaves [A] and, if B is Normal, calls
            // A.Show(). That reactivates and refreshes A and, through PopNode, keeps it on top. If
            // B is a pop-up, A was never hidden and is not shown again.
            m_currentPageNodes.RemoveAt(m_currentPageNodes.Count - 1);
            if (closePage.isActive())
            {
                closePage.Hide();
            }
            if (m_currentPageNodes.Count > 0 && closePage.type == UIType.Normal)
            {
                m_currentPageNodes[m_currentPageNodes.Count - 1].Show();
            }
        }

        public static void ClosePage<T>() where T : UIPage
        {
            UIPage page;
            if (allPages == null || !allPages.TryGetValue(typeof(T).ToString(), out page))
            {
                return;
            }
            // When the page is on top, ClosePage is used so that the page below reappears. A page
            // deeper in the stack is just removed and hidden, and nothing is re-shown.
            if (m_currentPageNodes != null && m_currentPageNodes.Count > 0 && m_currentPageNodes[m_currentPageNodes.Count - 1] == page)
            {
                ClosePage();
                return;
            }
            m_currentPageNodes?.Remove(page);
            if (page.isActive())
            {
                page.Hide();
            }
        }

        /// <summary>
        /// 关闭页面并销毁其物体
        /// </summary>
        public static void CloseWithGam<T>() where T : UIPage
        {
            ClosePage<T>();
            DestoryGam<T>();
        }

        /// <summary>
        /// 销毁页面物体，下次显示时重新加载
        /// </summary>
        public static void DestoryGam<T>() where T : UIPage
        {
            UIPage page;
            if (allPages == null || !allPages.TryGetValue(typeof(T).ToString(), out page))
            {
                return;
            }
            m_currentPageNodes?.Remove(page);
            // Removing the page from the cache means the next ShowPage constructs a new instance,
            // which loads the prefab again.
            allPages.Remove(typeof(T).ToString());
            if (page.gameObject != null)
            {
                // Unity destroys the object at the end of the frame, not immediately.
                Object.Destroy(page.gameObject);
            }
        }
    }
}
