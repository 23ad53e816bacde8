/*
 * A singleton component that relays Unity's destroy, focus and pause messages as C# events, so
 * code that is not a component can react to them.
 */
namespace UnityFramework
{
    /// <summary>
    /// 协程管理器：给不是组件的代码开协程，并转发应用的销毁、焦点、暂停事件；焦点变化同时广播 BroadcastCmd.AppFocusOrPause
    /// </summary>
    public class CoroutineManager : MonoSingleton<CoroutineManager>
    {
        public event Callback onDestroy;
        public event Callback<bool> onApplicationFocus;
        public event Callback<bool> onApplicationPause;

        private void OnDestroy()
        {
            if (onDestroy != null)
            {
                onDestroy();
            }
        }

        private void OnApplicationFocus(bool focus)
        {
            if (onApplicationFocus != null)
            {
                onApplicationFocus(focus);
            }
            // This is sent after the event handlers run, and also when none are attached. Pause is
            // only raised as an event and sends no broadcast.
            BroadcastManager.Broadcast<bool>((ushort)BroadcastCmd.AppFocusOrPause, focus);
        }

        private void OnApplicationPause(bool pause)
        {
            if (onApplicationPause != null)
            {
                onApplicationPause(pause);
            }
        }
    }
}
