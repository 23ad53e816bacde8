/*
 * A Hide/Show int enum that shares its name with the global ushort EGAMESTEP.
 */
namespace UnityFramework
{
    public enum EGAMESTEP : int
    {
        Hide = 0,
        Show,
    }
}
