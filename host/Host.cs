using System;
using System.Globalization;
using UnityEngine;
using UnityFramework;

/// <summary>
/// The start: plays the Unity player's part. It fills the prefab placeholder table (what the project's prefabs
/// would carry), creates the boot object and runs the loop until Application.Quit() or the given seconds.
/// </summary>
public static class Host
{
    public static void FillPrefabs()
    {
        foreach (EUITYPE type in Enum.GetValues(typeof(EUITYPE)))
        {
            Type script = typeof(UIBase).Assembly.GetType("UI" + type);
            if (script == null)
            {
                continue;
            }
            EUILEVELTYPE level = LevelOf(type);
            PrefabTable.Register(UIManager.UIPath(type), script, go => go.GetComponent<UIBase>().UILevelType = level);
        }
        PrefabTable.Register("pfb/step/None", typeof(GameStepBase));
        PrefabTable.Register("pfb/step/LaunchBall", typeof(LaunchBallStep));
        PrefabTable.Register("pfb/step/CleanUp", typeof(CleanUpStep));
        PrefabTable.Register("pfb/step/ColorPicture", typeof(ColorPictureStep));
        PrefabTable.Register("Game/GameStep", typeof(GameStepRoot), go =>
        {
            new GameObject("HideRoot", typeof(RectTransform)).transform.SetParent(go.transform, false);
            new GameObject("ShowRoot", typeof(RectTransform)).transform.SetParent(go.transform, false);
        });
        PrefabTable.Register("gameobject/takephoto/takephoto", typeof(FixPNG));
    }

    private static EUILEVELTYPE LevelOf(EUITYPE type)
    {
        switch (type)
        {
            case EUITYPE.Transition:
            case EUITYPE.UnLock:
            case EUITYPE.SharePanel:
            case EUITYPE.MoreApp:
            case EUITYPE.TipAd:
            case EUITYPE.Characteristic:
            case EUITYPE.Rest:
                return EUILEVELTYPE.Middle;
            case EUITYPE.Waiting:
            case EUITYPE.DownloadApk:
            case EUITYPE.ParentLock:
                return EUILEVELTYPE.Pop;
            case EUITYPE.TipWindow:
            case EUITYPE.StartAd:
                return EUILEVELTYPE.Tip;
            default:
                return EUILEVELTYPE.Main;
        }
    }

    /// <summary>
    /// The boot scene's object.
    /// </summary>
    public static GameObject Boot()
    {
        GameObject boot = new GameObject("Client");
        boot.AddComponent<Client>();
        boot.AddComponent<UmengManager>();
        return boot;
    }

    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : float.MaxValue;
        FillPrefabs();
        Boot();
        PlayerLoop.RunFor(seconds, true);
    }
}
