using UnityEngine;

/// <summary>
/// Scene data for LaunchBall, CleanUp and the transition.
/// </summary>
public static partial class Host
{
    private static void SceneActivities()
    {
    }
}
