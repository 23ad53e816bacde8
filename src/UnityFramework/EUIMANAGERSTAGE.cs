namespace UnityFramework
{
    public enum EUIMANAGERSTAGE
    {
        /// <summary>
        /// 普通状态
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 正在进行加载
        /// </summary>
        Loading
    }
}
