using UnityEngine;

/// <summary>
/// Scene data for ColorPicture and unlocking pictures.
/// </summary>
public static partial class Host
{
    private static void SceneColorPicture()
    {
    }
}
