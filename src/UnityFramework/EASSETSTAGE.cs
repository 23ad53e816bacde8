namespace UnityFramework
{
    /// <summary>
    /// 资源项的加载阶段
    /// </summary>
    public enum EASSETSTAGE
    {
        /// <summary>
        /// 未加载（新建、加载失败或已释放）
        /// </summary>
        NONE = 0,
        /// <summary>
        /// 资源文件已找到，正在逐个取出对象
        /// </summary>
        LOADINGFINISH,
        /// <summary>
        /// 对象全部取出，可以从 AssetObjectDic 使用
        /// </summary>
        RESOURCES_OBJECT_LOADED,
        /// <summary>
        /// 阶段数量
        /// </summary>
        ASSETSTAGECOUNT,
    }
}
