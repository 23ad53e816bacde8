using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityFramework;

/// <summary>
/// The start: plays the Unity player's part. It fills the prefab placeholder table (what the project's prefabs
/// would carry), creates the boot object and runs the loop until Application.Quit() or the given seconds.
/// </summary>
public static partial class Host
{
    /// <summary>
    /// Scene data: what a prefab's inspector would hold beyond its blank references (list entries, child objects).
    /// The Scene*.cs files beside this one add to it, one area each.
    /// </summary>
    private static readonly Dictionary<string, Action<GameObject>> _scene = new Dictionary<string, Action<GameObject>>();

    private static void Scene(string path, Action<GameObject> setup)
    {
        Action<GameObject> before;
        _scene[path] = _scene.TryGetValue(path, out before) ? before + setup : setup;
    }

    private static void Register(string path, Type script, Action<GameObject> setup = null)
    {
        PrefabTable.Register(path, script, go =>
        {
            Action<GameObject> scene;
            setup?.Invoke(go);
            if (_scene.TryGetValue(path, out scene))
            {
                scene(go);
            }
        });
    }

    public static void FillPrefabs()
    {
        _scene.Clear();
        SceneActivities();
        SceneColorPicture();
        SceneMenu();
        SceneNet();
        foreach (EUITYPE type in Enum.GetValues(typeof(EUITYPE)))
        {
            Type script = typeof(UIBase).Assembly.GetType("UI" + type);
            if (script == null)
            {
                continue;
            }
            EUILEVELTYPE level = LevelOf(type);
            Register(UIManager.UIPath(type), script, go => go.GetComponent<UIBase>().UILevelType = level);
        }
        Register("pfb/step/None", typeof(GameStepBase));
        Register("pfb/step/LaunchBall", typeof(LaunchBallStep));
        Register("pfb/step/CleanUp", typeof(CleanUpStep));
        Register("pfb/step/ColorPicture", typeof(ColorPictureStep));
        Register("Game/GameStep", typeof(GameStepRoot), go =>
        {
            Child(go, "HideRoot");
            Child(go, "ShowRoot");
        });
        Register("gameobject/takephoto/takephoto", typeof(FixPNG));
    }

    /// <summary>
    /// A child object with the given name and components, as a prefab's hierarchy holds it.
    /// </summary>
    private static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        return PrefabTable.AddChild(parent, name, components);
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
