/*
 * Covers the networked start and screens against a per-test copy of the served data: the start
 * ad's count-down, skip and tap, the version check with an optional or forced update, the
 * discovery list's refresh and paging, the cartoon-city web view with its network toasts, a start
 * with the server down, and the decoding of each server answer, including truncated ones. Start
 * boots, then copies each served file through an edit function into the run's folder and points
 * the server there; NewVersion builds on it to offer 1.2.0, caches the big start-ad picture and
 * acts as Android. Dispose puts back the static data path, screen width and platform that tests
 * change.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityFramework;
using Xunit;

/// <summary>
/// xUnit calls Dispose after each test, so the statics changed by one test are restored before the
/// next.
/// </summary>
public class NetTests : IDisposable
{
    const string H = "http://127.0.0.1:8090/";
    /// <summary>
    /// The platform is read when the test class is constructed, before any test changes it.
    /// </summary>
    readonly RuntimePlatform _desktop = Application.platform;

    public void Dispose()
    {
        // Resets the data path that Start and the decoding test redirect.
        global::Server.DataPath = Path.Combine(AppContext.BaseDirectory, "data");
        Screen.width = 1920;
        Application.platform = _desktop;
    }

    // Steps frames at the phone's pace, so the server's answers arrive during the start as they would there.
    static bool Paced(Func<bool> done, float seconds = 20f)
    {
        // Sleeps 16 ms between frames and stops on done or once the given game time has passed.
        for (float end = Time.time + seconds; !done() && Time.time < end; Thread.Sleep(16))
        {
            PlayerLoop.Step();
        }
        // The last check decides the result, so a condition met on the final frame still counts.
        return done();
    }

    // A start against a copy of the server's data, which the given change edits first.
    static void Start(Func<string, string, string> change)
    {
        // The boot comes first; the data folder it creates is where the copy goes.
        GameRun.Boot();
        MenuRun.Calls.Clear();
        string data = Path.Combine(GameRun.DataFolder, "server");
        Directory.CreateDirectory(data);
        foreach (string file in Directory.GetFiles(global::Server.DataPath))
        {
            // Each file keeps its name, and its text passes through the change, which gets the
            // file name and the text.
            File.WriteAllText(Path.Combine(data, Path.GetFileName(file)), change(Path.GetFileName(file), File.ReadAllText(file)));
        }
        // From here the server answers from the edited copy.
        global::Server.DataPath = data;
    }

    // A phone's start whose server offers version 1.2.0, forced when force is "1": an earlier run left the ad's picture
    // in the cache, and the welcome video plays while the server's answers come in.
    static void NewVersion(string force)
    {
        // Only softupdate.json is edited: 1.0.0 becomes 1.2.0, and every quoted "0" in that file
        // becomes the given force value.
        Start((name, json) => name == "softupdate.json" ? json.Replace("1.0.0", "1.2.0").Replace("\"0\"", "\"" + force + "\"") : json);
        FileTool.CreateDirectory(Define_Path.NetPicSavePath);
        // The picture is fetched from the server and written into the cache before the start needs
        // it.
        File.WriteAllBytes(Define_Path.NetPicSavePath + "/start_ad_1920x1080.png", new HttpClient().GetByteArrayAsync(H + "img/start_ad_1920x1080.png").Result);
        // Android is set before frames run; the wait below expects the ShowWelcomeVideo device
        // call.
        Application.platform = RuntimePlatform.Android;
        // Waits for the video call and for both the version answer and the start-ad answer.
        Assert.True(GameRun.Until(() => MenuRun.Calls.Contains("ShowWelcomeVideo()") && ProxyNetData.Instance.verUpInfo != null && ProxyNetData.Instance.StartAd != null));
        // Reporting the video as finished lets the start go on to the ad.
        DeviceEventHandle.Instance.OnWelcomeVideoFinished("");
    }

    static UITipWindow Prompt(string title)
    {
        // The title doubles as the failure message.
        Assert.True(GameRun.Until(() => GameRun.Screen<UITipWindow>() != null && GameRun.Screen<UITipWindow>().Title.text == title), title);
        // A fifth of a second lets the prompt finish opening before its buttons are used.
        GameRun.Run(0.2f);
        return GameRun.Screen<UITipWindow>();
    }

    static void Network(NetworkReachability reachability)
    {
        Application.internetReachability = reachability;
        // Asks the device manager to check the network now instead of on its own schedule.
        DeviceManager.Instance.CheckNetworkStage();
    }

    [Fact]
    public void StartAdCountsDownSkipsOrOpensItsPageThenTheUpdateCheckRunsOnce()
    {
        // Each way gets its own fresh start.
        foreach (string way in new[] { "wait", "skip", "tap" })
        {
            NewVersion("0");
            Assert.True(GameRun.Until(() => GameRun.Screen<UIStartAd>() != null));
            UIStartAd ad = GameRun.Screen<UIStartAd>();
            Text label = MenuRun.Get<Button>(ad, "CloseAdBtn").GetComponentInChildren<Text>();
            float opened = Time.time;
            GameRun.Run(0.1f);
            // A tenth of a second after opening, the count-down shows five seconds.
            Assert.Equal("跳过:5秒", label.text);
            if (way == "wait")
            {
                GameRun.Run(2f);
                // Two more seconds leave three.
                Assert.Equal("跳过:3秒", label.text);
            }
            else
            {
                MenuRun.Get<Button>(ad, way == "skip" ? "CloseAdBtn" : "AdBtn").onClick.Invoke();
            }
            Assert.True(GameRun.Until(() => GameRun.Screen<UIStartAd>() == null));
            // Waiting ends the ad after about five seconds; a skip or tap ends it within 0.3
            // seconds.
            Assert.InRange(Time.time - opened, way == "wait" ? 4.9f : 0f, way == "wait" ? 5.3f : 0.3f);
            // Only a tap opens the ad's page.
            Assert.Equal(way == "tap", MenuRun.Calls.Contains("ShowWebView(" + H + "page/start_ad.html, 颜色王国夏令营)"));
            Prompt("发现新版本");
            GameRun.Run(6f);
            // Six more seconds pass and today's update-prompt count is 1, so the check showed the
            // prompt once in that start.
            Assert.Equal(1, PlayerPrefs.GetInt("showDownLoadTimesKey" + DateTime.Now.ToShortDateString()));
        }
        Assert.Empty(GameRun.Errors);
    }

    [Fact]
    public void ForcedUpdateDownloadsSavesAndInstallsOnce()
    {
        NewVersion("1");
        UITipWindow prompt = Prompt("发现新版本");
        // A forced update shows its own message and hides the cancel button.
        Assert.Equal("更新版本后才可以继续使用哦", prompt.LittleTitle.text);
        Assert.False(prompt.BtnCancel.gameObject.activeSelf);
        prompt.BtnOK.onClick.Invoke();
        Assert.True(GameRun.Until(() => GameRun.Screen<UIDownloadApk>() != null));
        UIDownloadApk download = GameRun.Screen<UIDownloadApk>();
        Slider slider = MenuRun.Get<Slider>(download, "ProSlider");
        // Waits for progress between 20 and 80 percent to catch the download midway.
        Assert.True(GameRun.Until(() => slider.value > 0.2f && slider.value < 0.8f));
        // The percentage is the slider value times 100, truncated.
        Assert.Equal((int)(slider.value * 100) + "%", MenuRun.Get<Text>(download, "ProValue").text);
        // The size reads whole megabytes out of 2.
        Assert.Matches("^[01]M/2M$", MenuRun.Get<Text>(download, "SizeValue").text);
        Assert.True(GameRun.Until(() => MenuRun.Calls.Exists(c => c.StartsWith("InstallApk"))));
        GameRun.Run(2f);
        string apk = FileTool.GetFullPath(Define_Path.ApkPath, "1.2.0.apk");
        // Two more seconds pass and there is still only one install call, with the apk's full
        // path.
        Assert.Equal(new[] { "InstallApk(" + apk + ")" }, MenuRun.Calls.FindAll(c => c.StartsWith("InstallApk")));
        // 2 << 20 is 2,097,152 bytes, the full 2 MB.
        Assert.Equal(2 << 20, new FileInfo(apk).Length);
        Assert.NotNull(GameRun.Screen<UIDownloadApk>());
        // During a forced update the main menu never opens.
        Assert.Null(GameRun.Screen<UIMainMenu>());
        Assert.Empty(GameRun.Errors);
    }

    [Fact]
    public void UpdateCancelGoesOnAndNoNetworkSaysSoThenGoesOnOrEnds()
    {
        NewVersion("0");
        UITipWindow prompt = Prompt("发现新版本");
        Assert.Equal("1.新增三幅图画\n2.修复已知问题", prompt.LittleTitle.text);
        // Cancelling an optional update goes on to the main menu.
        prompt.BtnCancel.onClick.Invoke();
        Assert.True(GameRun.Until(() => GameRun.Screen<UIMainMenu>() != null));

        foreach (string force in new[] { "0", "1" })
        {
            NewVersion(force);
            prompt = Prompt("发现新版本");
            // The network is lost before OK, so the download fails at once.
            Application.internetReachability = NetworkReachability.NotReachable;
            prompt.BtnOK.onClick.Invoke();
            Prompt("更新不成功，请检查网络是否正常哦~").BtnOK.onClick.Invoke();
            // OK on the failure prompt quits for a forced update only.
            Assert.Equal(force == "1", PlayerLoop.QuitRequested);
            // GameRun.Until stops on a quit request, so the forced case returns false here.
            Assert.Equal(force == "0", GameRun.Until(() => GameRun.Screen<UIMainMenu>() != null, 10f));
        }
        Assert.Empty(GameRun.Errors);
    }

    static string[] Titles(params UIDiscoveryTableCell[] cells)
    {
        // Reads each cell's private title text.
        return Array.ConvertAll(cells, cell => MenuRun.Get<Text>(cell, "title").text);
    }

    static void Pull(UIDiscoveryScrollEvent scroll, float position)
    {
        PointerEventData drag = new PointerEventData(EventSystem.current);
        // A position below 0 is past the bottom and above 1 is past the top; the drag events that
        // follow let the scroll handler read it.
        scroll.GetComponent<ScrollRect>().verticalNormalizedPosition = position;
        scroll.OnDrag(drag);
        scroll.OnEndDrag(drag);
    }

    [Fact]
    public void DiscoveryListsRefreshesAddsPagesToTheEndAndOpensArticles()
    {
        UIMainMenu menu = MenuRun.Later();
        MenuRun.Get<Button>(menu, "NewsBtn").onClick.Invoke();
        Assert.True(GameRun.Until(() => GameRun.Screen<UIDiscovery>() != null));
        UIDiscovery discovery = GameRun.Screen<UIDiscovery>();
        UIDiscoveryTableCell[] news = MenuRun.Get<UIDiscoveryTableCell[]>(discovery, "newsItems"), hot = MenuRun.Get<UIDiscoveryTableCell[]>(discovery, "hotItems");
        // The first titles of the ad item, the news list and the hot list.
        Assert.Equal(new[] { "宝宝认颜色专题", "红色的苹果", "黄色的香蕉", "蓝色的大海", "绿色的草地" }, Titles(MenuRun.Get<UIDiscoveryTableCell>(discovery, "adItem"), news[0], news[1], hot[0], hot[1]));
        Transform grid = MenuRun.Get<GridLayoutGroup>(discovery, "gridRoot").transform;
        UIDiscoveryScrollEvent scroll = MenuRun.Get<UIDiscoveryScrollEvent>(discovery, "scrollEvent");
        Func<string> last = () => Titles(grid.GetChild(grid.childCount - 1).GetComponent<UIDiscoveryTableCell>())[0];
        // One page adds three cells to the grid.
        Assert.Equal(3, grid.childCount);

        // Pulling past the bottom loads the next page; pulling past the top reloads the first.
        Pull(scroll, -0.2f);
        Assert.True(GameRun.Until(() => grid.childCount == 6));
        Pull(scroll, 1.2f);
        Assert.True(GameRun.Until(() => grid.childCount == 3));
        // After the refresh the last cell is page 1's.
        Assert.Equal("第1页 画一幅画", last());
        // A refresh and a next page asked together: whichever answer comes first, the list ends on page 1 alone.
        int answers = 0;
        // Counts the page answers broadcast by the discovery list.
        BroadcastManager.AddListener<string>((ushort)EBROADCASTEVENT_UI.Discovery_TablePage, page => answers++);
        Pull(scroll, 1.2f);
        Pull(scroll, -0.2f);
        // Both answers arrive, and the grid holds page 1 alone.
        Assert.True(GameRun.Until(() => answers == 2));
        Assert.Equal(3, grid.childCount);
        foreach (int page in new[] { 2, 3 })
        {
            Pull(scroll, -0.2f);
            // Each further pull adds three cells, ending on that page's last title.
            Assert.True(GameRun.Until(() => grid.childCount == page * 3));
            Assert.Equal("第" + page + "页 画一幅画", last());
        }
        Pull(scroll, -0.2f);
        // A pull after page 3 shows the bottom tip and adds nothing, leaving nine cells.
        Assert.True(GameRun.Until(() => MenuRun.Get<Text>(scroll, "bottomTip").text == "我是有底线的"));
        Assert.Equal(9, grid.childCount);

        // Child 4 is page 2's second cell; clicking it opens that article.
        grid.GetChild(4).GetComponent<Button>().onClick.Invoke();
        Assert.Contains("ShowWebView(" + H + "page/news_202.html, 第2页 颜色怎么混合)", MenuRun.Calls);
        MenuRun.Get<Button>(discovery, "backBtn").onClick.Invoke();
        Assert.True(GameRun.Until(() => GameRun.Screen<UIDiscovery>() == null, 2f));
        // The back key leaves it turned back to landscape too, as the back button does.
        MenuRun.Get<Button>(menu, "NewsBtn").onClick.Invoke();
        Assert.True(GameRun.Until(() => GameRun.Screen<UIDiscovery>() != null));
        GameRun.Run(0.5f);
        // The value 1 is cast because the enum does not name it.
        Screen.orientation = (ScreenOrientation)1; // portrait, which the stand-in does not name
        Input.PressKey(KeyCode.Escape);
        Assert.True(GameRun.Until(() => GameRun.Screen<UIDiscovery>() == null, 2f));
        // Closing by the back key restores landscape as the back button does.
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);

        Application.internetReachability = NetworkReachability.NotReachable;
        // Half a second of frames passes before the click.
        GameRun.Run(0.5f);
        MenuRun.Get<Button>(menu, "NewsBtn").onClick.Invoke();
        Prompt("网络连接失败");
        // Without network the button shows the failure prompt and no discovery screen.
        Assert.Null(GameRun.Screen<UIDiscovery>());
        Assert.Empty(GameRun.Errors);
    }

    [Fact]
    public void CartoonCityOpensTheWebViewToastsNetworkChangesAndClosesWithItsMusicBack()
    {
        UIMainMenu menu = MenuRun.Later();
        // The private music source is read to watch it stop and resume.
        AudioSource music = MenuRun.Get<AudioSource>(AudioManager.Instance, "_music");
        MenuRun.Get<Button>(menu, "AnimaCityBtn").onClick.Invoke();
        Assert.True(GameRun.Until(() => GameRun.Screen<UIAnimaCity>() != null, 2f));
        // Exactly one web-view call, for the city's page.
        Assert.Equal(new[] { "ShowWebView(" + H + "page/anima_city.html, 动画城)" }, MenuRun.Calls.FindAll(c => c.StartsWith("ShowWebView")));
        // The music stops while the city is open.
        Assert.False(music.isPlaying);
        MenuRun.Calls.Clear();
        Network(NetworkReachability.NotReachable);
        Network(NetworkReachability.ReachableViaCarrierDataNetwork);
        Network(NetworkReachability.ReachableViaLocalAreaNetwork);
        // Each reachability change gives one toast, in the order of the changes.
        Assert.Equal(new[] { "MakeToast(网络已断开)", "MakeToast(当前为移动网络，请注意流量)", "MakeToast(已连接WiFi)" }, MenuRun.Calls);
        DeviceEventHandle.Instance.OnWebViewClosed("");
        GameRun.Run(0.5f);
        Assert.Null(GameRun.Screen<UIAnimaCity>());
        // The device's web-view closed message shuts the screen and the music plays again.
        Assert.True(music.isPlaying);
        Assert.Empty(GameRun.Errors);
    }

    [Fact]
    public void StartWithoutServerReachesTheMenuAndTheNetworkComingBackRequestsTheData()
    {
        // With the server down the start still reaches the menu, without version data.
        GameRun.ToMainMenu(server: false);
        Assert.Null(ProxyNetData.Instance.verUpInfo);
        GameRun.Server(true);
        Network(NetworkReachability.NotReachable);
        Network(NetworkReachability.ReachableViaLocalAreaNetwork);
        // Losing and regaining the network makes the game request the data again.
        Assert.True(GameRun.Until(() => ProxyNetData.Instance.verUpInfo != null && ProxyNetData.Instance.AppRecommend != null));
        Assert.Empty(GameRun.Errors);
    }

    [Fact]
    public void UpdateIsNeededOnlyForANewerServerVersion()
    {
        GameRun.Reset();
        // Only the first step of Init runs.
        ConfigManager.Instance.Init().MoveNext();
        string[] newer = { "1.0.1", "1.1", "2.0.0", "1.0.0.1", "1.0.10" };
        string[] notNewer = { "1.0.0", "1.0", "0.9.9", "0.10.0", "", null };
        foreach (string version in newer)
        {
            Assert.Equal(UIDownloadApk.EAPKUPDATESTATE.normalUpdate, UIDownloadApk.CheckNeedUpdate(version, false));
            // The force flag chooses between forced and normal only for a newer version.
            Assert.Equal(UIDownloadApk.EAPKUPDATESTATE.forceUpdate, UIDownloadApk.CheckNeedUpdate(version, true));
        }
        foreach (string version in notNewer)
        {
            // A version that is not newer gives none even with the force flag.
            Assert.Equal(UIDownloadApk.EAPKUPDATESTATE.none, UIDownloadApk.CheckNeedUpdate(version, true));
        }
    }

    [Fact]
    public void EachAnswerDecodesAndBrokenAnswersLeaveTheDataUnset()
    {
        GameRun.Reset();
        ConfigManager.Instance.Init().MoveNext();
        ProxyNetData d = ProxyNetData.Instance;
        // Sends every data request at once, without a boot.
        d.InitNetData();
        Assert.True(GameRun.Until(() => d.StartAd != null && d.DiscoveryValue.Count > 0 && d.ParentCenterAd != null && d.ParentCenterValue != null && d.ShareData != null
            && d.NavInfos != null && d.PopAdInfo != null && d.verUpInfo != null && d.aboutusInfos != null && d.MoreAppShow && d.AppRecommend != null));
        // One field from each decoded answer, joined into one string and compared in one check.
        Assert.Equal("颜色王国夏令营 " + H + "img/start_ad_1920x1080.png Hot 1203 第1页 画一幅画 " + H + "img/pc_ad_1_icon_96x96.png Rec " + H
            + "img/qr_weixin_258x258.png True False 5 3 1.0.0 False 感谢您的支持 True 1 Rec",
            string.Join(" ", d.StartAd.Title, d.StartAd.BigPicURL, d.DiscoveryAd[0].Type, d.DiscoveryNew[0].ReadCount, d.DiscoveryValue["1"][2].Title, d.ParentCenterAd[0].Icon,
            d.ParentCenterValue[2].Type, d.ShareData.WechatQRURL, d.NavInfos["动画城"].isshow, d.NavInfos["发现"].isshow, d.PopAdInfo.time, d.PopAdInfo.number,
            d.verUpInfo.Version, d.verUpInfo.Force, d.aboutusInfos[2].Info, d.AnimaCityShow, d.AppRecommend.ShowNumber, d.AppRecommend.Apps[2].Type));
        Assert.Empty(GameRun.Errors);

        // Halving every file's text makes each answer cut-off JSON.
        Start((name, json) => json.Substring(0, json.Length / 2));
        // Paced keeps wall-clock time moving while the start gets the broken answers.
        Assert.True(Paced(() => GameRun.Screen<UIMainMenu>() != null));
        // The boot reset the singletons, so the instance is fetched again.
        d = ProxyNetData.Instance;
        Assert.False(d.StartAdInited || d.DiscoveryValue.Count > 0 || d.ParentCenterAdInited || d.ParentCenterValueInited || d.ShareDataInited || d.NavigationInited
            || d.PopAdInited || d.VerUpdateInited || d.AboutUsInited || d.AnimaCityShow || d.MoreAppShow || d.AppRecommend != null);
        // The switch decoder reads the answer without TryGetResult, so a broken one throws there (logged; the start goes on).
        Assert.Contains("DecodeButtonSwitchShow", Assert.Single(GameRun.Errors));
    }

    [Fact]
    public void StartAdTakesThePictureForTheScreenWidthDropsANarrowOneAndFinishesOnce()
    {
        GameRun.Reset();
        // The screen is created straight from its prefab, without the UI manager, so OnCreate is
        // called by hand.
        UIStartAd ad = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/UIStartAd")).GetComponent<UIStartAd>();
        ad.OnCreate();
        RawImage image = MenuRun.Get<RawImage>(ad, "AdImage");
        // Each pair is a screen width and the expected texture width: up to 800 takes the small
        // picture, up to 1280 the middle one, above that the big one; 0 means a narrow small
        // picture that is dropped.
        foreach (int[] widths in new[] { new[] { 800, 640 }, new[] { 801, 1280 }, new[] { 1280, 1280 }, new[] { 1281, 1920 }, new[] { 800, 0 } })
        {
            Screen.width = widths[0];
            // The texture is cleared so each round waits for its own picture.
            image.texture = null;
            string small = widths[1] == 0 ? "thin_299x600.png" : "start_ad_640x360.png";
            ProxyNetData.Instance.StartAd = new StartAdInfo { SmallPicURL = H + "img/" + small, MiddlePicURL = H + "img/" + "start_ad_1280x720.png", BigPicURL = H + "img/" + "start_ad_1920x1080.png" };
            // For the narrow picture no texture comes, so the wait ends once its file is cached.
            Assert.True(GameRun.Until(() => image.texture != null || File.Exists(Define_Path.NetPicSavePath + "/" + small) && widths[1] == 0));
            GameRun.Run(0.5f);
            Assert.Equal(widths[1], image.texture == null ? 0 : image.texture.width);
        }
        int finished = 0;
        ad.OnAdFinish = () => finished++;
        // The last round left no texture, so the ad finishes at once, one time.
        ad.ShowStartAd();
        Assert.Equal(1, finished);
        // A skip during the count-down finishes the ad once: the count-down stops with it.
        image.texture = new Texture2D(640, 360);
        ad.ShowStartAd();
        GameRun.Run(1f);
        MenuRun.Get<Button>(ad, "CloseAdBtn").onClick.Invoke();
        GameRun.Run(6f);
        // The skip finished the ad, and six more seconds pass without the count-down finishing it
        // again.
        Assert.Equal(2, finished);
    }
}
