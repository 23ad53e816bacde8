namespace UnityFramework
{
    /// <summary>
    /// 单例接口：实例创建后调用一次 OnSingletonInit
    /// </summary>
    public interface ISingleton
    {
        void OnSingletonInit();
    }
}
