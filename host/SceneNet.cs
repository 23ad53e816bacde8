using UnityEngine;

/// <summary>
/// Scene data for the start ad, update check, discovery, cartoon city and more apps.
/// </summary>
public static partial class Host
{
    private static void SceneNet()
    {
    }
}
