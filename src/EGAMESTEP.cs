/*
 * Game steps as fixed ushort values; UnityFramework declares a separate int enum with the same
 * name.
 */
using UnityEngine;

public enum EGAMESTEP : ushort
{
    None=0,
    LaunchBall=1,
    CleanUp=2,
    ColorPicture=3,
}
