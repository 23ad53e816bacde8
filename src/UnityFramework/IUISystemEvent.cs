namespace UnityFramework
{
    /// <summary>
    /// 系统事件
    /// </summary>
    public interface IUISystemEvent
    {
        void OnBackPressed();
    }
}
