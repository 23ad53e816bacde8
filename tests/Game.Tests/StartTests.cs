using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartReachesTheMainMenu()
    {
        GameRun.ToMainMenu();
        Assert.Empty(GameRun.Errors);
    }

    /// <summary>
    /// A start prefab that is not in the build (a step, the photo taker) ends the game with the error, not a wait.
    /// </summary>
    [Fact]
    public void StartQuitsWhenAStartPrefabFailsToLoad()
    {
        IDictionary prefabs = (IDictionary)typeof(PrefabTable).GetField("s_Entries", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        foreach (string missing in new[] { "pfb/step/CleanUp", "gameobject/takephoto/takephoto" })
        {
            GameRun.Reset();
            prefabs.Remove(missing);
            Host.Boot();
            Assert.True(GameRun.Until(() => PlayerLoop.QuitRequested), missing + ": the start kept waiting");
            Assert.Null(GameRun.Screen<UIMainMenu>());
            Assert.Contains(GameRun.Errors, e => e.Contains(missing));
        }
    }
}
