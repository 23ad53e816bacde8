/*
 * Kinds of network connection: none, mobile or WIFI; None is zero.
 */
namespace UnityFramework
{
    /// <summary>
    /// 网络类型
    /// </summary>
    public enum ENETWORKTYPE
    {
        None = 0,
        Mobile,
        WIFI,
    }
}
