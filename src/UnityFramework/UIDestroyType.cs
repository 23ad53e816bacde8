namespace UnityFramework
{
    public enum UIDestroyType : int
    {
        /// <summary>
        /// 释放掉
        /// </summary>
        Destory = 0,
        /// <summary>
        /// 隐藏掉
        /// </summary>
        Hide,
    }
}
