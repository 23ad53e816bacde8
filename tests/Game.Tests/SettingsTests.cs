/*
 * Drives the settings screen end to end through the running game. Each test opens it behind the
 * parent lock, switches tabs through its toggle group and taps buttons. It then checks saved
 * preferences, recorded platform calls, logged analytics events and which screens end up open. A
 * static log listener fills a shared event list, and Open clears that list, so each test sees only
 * events fired after the settings opened. Every test ends by requiring that no errors were logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;
using Xunit;

/// <summary>
/// Tabs are located by position: TypeList, ToggleList and UIPanelList are indexed alike, so one
/// IndexOf on TypeList addresses the toggle and the panel of the same tab.
/// </summary>
public class SettingsTests
{
    /// <summary>
    /// The analytics events since the settings opened.
    /// </summary>
    static readonly List<string> Events = new List<string>();

    /// <summary>
    /// Runs once, before the first use of the class, so the listener stays subscribed for the whole
    /// run and every test shares the same Events list.
    /// </summary>
    static SettingsTests()
    {
        Application.logMessageReceived += (condition, stackTrace, type) =>
        {
            // Only log lines carrying the analytics prefix count; all other log output is ignored.
            if (condition.StartsWith("Umeng.Analytics.Event "))
            {
                // The prefix is 22 characters long, so a line such as the prefix followed by
                // home_setting_2_Mywork keeps just home_setting_2_Mywork.
                Events.Add(condition.Substring(22));
            }
        };
    }

    /// <summary>
    /// Settings behind the parent lock, on a later start.
    /// </summary>
    static UISetting Open(Action before = null)
    {
        // The optional before action is handed to MenuRun.Later, so tests can set preferences
        // before the start that leads to the lock.
        UIParentLock parentLock = MenuTests.OpenLock(MenuRun.Later(before));
        // Cleared after the lock opens and before it is answered, so events from the start and the
        // lock screen never reach the assertions.
        Events.Clear();
        parentLock.OnClick(MenuTests.Answer(parentLock, true).gameObject);
        // Half a second lets the lock close and the settings screen appear before it is looked up.
        GameRun.Run(0.5f);
        return GameRun.Screen<UISetting>();
    }

    /// <summary>
    /// A tap on a tab of the toggle group: it turns on, the others off.
    /// </summary>
    static T Tab<T>(UISetting setting, SettingChildPanelType type) where T : SettingChildPanelBase
    {
        int index = setting.TypeList.IndexOf(type);
        setting.ToggleList[index].isOn = true;
        // The wait lets the toggle's change handler switch the panels before the active state is
        // checked.
        GameRun.Run(0.2f);
        Assert.True(setting.UIPanelList[index].gameObject.activeSelf);
        // Throws InvalidCastException if the panel at that index is not a T.
        return (T)setting.UIPanelList[index];
    }

    [Fact]
    public void PersonCentreShowsTheSavedBabyDataAndOpensMyWorks()
    {
        // Saved data is slash separated with a trailing slash: name, birthday, then sex, where 1
        // is expected to show the girl frame and default girl head.
        UISetting setting = Open(() => PlayerPrefs.SetString("BabyData", "小美/2020-05-06/1/"));
        PersonCenterPanel person = Tab<PersonCenterPanel>(setting, SettingChildPanelType.PersonCenter);
        Assert.Equal("小美", person.NameBtn.GetComponentInChildren<Text>().text);
        Assert.True(person.GirlFrame.activeSelf);
        Assert.Same(person.GirlDefaultHead, person.PortraitImg.sprite);

        // Opened a second time: one tap still opens my works once.
        Tab<SettingChildPanelBase>(setting, SettingChildPanelType.AboutUs);
        // Leaving the tab and returning must not leave the work button firing twice, which
        // Assert.Single on the event checks.
        Tab<PersonCenterPanel>(setting, SettingChildPanelType.PersonCenter);
        person.WorkBtn.onClick.Invoke();
        Assert.Single(Events, e => e == "home_setting_2_Mywork");
        GameRun.Run(0.5f);
        UIColorAlbum album = GameRun.Screen<UIColorAlbum>();
        // Home from the album must close both the album and the settings behind it and land on the
        // main menu.
        MenuRun.Get<Button>(album, "HomeBtn").onClick.Invoke();
        GameRun.Run(0.5f);
        Assert.Null(GameRun.Screen<UIColorAlbum>());
        Assert.Null(GameRun.Screen<UISetting>());
        Assert.NotNull(GameRun.Screen<UIMainMenu>());
        Assert.Empty(GameRun.Errors);
    }

    [Fact]
    public void BabyDataSavesNameBirthdaySexAndTheAvatarFromThePhone()
    {
        UISetting setting = Open();
        PersonCenterPanel person = Tab<PersonCenterPanel>(setting, SettingChildPanelType.PersonCenter);
        person.PortraitBtn.onClick.Invoke();
        GameRun.Run(0.2f);
        BabyDataPanel baby = person.BabyPanel;
        baby.NameInput.text = "小明";
        baby.ChooseDate();
        MenuRun.Get<InputField>(baby.DateP, "YearInput").text = "2019";
        MenuRun.Get<InputField>(baby.DateP, "MonthInput").text = "3";
        MenuRun.Get<InputField>(baby.DateP, "DayInput").text = "8";
        // A month of 3 and a day of 8 are saved zero padded as 2019-03-08.
        MenuRun.Get<Button>(baby.DateP, "SureBtn").onClick.Invoke();
        Assert.False(baby.DateP.gameObject.activeSelf);
        // The princess toggle saves sex 1, the same value the first test reads as a girl.
        baby.TogglePrincess.isOn = true;

        baby.PortraitBtn.onClick.Invoke();
        baby.ToCameraBtn.onClick.Invoke();
        Assert.Contains("SettingAvaterFormMobile(DeviceEventHandle, OnAvaterCallBack, userHeadImage.png, 1)", MenuRun.Calls);
        // The test plays the phone's part: it writes a 64 by 48 PNG under the file name passed in
        // the recorded call, then reports success through the callback.
        File.WriteAllBytes(Application.persistentDataPath + "/userHeadImage.png", new Texture2D(64, 48).EncodeToPNG());
        DeviceEventHandle.Instance.OnAvaterCallBack("eResult_Success");
        GameRun.Run(0.2f);
        Assert.Equal(64, baby.Head.sprite.texture.width);

        baby.SaveBtn.onClick.Invoke();
        // The saved string keeps the same layout that the first test reads back.
        Assert.Equal("小明/2019-03-08/1/", PlayerPrefs.GetString("BabyData"));
        Assert.False(baby.gameObject.activeSelf);
        Assert.Equal("小明", person.NameBtn.GetComponentInChildren<Text>().text);
        // Height 48 from the written image shows the chosen avatar reached the person centre as
        // well as the baby panel.
        Assert.Equal(48, person.PortraitImg.sprite.texture.height);
        Assert.Empty(GameRun.Errors);
    }

    [Fact]
    public void AboutUsIsTheFirstTab()
    {
        UISetting setting = Open();
        // Checked straight after opening, with no tab tapped, so the about-us panel is the one
        // shown by default.
        Assert.True(setting.UIPanelList[setting.TypeList.IndexOf(SettingChildPanelType.AboutUs)].gameObject.activeSelf);
        Assert.Equal(3, ProxyNetData.Instance.aboutusInfos.Count);
        Assert.Empty(GameRun.Errors);
    }

    [Fact]
    public void FeedbackRefusesAnEmptyMessageAndShowsTheFailureToastWhenNoMailServerAnswers()
    {
        FeedBackPanel feedback = Tab<FeedBackPanel>(Open(), SettingChildPanelType.FeedBack);
        // The mail client answers on the caller's context: none on the player's loop thread, as on the host.
        SynchronizationContext.SetSynchronizationContext(null);
        // An empty message must give the 3-100 character toast rather than a send.
        feedback.SubmitBtn.onClick.Invoke();
        Assert.Contains("MakeToast(请输入3-100字！)", MenuRun.Calls);
        feedback.Message.text = "宝宝很喜欢";
        feedback.Address.text = "12345";
        // Submitted twice so a second attempt after a failure still shows and then hides the
        // loading mask.
        for (int i = 0; i < 2; i++)
        {
            MenuRun.Calls.Clear();
            feedback.SubmitBtn.onClick.Invoke();
            Assert.True(feedback.LoadingMask.gameObject.activeSelf);
            // Waits up to 20 seconds for the failure toast, since the send runs asynchronously.
            Assert.True(GameRun.Until(() => MenuRun.Calls.Contains("MakeToast(提交失败.......)"), 20f));
            Assert.False(feedback.LoadingMask.gameObject.activeSelf);
        }
        Assert.Empty(GameRun.Errors);
    }

    [Fact]
    public void RestTimeChoiceSavesAndShowsItsText()
    {
        SettingRestTimePanel rest = Tab<SettingRestTimePanel>(Open(), SettingChildPanelType.Setting);
        Assert.False(rest.BottomTip.activeSelf);
        // Going 60, 90, then down to 30 checks that each choice turns the previous marker off,
        // leaving exactly one active.
        foreach (var choice in new[] { (60, "1小时"), (90, "1小时30分钟"), (30, "30分钟") })
        {
            int index = rest.TimeList.IndexOf(choice.Item1);
            rest.ToggleList[index].isOn = true;
            Assert.Equal(choice.Item1, PlayerPrefs.GetInt("RestTime"));
            Assert.True(rest.BottomTip.activeSelf);
            Assert.Equal(choice.Item2, rest.Time.text);
            Assert.True(rest.ChoosedImg[index].gameObject.activeSelf);
            Assert.Single(rest.ChoosedImg, i => i.gameObject.activeSelf);
        }
        Assert.Empty(GameRun.Errors);
    }

    [Fact]
    public void RestTimeOpensWithNoTimeSavedWhenTheListHoldsTimesOnly()
    {
        UISetting setting = Open();
        SettingRestTimePanel rest = (SettingRestTimePanel)setting.UIPanelList[setting.TypeList.IndexOf(SettingChildPanelType.Setting)];
        // Times only: the -1 of no saved time is in none of the lists.
        rest.TimeList.RemoveAt(0);
        rest.ToggleList.RemoveAt(0);
        rest.ChoosedImg.RemoveAt(0);
        Tab<SettingRestTimePanel>(setting, SettingChildPanelType.Setting);
        Assert.False(rest.BottomTip.activeSelf);
        Assert.DoesNotContain(rest.ChoosedImg, i => i.gameObject.activeSelf);
        // Picking 45 afterwards shows that saving and the marker still work with the shortened
        // lists.
        rest.ToggleList[rest.TimeList.IndexOf(45)].isOn = true;
        Assert.Equal(45, PlayerPrefs.GetInt("RestTime"));
        Assert.Equal("45分钟", rest.Time.text);
        Assert.Single(rest.ChoosedImg, i => i.gameObject.activeSelf);
        Assert.Empty(GameRun.Errors);
    }

    [Fact]
    public void RecommendToFriendsSharesEachWayAndOpensTheQRCode()
    {
        UISetting setting = Open();
        RecFriendPanel friend = Tab<RecFriendPanel>(setting, SettingChildPanelType.RecFriend);
        Image qr = friend.DownLoadQRBtn.GetComponent<Image>();
        // Waits up to 20 seconds for the QR image to load, identified by its 258 pixel width.
        Assert.True(GameRun.Until(() => qr.sprite != null && qr.sprite.texture.width == 258, 20f));
        string link = "和宝宝一起认识颜色吧, http://127.0.0.1:8090/img/share_200x200.png, http://127.0.0.1:8090/page/share.html";
        Button[] buttons = { friend.WechatBtn, friend.MomentBtn, friend.QQBtn, friend.QZoneBtn };
        string[] calls = { "ShareWebToWeChat(" + link + ")", "ShareWebToWeChatMoments(" + link + ")",
            "ShareWebToQQ(和宝宝一起认识颜色吧, 猫小帅学颜色, http://127.0.0.1:8090/img/share_200x200.png, http://127.0.0.1:8090/page/share.html)",
            "ShareWebToQZone(和宝宝一起认识颜色吧, 猫小帅学颜色, http://127.0.0.1:8090/img/share_200x200.png, http://127.0.0.1:8090/page/share.html)" };
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].onClick.Invoke();
            // Each button is checked against the newest recorded call, so earlier shares in the
            // loop do not match.
            Assert.Equal(calls[i], MenuRun.Calls[MenuRun.Calls.Count - 1]);
            PlayerLoop.SetPaused(true);
            PlayerLoop.SetPaused(false);
        }

        friend.DownLoadQRBtn.onClick.Invoke();
        Assert.True(setting.ImgPanel.gameObject.activeSelf);
        // The enlarged panel must show the very sprite that was loaded into the QR button.
        Assert.Same(qr.sprite, MenuRun.Get<Image>(setting.ImgPanel, "Img").sprite);
        Assert.Empty(GameRun.Errors);
    }

    [Fact]
    public void RecommendedAppsOpenTheirPageOrTheNoNetworkPrompt()
    {
        RecAppPanel apps = Tab<RecAppPanel>(Open(), SettingChildPanelType.RecApp);
        SongRecommendUI[] cells = MenuRun.Get<RectTransform>(apps.RecAppView, "AppContent").GetComponentsInChildren<SongRecommendUI>();
        Assert.Equal(3, cells.Length);
        Assert.Equal("宝宝学形状", cells[1].Name.text);
        cells[1].ClickRegion.onClick.Invoke();
        Assert.Contains("ShowWebView(http://127.0.0.1:8090/page/app_2.html, 宝宝学形状)", MenuRun.Calls);

        // With no network, an app cell must show the no-network tip instead of opening a page;
        // Calls is cleared first so Assert.Empty proves nothing was called.
        Application.internetReachability = NetworkReachability.NotReachable;
        MenuRun.Calls.Clear();
        cells[0].ClickRegion.onClick.Invoke();
        GameRun.Run(0.5f);
        Assert.Equal("网络连接失败", GameRun.Screen<UITipWindow>().Title.text);
        Assert.Empty(MenuRun.Calls);
        GameRun.Screen<UITipWindow>().BtnOK.onClick.Invoke();
        GameRun.Run(0.5f);

        UISetting setting = GameRun.Screen<UISetting>();
        FeedBackPanel feedback = Tab<FeedBackPanel>(setting, SettingChildPanelType.FeedBack);
        // Choosing the recommended-apps tab while offline must leave the feedback tab open and its
        // toggle on.
        setting.ToggleList[setting.TypeList.IndexOf(SettingChildPanelType.RecApp)].isOn = true;
        GameRun.Run(0.5f);
        Assert.True(feedback.gameObject.activeSelf && setting.ToggleList[setting.TypeList.IndexOf(SettingChildPanelType.FeedBack)].isOn, "the open tab did not stay");
        Assert.Empty(GameRun.Errors);
    }
}
