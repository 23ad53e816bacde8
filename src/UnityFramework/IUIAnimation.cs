/*
 * Entry animation is a coroutine; exit animation signals its end by callback.
 */
using System.Collections;

namespace UnityFramework
{
    /// <summary>
    /// 界面进出场动画
    /// </summary>
    public interface IUIAnimation
    {
        IEnumerator AppearAnimation();
        void DisappearAnimation(Callback finishAction);
    }
}
