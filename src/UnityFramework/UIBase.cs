using System.Collections;
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 界面基类
    /// </summary>
    public abstract class UIBase : MonoBehaviour, IUILifeCycle, IUISystemEvent, IUIAnimation
    {
        /// <summary>
        /// 界面是否初始化
        /// </summary>
        public bool Inited { get; protected set; }

        /// <summary>
        /// 控制节点
        /// </summary>
        public RectTransform RectTransform { get; protected set; }

        /// <summary>
        /// 控制节点
        /// </summary>
        public Transform Transform { get; protected set; }

        /// <summary>
        /// 界面类型
        /// </summary>
        public EUITYPE UIType;

        /// <summary>
        /// 界面层级
        /// </summary>
        public EUILEVELTYPE UILevelType;

        /// <summary>
        /// 在悬浮层级的Index
        /// </summary>
        public int SiblingIndex;

        /// <summary>
        /// 销毁类型
        /// </summary>
        public UIDestroyType DestoryType;

        /// <summary>
        /// 界面是否响应输入
        /// </summary>
        protected bool _handelAble;

        /// <summary>
        ///  界面第一次创建调用
        /// </summary>
        public virtual void OnCreate()
        {
            // Subclasses must call base.OnCreate before using RectTransform or Transform.
            RectTransform = GetComponent<RectTransform>();
            Transform = transform;
        }

        /// <summary>
        /// 界面destroy调用
        /// </summary>
        public virtual void OnDestroy()
        {
            
        }

        /// <summary>
        /// 界面可见（可以不做继承和对应的生命周期处理）
        /// </summary>
        public virtual void OnVisible()
        {
            // Visibility is tied to the active state. OnStop deactivates the object, which also
            // stops coroutines running on it.
            gameObject.SetActive(true);
        }

        /// <summary>
        /// 界面不可见时调用（可以不做继承和对应的生命周期处理）
        /// </summary>
        public virtual void OnStop()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 界面获取输入焦点，相应消息和事件（可以不做继承和对应的生命周期处理）
        /// </summary>
        public virtual void OnResume()
        {
            // OnResume and OnPause toggle only this base flag.
            _handelAble = true;
        }

        /// <summary>
        /// 界面失去输入焦点不再相应消息和事件（可以不做继承和对应的生命周期处理）
        /// </summary>
        public virtual void OnPause()
        {
            _handelAble = false;
        }

        /// <summary>
        /// 设备返回键处理
        /// </summary>
        public abstract void OnBackPressed();

        /// <summary>
        /// 浮窗类型
        /// </summary>
        public bool FloatingWindow;

        #region 进出场动画

        /// <summary>
        /// 进场动画
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerator AppearAnimation()
        {
            // The default entrance waits one frame and then ends.
            yield return null;
        }

        /// <summary>
        /// 退场动画
        /// </summary>
        /// <param name="finishAction"></param>
        public virtual void DisappearAnimation(Callback finishAction)
        {
            // The default exit has no animation. It pauses input and then calls finishAction at
            // once; a null callback is allowed.
            OnPause();

            if (finishAction != null)
            {
                finishAction.Invoke();
            }
        }

        #endregion

    }
}
