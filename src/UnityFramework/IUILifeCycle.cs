/*
 * Six hooks a screen implements: create, destroy, visible, stop, resume and pause.
 */
namespace UnityFramework
{
    /// <summary>
    /// 界面生命周期，由 UIManager 调用
    /// </summary>
    public interface IUILifeCycle
    {
        void OnCreate();
        void OnDestroy();
        void OnVisible();
        void OnStop();
        void OnResume();
        void OnPause();
    }
}
