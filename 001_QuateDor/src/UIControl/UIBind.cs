/*
 * Bind points UIPage's synchronous UI loader at Resources.Load, and the static isBind flag makes
 * repeat calls do nothing.
 */
using UnityEngine;


namespace UIControl
{
    //绑定类，让UI框架可以访问资源加载类
    public class UIBind : MonoBehaviour
    {
        static bool isBind = false;
        /// <summary>
        /// 将UI和其他类进行绑定
        /// </summary>
        public static void Bind()
        {
            //绑定UI框架和资源加载方式
            if (!isBind)
            {
                isBind = true;
                UIPage.delegateSyncLoadUI = Resources.Load;
            }

        }
    }

}
