/// <summary>
/// 界面层次
/// </summary>
namespace UnityFramework
{
    /// <summary>
    /// Implicit values run from Hide as 0 to Tip as 4, in declaration order.
    /// </summary>
    public enum EUILEVELTYPE
    {
        Hide = 0,
        Main,
        Middle,
        Pop,
        Tip,
    }
}
