using UnityEngine;

/// <summary>
/// Scene data for the main menu, parent lock, settings, rest reminder and my works.
/// </summary>
public static partial class Host
{
    private static void SceneMenu()
    {
    }
}
