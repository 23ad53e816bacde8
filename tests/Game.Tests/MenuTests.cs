/*
 * Drives the main menu and the screens it opens from a full boot. MenuRun.Start resets the game,
 * clears the once-a-run tip-ad flag and the recorded device calls, runs the test's setup, boots
 * the host, and steps frames in wall-clock time until the server's switches and the pop-up picture
 * are in and the menu's buttons are shown. Device calls are collected from log lines the device
 * handler writes, and private fields are read through reflection. The tests cover the first-run
 * tip and quit prompt, the daily tip-ad and more-apps counts, server switches, an offline start,
 * the parent lock, the rest reminder, prompt reuse and sharing a saved work.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;
using Xunit;

/// <summary>
/// Helpers of the menu and settings tests: the phone's calls, private fields, a run to the end of the intro.
/// </summary>
public static class MenuRun
{
    /// <summary>
    /// The phone stand-in's calls ("Name(args)") since the last start.
    /// </summary>
    public static readonly List<string> Calls = new List<string>();

    /// <summary>
    /// The log handler is added once for the test process; Start clears Calls so that each run sees
    /// only its own calls.
    /// </summary>
    static MenuRun()
    {
        Application.logMessageReceived += (condition, stackTrace, type) =>
        {
            // The prefix is 31 characters long, so Substring(31) keeps the "Name(args)" part after
            // it.
            if (condition.StartsWith("DeviceEventHandle.CallFunction "))
            {
                Calls.Add(condition.Substring(31));
            }
        };
    }

    public static T Get<T>(object target, string name)
    {
        // Searches the runtime type for an instance or static field of any visibility; a private
        // field declared on a base class is not found this way.
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    /// <summary>
    /// A start (a new program run, so the once-a-run tip ad flag is clear) with what the given setup saves
    /// before, to the end of the main menu's intro.
    /// </summary>
    public static UIMainMenu Start(Action before = null)
    {
        // Reset uses its default and starts the server.
        GameRun.Reset();
        // GameRun.Reset only nulls static fields whose type is their own declaring type, so this
        // bool flag has to be cleared separately to act like a new program run.
        typeof(UIMainMenu).GetField("_tipAdShowed", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        Calls.Clear();
        if (before != null)
        {
            // The setup runs after the reset, so what it saves lands in fresh prefs, and before
            // the boot, so the start reads it.
            before();
        }
        Host.Boot();
        // As on a phone, the server's answers (the switches: discovery is on in the served data) and the tip ad's
        // picture arrive while the start runs in wall-clock time.
        Stopwatch clock = Stopwatch.StartNew();
        // Keeps stepping while CheckNetStage returns true and the discovery switch, the
        // recommended apps or the cached pop-up picture is still missing, for at most 20 seconds
        // of wall clock.
        while (CmdNetStageWarring.CheckNetStage() && (!ProxyNetData.Instance.DiscoverShow || ProxyNetData.Instance.AppRecommend == null
            || FileTool.LoadTextureFile(Define_Path.NetPicSavePath, "pop_ad_600x800.png") == null) && clock.ElapsedMilliseconds < 20000)
        {
            PlayerLoop.Step();
            // The 50 ms sleep between frames gives the server's answers real time to arrive while
            // game time moves one frame.
            Thread.Sleep(50);
        }
        // The menu's Btns group becoming active marks the end of the intro.
        Assert.True(GameRun.Until(() => GameRun.Screen<UIMainMenu>() != null && GameRun.Screen<UIMainMenu>().Btns.activeSelf, 120f));
        return GameRun.Screen<UIMainMenu>();
    }

    /// <summary>
    /// A later start (the characteristic tip seen), the main menu taking input.
    /// </summary>
    public static UIMainMenu Later(Action before = null)
    {
        // The characteristic key is saved before the caller's setup, so a setup can still
        // overwrite it.
        UIMainMenu menu = Start(() =>
        {
            PlayerPrefs.SetString("CharacteristicSaveKey", "1");
            before?.Invoke();
        });
        // Waits for the tip ad and more-apps pop-ups to be gone; the result is not checked, so a
        // run without either pop-up passes at once.
        GameRun.Until(() => GameRun.Screen<UITipAd>() == null && GameRun.Screen<UIMoreApp>() == null);
        return menu;
    }
}

/// <summary>
/// Each test starts its own run through MenuRun and ends by asserting that no error was logged.
/// </summary>
public class MenuTests
{
    [Fact]
    public void MainMenuIntroFirstRunTipAndQuitPrompt()
    {
        // A first run with no saved prefs shows the characteristic tip above the menu.
        UIMainMenu menu = MenuRun.Start();
        Assert.True(menu.Icons.activeSelf);
        UICharacteristic tip = GameRun.Screen<UICharacteristic>();
        Assert.NotNull(tip);
        // Half a second lets the tip finish opening before its private close button is clicked.
        GameRun.Run(0.5f);
        MenuRun.Get<Button>(tip, "CharacteristicCloseBtn").onClick.Invoke();
        GameRun.Run(0.5f);
        Assert.Null(GameRun.Screen<UICharacteristic>());

        // With nothing above the menu, the back key opens the quit prompt.
        Input.PressKey(KeyCode.Escape);
        GameRun.Run(0.5f);
        UITipWindow prompt = GameRun.Screen<UITipWindow>();
        Assert.Equal("确定退出程序吗？", prompt.Title.text);
        // Cancel closes the prompt without quitting, so a second back key opens it again.
        prompt.BtnCancel.onClick.Invoke();
        GameRun.Run(0.5f);
        Assert.Null(GameRun.Screen<UITipWindow>());
        Input.PressKey(KeyCode.Escape);
        GameRun.Run(0.5f);
        GameRun.Screen<UITipWindow>().BtnOK.onClick.Invoke();
        // OK asks the player loop to quit rather than closing anything itself.
        Assert.True(PlayerLoop.QuitRequested);
        Assert.Empty(GameRun.Errors);
    }

    /// <summary>
    /// Per-day counters are saved under a key ending in this string; it is read once, when the
    /// class loads.
    /// </summary>
    static readonly string Today = DateTime.Now.ToShortDateString();

    /// <summary>
    /// Marks the characteristic tip as seen and sets today's tip-ad count, so a start behaves as a
    /// later run of the same day.
    /// </summary>
    static void Seen(int tipAdTimes)
    {
        PlayerPrefs.SetString("CharacteristicSaveKey", "1");
        PlayerPrefs.SetInt("tipAdShowTimesKey" + Today, tipAdTimes);
    }

    [Fact]
    public void LaterRunsShowTheTipAdUpToItsDailyNumberThenMoreApps()
    {
        // With two showings already counted today, one more is allowed.
        MenuRun.Start(() => Seen(2));
        UITipAd ad = GameRun.Screen<UITipAd>();
        Assert.NotNull(ad);
        // The showing raised the count from 2 to 3, the served pop-up number that the decoding
        // test reads.
        Assert.Equal(3, PlayerPrefs.GetInt("tipAdShowTimesKey" + Today));
        GameRun.Run(0.5f);
        MenuRun.Get<Button>(ad, "TipClickBtn").onClick.Invoke();
        // Clicking the ad asks the device for a web view of the ad's page and title.
        Assert.Contains("ShowWebView(http://127.0.0.1:8090/page/pop_ad.html, 新图画上线啦)", MenuRun.Calls);
        // Five seconds of game time later the ad is closed.
        GameRun.Run(5f);
        Assert.Null(GameRun.Screen<UITipAd>());

        // With three showings counted, the tip ad is skipped and the more-apps pop-up takes its
        // place, starting its own daily count at 1.
        MenuRun.Start(() => Seen(3));
        Assert.Null(GameRun.Screen<UITipAd>());
        Assert.NotNull(GameRun.Screen<UIMoreApp>());
        Assert.Equal(1, PlayerPrefs.GetInt("moreAppShowTimesKey" + Today));
        Assert.Empty(GameRun.Errors);
    }

    [Fact]
    public void ServerSwitchesHideTheirButtons()
    {
        // Server.DataPath is static and read by later tests, so it is saved here and restored in
        // finally.
        string served = global::Server.DataPath;
        try
        {
            UIMainMenu menu = MenuRun.Start(() =>
            {
                Seen(3);
                // The setup copies the served data into this run's folder and points the server
                // there, so the edited switch file affects only this run.
                global::Server.DataPath = Path.Combine(GameRun.DataFolder, "server");
                Directory.CreateDirectory(global::Server.DataPath);
                foreach (string file in Directory.GetFiles(served))
                {
                    File.Copy(file, Path.Combine(global::Server.DataPath, Path.GetFileName(file)));
                }
                // Two switches are set to 0 and two to 1.
                File.WriteAllText(Path.Combine(global::Server.DataPath, "navigationSwitch.json"),
                    "{\"result\": {\"dong_hua_cheng\": \"0\", \"discovery\": \"1\", \"parent_center_app_rec\": \"1\", \"app_popup_rec\": \"0\"}}");
            });
            // The checks expect three buttons hidden and the news button shown under these
            // switches.
            Assert.False(MenuRun.Get<Button>(menu, "AnimaCityBtn").gameObject.activeSelf);
            Assert.False(MenuRun.Get<GameObject>(menu, "Btn1").activeSelf);
            Assert.False(MenuRun.Get<Button>(menu, "MoreApp").gameObject.activeSelf);
            Assert.True(MenuRun.Get<Button>(menu, "NewsBtn").gameObject.activeSelf);
            // Seen(3) led to the more-apps pop-up in the previous test; with these switches it
            // stays closed.
            GameRun.Run(1f);
            Assert.Null(GameRun.Screen<UIMoreApp>());
            Assert.Empty(GameRun.Errors);
        }
        finally
        {
            // Restored even when an assertion fails.
            global::Server.DataPath = served;
        }
    }

    [Fact]
    public void OfflineLaterRunShowsNoPopupAndNoServerButtons()
    {
        UIMainMenu menu = MenuRun.Start(() =>
        {
            // Seen(0) would allow the tip ad, and reachability is set before the boot so the start
            // sees no network.
            Seen(0);
            Application.internetReachability = NetworkReachability.NotReachable;
        });
        // A second of frames gives any pop-up the time to open before the checks.
        GameRun.Run(1f);
        Assert.Null(GameRun.Screen<UITipAd>());
        Assert.Null(GameRun.Screen<UIMoreApp>());
        // Without network the news button stays hidden even though it is on in the served data.
        Assert.False(MenuRun.Get<Button>(menu, "NewsBtn").gameObject.activeSelf);
        Assert.Empty(GameRun.Errors);
    }

    /// <summary>
    /// The settings button opens the lock; the image of the shape the question names is the right answer.
    /// </summary>
    public static UIParentLock OpenLock(UIMainMenu menu)
    {
        // The lock is opened through the menu's private settings button.
        MenuRun.Get<Button>(menu, "SettingBtn").onClick.Invoke();
        GameRun.Run(0.5f);
        return GameRun.Screen<UIParentLock>();
    }

    public static Image Answer(UIParentLock parentLock, bool right)
    {
        // The question's text names a shape; its id is also the name of the matching image.
        string id = XmlManager.Instance.ShapeData.List.Find(s => s.Shape == parentLock.QuestionT.text).Id.ToString();
        // Picks the image named with that id for a right answer, or the first image with another
        // name for a wrong one.
        return parentLock.ImageList.Find(i => (i.name == id) == right);
    }

    [Fact]
    public void ParentLockRightImageOpensSettingsWrongOneReturns()
    {
        UIMainMenu menu = MenuRun.Later();
        UIParentLock parentLock = OpenLock(menu);
        // The right image's sprite is named from the asked shape's Path.
        Shapedata asked = XmlManager.Instance.ShapeData.List.Find(s => s.Shape == parentLock.QuestionT.text);
        Assert.Equal("UI_ParentLock_" + asked.Path, Answer(parentLock, true).sprite.name);
        // A wrong image closes the lock without opening the settings.
        parentLock.OnClick(Answer(parentLock, false).gameObject);
        GameRun.Run(0.5f);
        Assert.Null(GameRun.Screen<UIParentLock>());
        Assert.Null(GameRun.Screen<UISetting>());

        parentLock = OpenLock(menu);
        Assert.NotNull(parentLock);
        // The close button shuts the lock and opens nothing else.
        parentLock.OnCloseClick();
        GameRun.Run(0.5f);
        Assert.Null(GameRun.Screen<UIParentLock>());

        parentLock = OpenLock(menu);
        // The right image closes the lock and opens the settings.
        parentLock.OnClick(Answer(parentLock, true).gameObject);
        GameRun.Run(0.5f);
        Assert.Null(GameRun.Screen<UIParentLock>());
        Assert.NotNull(GameRun.Screen<UISetting>());
        Assert.Empty(GameRun.Errors);
    }

    [Fact]
    public void RestReminderOpensAfterThePlayTimeAndClosesAfterItsTimeOrThroughTheLock()
    {
        // A saved rest time of 15; the checks below expect the reminder between 900 and 930
        // seconds of play.
        MenuRun.Later(() => PlayerPrefs.SetInt("RestTime", 15));
        float frameStep = PlayerLoop.FrameStep;
        // Each frame advances one second of game time, so about a thousand frames cover the wait;
        // the old step is restored in finally.
        PlayerLoop.FrameStep = 1f;
        try
        {
            Assert.True(PlayerLoop.RunUntil(() => GameRun.Screen<UIRest>() != null, 1000f));
            Assert.InRange(Time.time, 900f, 930f);
            // The reminder pauses the game by setting timeScale to 0 within a few seconds.
            Assert.True(PlayerLoop.RunUntil(() => Time.timeScale == 0f, 5f));
            float resting = Time.time;
            float restStart = Time.realtimeSinceStartup;
            // Two minutes in the background (no frames, the clock goes on) count once.
            PlayerLoop.SetPaused(true);
            // Moves the private real-time clock on by 120 seconds between the pause and resume, as
            // time spent in the background would.
            FieldInfo clock = typeof(Time).GetField("s_Realtime", BindingFlags.Static | BindingFlags.NonPublic);
            clock.SetValue(null, (double)clock.GetValue(null) + 120);
            PlayerLoop.SetPaused(false);
            // The rest still ends about 300 real seconds after it began, so the background time is
            // counted once, neither dropped nor doubled.
            Assert.True(PlayerLoop.RunUntil(() => GameRun.Screen<UIRest>() == null, 310f));
            Assert.InRange(Time.realtimeSinceStartup - restStart, 298f, 303f);
            Assert.Equal(1f, Time.timeScale);
            // While timeScale was 0 game time hardly moved.
            Assert.InRange(Time.time - resting, 0f, 2f);

            float playing = Time.time;
            Assert.True(PlayerLoop.RunUntil(() => GameRun.Screen<UIRest>() != null, 1000f));
            // The next reminder comes 900 seconds of play after the previous one closed.
            Assert.InRange(Time.time - playing, 899f, 901f);
            PlayerLoop.Steps(3);
            // Closing the rest early goes through the parent lock.
            GameRun.Screen<UIRest>().CloseRest.onClick.Invoke();
            PlayerLoop.Steps(3);
            UIParentLock parentLock = GameRun.Screen<UIParentLock>();
            parentLock.OnClick(Answer(parentLock, true).gameObject);
            PlayerLoop.Steps(3);
            Assert.Null(GameRun.Screen<UIRest>());
            // Closing through the lock also restores timeScale.
            Assert.Equal(1f, Time.timeScale);
        }
        finally
        {
            PlayerLoop.FrameStep = frameStep;
        }
        Assert.Empty(GameRun.Errors);
    }

    [Fact]
    public void APromptShownAgainRunsItsCallbackOnceAClick()
    {
        MenuRun.Later();
        int ok = 0;
        UITipWindow first = null;
        for (int shown = 1; shown <= 2; shown++)
        {
            // Each showing passes a new callback that counts OK clicks.
            UIManager.Instance.OpenUI(EUITYPE.TipWindow, ui => ((UITipWindow)ui).SetData(BgType.Normal, "确定退出程序吗？", "确定", "取消", () => ok++));
            GameRun.Run(0.5f);
            UITipWindow prompt = GameRun.Screen<UITipWindow>();
            // A prompt kept when closed, so the second showing is the same one.
            prompt.DestoryType = UIDestroyType.Hide;
            // On the first pass first is null, so the prompt is compared with itself.
            Assert.Same(first ?? prompt, prompt);
            first = prompt;
            prompt.BtnOK.onClick.Invoke();
            // One OK click runs the callback once; on the reused prompt the first pass's callback
            // must not run as well.
            Assert.Equal(shown, ok);
            UIManager.Instance.CloseUI(prompt);
            GameRun.Run(0.5f);
        }
        Assert.Empty(GameRun.Errors);
    }

    [Fact]
    public void MyWorksListsTheSavedWorksAndSharesOne()
    {
        UIMainMenu menu = MenuRun.Later(() =>
        {
            // The setup writes a 40 by 30 PNG into the works folder and registers it before the
            // boot.
            Directory.CreateDirectory(MyWorkFile.SavePath);
            File.WriteAllBytes(MyWorkFile.SavePath + "/work1.png", new Texture2D(40, 30).EncodeToPNG());
            MyWorkFile.Instance.SaveMyWork("work1.png");
        });
        MenuRun.Get<Button>(menu, "ColorAlbumBtn").onClick.Invoke();
        GameRun.Run(0.5f);
        UIColorAlbum album = GameRun.Screen<UIColorAlbum>();
        Button[] works = MenuRun.Get<Transform>(album, "Content").GetComponentsInChildren<Button>();
        // Exactly one saved work gives exactly one button in the album.
        Assert.Single(works);
        works[0].onClick.Invoke();
        GameRun.Run(0.5f);
        UISharePanel share = GameRun.Screen<UISharePanel>();
        // A width of 40 shows the share panel loaded the saved file.
        Assert.Equal(40, share.MyWorkImg.sprite.texture.width);

        string work = FileTool.GetFullPath(MyWorkFile.SavePath, "work1.png");
        share.WeChatBtn.onClick.Invoke();
        // The share call carries the work's full path.
        Assert.Contains("ShareImageToWeChat(邀请朋友们一起来学颜色吧！, " + work + ")", MenuRun.Calls);
        MenuRun.Calls.Clear();
        share.QQBtn.onClick.Invoke();
        // A second share before the first one's result makes no device call.
        Assert.Empty(MenuRun.Calls);
        // After a successful result the next share goes through.
        DeviceEventHandle.Instance.OnShareResult("true");
        share.QQBtn.onClick.Invoke();
        Assert.Contains("ShareImageToQQ(邀请朋友们一起来学颜色吧！, " + work + ", 猫小帅学颜色)", MenuRun.Calls);
        Assert.Empty(GameRun.Errors);
    }
}
