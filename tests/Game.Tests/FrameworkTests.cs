/*
 * Exercises the framework's managers one at a time against a freshly reset game: the broadcast bus
 * by event id and payload type, the UI manager's screen creation, closing and back-key handling,
 * resource loading and unloading, permission answers from the device handler, and HTTP callbacks.
 * Each test begins with GameRun.Reset, so singletons, listeners and logged errors start empty, and
 * each ends by asserting that nothing was logged as an error or exception. Coroutines are either
 * drained on the spot with Run or advanced frame by frame through GameRun.Until and GameRun.Run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityFramework;
using Xunit;

/// <summary>
/// The rules the framework's managers keep for the game: the bus, the screens' lifecycle, loads and HTTP answers.
/// </summary>
public class FrameworkTests
{
    /// <summary>
    /// Drives a coroutine to its end on the calling thread by calling MoveNext until it returns
    /// false; Current is never read, so a yielded wait or nested routine is stepped past rather
    /// than waited on.
    /// </summary>
    private static void Run(IEnumerator routine)
    {
        while (routine.MoveNext())
        {
        }
    }

    [Fact]
    public void BusDeliversByIdAndPayloadAndNotAfterRemoval()
    {
        // No server is started, since nothing here makes a request.
        GameRun.Reset(false);
        // The bus takes ushort ids, so events from the UI enum, the game enum and the command enum
        // are all cast to it before use.
        ushort page = (ushort)EBROADCASTEVENT_UI.Discovery_TablePage;
        ushort coin = (ushort)EBROADCASTEVENT_GAME.ColorPictureCoinCount;
        ushort over = (ushort)EBROADCASTEVENT_GAME.CleanUpOver;
        ushort net = (ushort)BroadcastCmd.NetWorkTypeChanged;
        List<string> got = new List<string>();
        Callback<string> onPage = p => got.Add("page " + p);
        Callback<string> onPage2 = p => got.Add("page2 " + p);
        Callback<int> onCoin = n => got.Add("coin " + n);
        Callback onOver = () => got.Add("over");
        // Two payloads of one enum type; the handler formats them as "from>to", and enum values
        // print by name.
        Callback<ENETWORKTYPE, ENETWORKTYPE> onNet = (from, to) => got.Add(from + ">" + to);
        BroadcastManager.AddListener(page, onPage);
        BroadcastManager.AddListener(coin, onCoin);
        BroadcastManager.AddListener(over, onOver);
        BroadcastManager.AddListener(net, onNet);
        BroadcastManager.Broadcast(page, "2");
        BroadcastManager.Broadcast(coin, 5);
        BroadcastManager.Broadcast(over);
        BroadcastManager.Broadcast(net, ENETWORKTYPE.None, ENETWORKTYPE.WIFI);
        // Each listener ran during its Broadcast call and in call order, so the list holds one
        // entry for each broadcast in the order they were sent.
        Assert.Equal(new[] { "page 2", "coin 5", "over", "None>WIFI" }, got);

        got.Clear();
        // onPage2 is added before onPage is removed, so removal has to drop only the given
        // delegate and keep the other listener on the same id.
        BroadcastManager.AddListener(page, onPage2);
        BroadcastManager.RemoveListener(page, onPage);
        BroadcastManager.RemoveListener(coin, onCoin);
        BroadcastManager.RemoveListener(over, onOver);
        BroadcastManager.RemoveListener(net, onNet);
        // Ids whose only listener was removed must take a broadcast without calling anything or
        // logging an error, which the Errors check at the end covers.
        BroadcastManager.Broadcast(page, "3");
        BroadcastManager.Broadcast(coin, 6);
        BroadcastManager.Broadcast(over);
        BroadcastManager.Broadcast(net, ENETWORKTYPE.WIFI, ENETWORKTYPE.None);
        // Only the listener that was added after the first round answers.
        Assert.Equal(new[] { "page2 3" }, got);
        Assert.Empty(GameRun.Errors);
    }

    [Fact]
    public void ScreenIsCreatedOnceClosedPerDestoryTypeAndTheTopOneGetsTheBackKey()
    {
        // No server is needed for opening and closing screens.
        GameRun.Reset(false);
        UIManager manager = UIManager.Instance;
        // Init is drained before any OpenUI call, so every open below runs against an initialised
        // manager.
        Run(manager.Init());
        UIBase first = null;
        UIBase second = null;
        // Both opens are asked before either has finished, so the second must join the first
        // rather than start another load.
        manager.OpenUI(EUITYPE.MoreApp, ui => first = ui);
        manager.OpenUI(EUITYPE.MoreApp, ui => second = ui);
        Assert.True(GameRun.Until(() => first != null));
        Assert.Same(first, second);
        // One child under the screen's parent shows that only a single object was created for the
        // two opens.
        Assert.Equal(1, first.transform.parent.childCount);

        // A Main screen opened later stays below the Middle one: the back key closes MoreApp, which Hide keeps.
        UIBase cleanUp = null;
        // A second screen is opened; the comment above relies on MoreApp staying the top one
        // despite this later open.
        manager.OpenUI(EUITYPE.CleanUp, ui => cleanUp = ui);
        Assert.True(GameRun.Until(() => cleanUp != null));
        // Hide must be set before the back key so that closing deactivates the object; the checks
        // that follow depend on it still existing.
        first.DestoryType = UIDestroyType.Hide;
        Input.PressKey(KeyCode.Escape);
        // Five seconds of game time is allowed for the back key to take effect.
        Assert.True(GameRun.Until(() => !first.gameObject.activeSelf, 5f), "the back key did not close the top screen");
        Assert.True(cleanUp.gameObject.activeSelf);
        // A Unity Object converts to false once destroyed, so true here confirms Hide kept it
        // alive.
        Assert.True(first);
        manager.OpenUI(EUITYPE.MoreApp);
        Assert.True(GameRun.Until(() => GameRun.Screen<UIMoreApp>() != null));
        // Reopening a hidden screen reuses the same instance instead of creating one.
        Assert.Same(first, GameRun.Screen<UIMoreApp>());

        // Destory (the default) removes the object; opening again creates a new one.
        bool closed = false;
        // The close callback marks the moment the manager has finished closing.
        manager.CloseUI(EUITYPE.CleanUp, () => closed = true);
        Assert.True(GameRun.Until(() => closed));
        // A short run of frames lets the destroy take effect before the object is checked.
        GameRun.Run(0.1f);
        // False means the object was destroyed, as the default destroy type does.
        Assert.False(cleanUp);
        UIBase again = null;
        manager.OpenUI(EUITYPE.CleanUp, ui => again = ui);
        Assert.True(GameRun.Until(() => again != null));
        // A destroyed screen opened again is a new instance.
        Assert.NotSame(cleanUp, again);
        Assert.Empty(GameRun.Errors);
    }

    [Fact]
    public void LoadFinishesWithObjectsByNameAndLoadsAgainAfterUnLoad()
    {
        // No server is needed; the asset comes from the resources path.
        GameRun.Reset(false);
        int finished = 0;
        // One item names two objects under one path; the finish callback counts completed loads so
        // each round can wait for its own.
        AssetItem item = new AssetItem("sound/color", "color_10001", "color_10002").SetHotUpdate().SetFinishCallBack(i => finished++);
        // Two rounds on the same item show that after UnLoad the item can be loaded again and
        // finishes a second time.
        for (int round = 1; round <= 2; round++)
        {
            ResourcesManager.Instance.Load(item);
            Assert.True(GameRun.Until(() => finished == round));
            Assert.Equal(EASSETSTAGE.RESOURCES_OBJECT_LOADED, item.AssetStage);
            // Objects are stored by their name, and the one under "color_10002" is the clip of
            // that name.
            Assert.Equal("color_10002", ((AudioClip)item.AssetObjectDic["color_10002"]).name);
            Assert.Equal(2, item.AssetObjectDic.Count);
            ResourcesManager.Instance.UnLoad(item);
            // UnLoad empties the item's dictionary, which is what lets the next round fill it
            // again.
            Assert.Empty(item.AssetObjectDic);
        }
        Assert.Empty(GameRun.Errors);
    }

    [Fact]
    public void PermissionRequestGetsItsOwnAnswerWhenAnEarlierOneIsStillBuffered()
    {
        // No server is needed; answers are fed straight to the device handler.
        GameRun.Reset(false);
        // The manager must be started before any answer arrives so that answers are buffered.
        PermissionManager.Instance.StartUp();
        string storage = "android.permission.READ_EXTERNAL_STORAGE";
        // Builds the device's JSON message; result_list is a JSON string that itself holds an
        // array, so its quotes are escaped, and isget is inserted without quotes, so "true" and
        // "false" become JSON booleans.
        Callback<string> answer = isget => DeviceEventHandle.Instance.OnRequestPermission(
            $$"""{"msg_type":"request_permission","result_list":"[{\"permission\":\"{{storage}}\",\"isget\":{{isget}}}]"}""");
        // The phone's answer to an earlier request that nobody waits for any more stays in the buffer.
        answer("false");
        List<PermissionData> got = new List<PermissionData>();
        // The request runs as a coroutine, and its result callback adds each answer to the list.
        CoroutineManager.Instance.StartCoroutine(PermissionManager.Instance.RequestPermission(storage, got.Add));
        // A tenth of a second of frames with no new answer: the buffered false answer must not be
        // handed to this request.
        GameRun.Run(0.1f);
        Assert.Empty(got);
        answer("true");
        // Only the answer that arrives after the request started reaches the callback, within one
        // second of game time.
        Assert.True(GameRun.Until(() => got.Count > 0, 1f));
        Assert.Equal(storage, got[0].permission);
        Assert.True(got[0].isget);
        // The manager is disposed before the error check.
        PermissionManager.Instance.Dispose();
        Assert.Empty(GameRun.Errors);
    }

    [Fact]
    public void HttpAnswerAndFailureReachTheCallbackOnTheLoop()
    {
        // This test needs the server answering from the start.
        GameRun.Reset(true);
        // Init is drained on the spot so that HttpURLHead is set before the URL is built.
        Run(ConfigManager.Instance.Init());
        string url = HttpHandle.AddVersionSuffix(ConfigManager.Instance.HttpURLHead + "ac=about_us");
        // Frames are stepped on this thread by GameRun.Until, so this id is the game loop's
        // thread.
        int loop = Thread.CurrentThread.ManagedThreadId;
        int thread = 0;
        bool called = false;
        HttpHandle answer = null;
        // The callback records the thread it ran on and the handle it got.
        NetworkManager.Instance.HttpStrAction(url, h => { answer = h; thread = Thread.CurrentThread.ManagedThreadId; called = true; });
        Assert.True(GameRun.Until(() => called));
        // The served about-us answer contains "desp".
        Assert.Contains("desp", answer.Result);
        // Equal ids show the callback ran on the loop thread, not on whatever thread completed the
        // request.
        Assert.Equal(loop, thread);

        // With the server stopped, the next request is refused.
        GameRun.Server(false);
        called = false;
        thread = 0;
        NetworkManager.Instance.HttpStrAction(url, h => { answer = h; thread = Thread.CurrentThread.ManagedThreadId; called = true; });
        Assert.True(GameRun.Until(() => called), "a refused request never reached its callback");
        // A failed request still calls back, with a null handle in place of an answer.
        Assert.Null(answer);
        // The failure callback also runs on the loop thread.
        Assert.Equal(loop, thread);
        Assert.Empty(GameRun.Errors);
    }
}
