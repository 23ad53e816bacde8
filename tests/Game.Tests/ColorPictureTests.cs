/*
 * Plays the ColorPicture activity end to end. It chooses pictures from the two-picture scroll and
 * the summary page, paints strokes, switches tools and colours, buys a locked tag and the rainbow
 * tool with coins, takes photos, unlocks new pictures by sharing, and copes with a picture whose
 * shape fails to load. The fields _ui and _step are set by Play and read by Choose and ReturnHome,
 * so Play must run before either of them. Tap and Item act on whichever ColorPicture screen is
 * open, and Tap advances time by 0.2 s. ProxyPlayerRestoresCoinsAndLocks checks that coins and
 * locks are rebuilt from PlayerPrefs when a new ProxyPlayer is created.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityFramework;
using Xunit;

public class ColorPictureTests
{
    /// <summary>
    /// Set by each call to Play; xUnit gives each test a fresh instance, so nothing carries over
    /// between tests.
    /// </summary>
    private UIColorPicture _ui;
    private ColorPictureStep _step;

    /// <summary>
    /// From the main menu, once its intro is over, into ColorPicture, until the character waits.
    /// </summary>
    private void Play(bool boot = true)
    {
        // Pass false when the game is already at the main menu, for example after ReturnHome.
        if (boot)
        {
            GameRun.ToMainMenu();
        }
        ActivityTests.Jump(3);
        // The assignment inside the condition keeps the last screen found in _ui.
        Assert.True(GameRun.Until(() => (_ui = GameRun.Screen<UIColorPicture>()) != null && GameRun.Screen<UIWaiting>() == null && !_ui.Mask.activeSelf), "ColorPicture never took taps");
        // The cast throws if any other step is current.
        _step = (ColorPictureStep)GameManager.Instance.CurrentStep;
    }

    /// <summary>
    /// Picks a picture on the summary page and waits until its shape is loaded.
    /// </summary>
    private void Choose(string shape)
    {
        _ui.ShowMore.onClick.Invoke();
        GameRun.Run(0.5f);
        _ui.SummaryPage.GetComponentsInChildren<ChoosePicObj>().Single(p => p.name == shape).GetComponent<Button>().onClick.Invoke();
        // Choosing a picture must close the summary page at once.
        Assert.False(_ui.SummaryPage.gameObject.activeSelf);
        // A loaded shape appears as a child of _canvasBase named after the shape.
        Assert.True(GameRun.Until(() => _step.transform.Find("_canvasBase/" + shape) != null), "the picture's shape never loaded");
    }

    /// <summary>
    /// Confirms the return dialog of part 2, then goes home.
    /// </summary>
    private void ReturnHome()
    {
        // The return button asks for confirmation in a UITipWindow, and half a second passes
        // before OK is pressed.
        _ui.transform.Find("_returnBtn").GetComponent<Button>().onClick.Invoke();
        Assert.True(GameRun.Until(() => GameRun.Screen<UITipWindow>() != null));
        GameRun.Run(0.5f);
        GameRun.Screen<UITipWindow>().BtnOK.onClick.Invoke();
        // Confirming must empty the canvas and show the home button.
        Assert.True(GameRun.Until(() => _step.transform.Find("_canvasBase").childCount == 0 && _ui.homeBtn.gameObject.activeSelf), "return kept the picture");
        _ui.homeBtn.GetComponent<Button>().onClick.Invoke();
        Assert.True(GameRun.Until(() => GameRun.Screen<UIMainMenu>() != null && GameRun.Screen<UIColorPicture>() == null), "home did not return to the menu");
    }

    private static void Tap(GameObject target)
    {
        EventSystem.current.Tap(target);
        GameRun.Run(0.2f);
    }

    private static T Item<T>(string name) where T : Component
    {
        // Single throws when no item, or more than one item, has the name; inactive items are
        // included.
        return GameRun.Screen<UIColorPicture>().GetComponentsInChildren<T>(true).Single(i => i.name == name);
    }

    private static IEnumerable<string> Sounds()
    {
        return AudioManager.Instance.GetComponentsInChildren<AudioSource>().Where(s => s.clip != null).Select(s => s.clip.name);
    }

    [Fact]
    public void ColorPicturePaintsPhotographsAndUnlocksWithCoins()
    {
        Play();
        ChoosePicObj[] offered = _ui.PicScroll.GetComponentsInChildren<ChoosePicObj>();
        // The scroll offers two different pictures.
        Assert.Equal(2, offered.Select(p => p.name).Distinct().Count());
        _ui.ShowMore.onClick.Invoke();
        GameRun.Run(0.5f);
        ChoosePicObj[] summary = _ui.SummaryPage.GetComponentsInChildren<ChoosePicObj>();
        // The summary lists every Shape in PictureData exactly once, compared without regard to
        // order.
        Assert.Equal(XmlManager.Instance.PictureData.List.Select(p => p.Shape).OrderBy(s => s), summary.Select(p => p.name).OrderBy(s => s));
        // Twelve pictures make two pages; paging on from the last one stays there.
        Button pageDown = _ui.SummaryPage.transform.Find("PageDownBtn").GetComponent<Button>();
        pageDown.onClick.Invoke();
        Assert.False(pageDown.interactable);
        // Calling NextScreen directly on the last page must not enable the button either.
        _ui.SummaryPage.GetComponentInChildren<PicSummaryScroll>().NextScreen();
        Assert.False(pageDown.interactable);
        Choose("Sun");
        Transform canvas = _step.transform.Find("_canvasBase");
        Painter painter = _step.GetComponentInChildren<Painter>();
        PaintCanvas paint = canvas.GetComponentInChildren<PaintCanvas>();

        // The first stroke, with the thick pen shown as chosen: from the canvas centre, 200 px dragged, in dabs.
        int dabs = 0;
        // Each ColorPictureResetGuideTime broadcast during the stroke counts as one dab; the
        // listener is removed afterwards so later broadcasts are not counted.
        Callback<bool> dab = reset => dabs++;
        BroadcastManager.AddListener<bool>((ushort)EBROADCASTEVENT_GAME.ColorPictureResetGuideTime, dab);
        // The pointer starts at the canvas centre, projected through the game camera.
        PointerEventData pointer = new PointerEventData(EventSystem.current) { position = GameManager.Instance.GameCamera().WorldToScreenPoint(paint.transform.position) };
        paint.OnPointerDown(pointer);
        Vector4 centre = painter.Brush.PaintBrushMat.GetVector("_UV");
        // An _UV of 0.5, 0.5 is the centre of the canvas in texture space.
        Assert.Equal(new[] { 0.5f, 0.5f }, new[] { centre.x, centre.y });
        pointer.position += new Vector2(200f, 0f);
        // The drag only paints when its raycast hits the canvas.
        pointer.pointerCurrentRaycast = new RaycastResult { gameObject = paint.gameObject };
        paint.OnDrag(pointer);
        paint.OnPointerUp(pointer);
        BroadcastManager.RemoveListener<bool>((ushort)EBROADCASTEVENT_GAME.ColorPictureResetGuideTime, dab);
        // The press, the 200 px drag and the release together give exactly 17 broadcasts.
        Assert.Equal(17, dabs);
        // Before any colour is tapped, the stroke uses the first colour, Color0.
        Assert.Equal(Item<ColorItem>("Color0")._icon.color, painter.Brush.PaintBrushMat.GetColor("_Color"));

        ColorItem blue = Item<ColorItem>("Color3");
        Tap(blue._icon.gameObject);
        Assert.Equal(blue._icon.color, painter.Brush.Color);
        Tap(Item<ToolItem>("Eraser").backGround);
        // The eraser paints white and is dragged.
        Assert.Equal(new object[] { ETOOLNAME.Eraser, EBRUSHCOLORTYPE.White, true }, new object[] { painter.Brush.ToolName, painter.Brush.ColType, painter.Brush.CanDrag });
        Tap(Item<ToolItem>("Paint").backGround);
        // Switching back to Paint restores the blue chosen before the eraser.
        Assert.Equal(new object[] { ETOOLNAME.Paint, EBRUSHCOLORTYPE.OneColor, false }, new object[] { painter.Brush.ToolName, painter.Brush.ColType, painter.Brush.CanDrag });
        Assert.Equal(blue._icon.color, painter.Brush.PaintBrushMat.GetColor("_Color"));
        Tap(Item<ToolItem>("ThinPen").backGround);

        pointer.position = new Vector2(100f, 120f);
        paint.OnPointerDown(pointer);
        Vector4 first = painter.Brush.PaintBrushMat.GetVector("_UV");
        pointer.position = new Vector2(300f, 120f);
        paint.OnDrag(pointer);
        paint.OnPointerUp(pointer);
        Vector4 last = painter.Brush.PaintBrushMat.GetVector("_UV");
        // The thin pen's stroke runs from x 100 to x 300 at y 120, so the brush's last _UV must
        // lie to the right of its first at the same height.
        Assert.True(last.x > first.x && last.y == first.y, "the stroke never reached the brush");

        Tap(Item<ToolItem>("Seal").backGround);
        TagItem free = Item<TagItem>("Tag0");
        Tap(free.TagBack);
        // With the Seal tool and Tag0 chosen, a press and release on the canvas stamps the tag;
        // after 2 s a TagCanvas must show sprite tag_0.
        paint.OnPointerDown(pointer);
        paint.OnPointerUp(pointer);
        GameRun.Run(2f);
        TagCanvas tag = canvas.GetComponentInChildren<TagCanvas>();
        Assert.Equal("tag_0", tag.GetComponent<Image>().sprite.name);

        ToolItem rainbow = Item<ToolItem>("Rainbow");
        TagItem locked = Item<TagItem>("Tag1");
        Tap(locked.Lock);
        GameRun.Run(2f);
        // Buying Tag1 hides its lock and leaves the saved coins at 0.
        Assert.Equal(new object[] { false, 0, false }, new object[] { locked.Lock.activeSelf, PlayerPrefs.GetInt("Coin"), ProxyPlayer.Instance.TagIsLock(0) });
        Assert.Equal("tag_1", painter.Brush.TagSprite.name);
        // The chosen tag is drawn at scale 1.2 and the other returns to 1.
        Assert.Equal(new[] { 1f, 1.2f }, new[] { free, locked }.Select(t => t.transform.localScale.x));
        Tap(rainbow.Lock);
        // With no coins left, tapping the rainbow's lock plays s3_lack and changes nothing.
        Assert.Contains("s3_lack", Sounds());
        Assert.Equal(new object[] { true, 0, true }, new object[] { rainbow.Lock.activeSelf, ProxyPlayer.Instance.CoinCount, ProxyPlayer.Instance.ToolLock });

        GameRun.Run(16f);
        _ui.transform.Find("_takePhotoBtn").GetComponent<Button>().onClick.Invoke();
        // Exactly one character is active for the photo.
        CharControl character = _step.charArr.Single(c => c.gameObject.activeSelf);
        Assert.True(GameRun.Until(() => character.AniArr[(int)CharState.Happy].IsPlaying, 10f), "the character never cheered");
        Assert.True(File.Exists(Path.Combine(MyWorkFile.SavePath, MyWorkFile.Instance.WorkList.Single())));
        Assert.True(GameRun.Until(() => ProxyPlayer.Instance.CoinCount > 0, 10f), "no coins came");
        int coins = PlayerPrefs.GetInt("Coin");
        // The coins for the finished photo arrive later and total between 6 and 10.
        Assert.InRange(coins, 6, 10);

        // The mask dropping marks the next character's arrival.
        Assert.True(GameRun.Until(() => !_ui.Mask.activeSelf), "no next character");
        // The picture came from the summary page; part 1 takes input again, so its idle hint comes.
        Assert.True(GameRun.Until(() => _ui.Guide.gameObject.activeSelf, 20f), "no hint in part 1");
        Choose("Fish");
        rainbow = Item<ToolItem>("Rainbow");
        Tap(rainbow.Lock);
        // The rainbow costs exactly 6 coins, unlocks, and becomes the brush's tool with the
        // Rainbown colour type.
        Assert.Equal(new object[] { coins - 6, false, ETOOLNAME.Rainbow, EBRUSHCOLORTYPE.Rainbown }, new object[] { PlayerPrefs.GetInt("Coin"), ProxyPlayer.Instance.ToolLock, painter.Brush.ToolName, painter.Brush.ColType });

        ReturnHome();
        Play(false);
        Choose("Sun");
        // An unfinished photo, then home before the character leaves: the coins shown are kept.
        coins = PlayerPrefs.GetInt("Coin");
        _ui.transform.Find("_takePhotoBtn").GetComponent<Button>().onClick.Invoke();
        // An unfinished photo asks for confirmation first.
        Assert.True(GameRun.Until(() => GameRun.Screen<UITipWindow>() != null));
        GameRun.Run(0.5f);
        GameRun.Screen<UITipWindow>().BtnOK.onClick.Invoke();
        Assert.True(GameRun.Until(() => _ui.homeBtn.gameObject.activeSelf, 10f), "the photo never ended");
        _ui.homeBtn.GetComponent<Button>().onClick.Invoke();
        Assert.True(GameRun.Until(() => GameRun.Screen<UIMainMenu>() != null && GameRun.Screen<UIColorPicture>() == null));
        // The unfinished photo added between 1 and 5 coins.
        Assert.InRange(PlayerPrefs.GetInt("Coin") - coins, 1, 5);
        Assert.Empty(GameRun.Errors);
    }

    [Fact]
    public void AShapeThatFailsToLoadLeavesTheActivityUsable()
    {
        GameRun.ToMainMenu();
        // The first picture's shape has no prefab.
        XmlDocument xml = new XmlDocument();
        xml.LoadXml("<item><id>1</id><name>pic_Cup</name><shape>Kite</shape><version>0</version></item>");
        // This replaces the first entry of PictureData in place, before ColorPicture is opened.
        XmlManager.Instance.PictureData.List[0] = new Picturedata(xml.DocumentElement);
        Play(false);
        _ui.ShowMore.onClick.Invoke();
        GameRun.Run(0.5f);
        _ui.SummaryPage.GetComponentsInChildren<ChoosePicObj>().Single(p => p.name == "Kite").GetComponent<Button>().onClick.Invoke();
        // One second gives the failed load time to report before the test returns home.
        GameRun.Run(1f);
        ReturnHome();
        Play(false);
        // Another picture must still load after the failure.
        Choose("Sun");
        // Exactly two errors are logged, compared by their first lines; the first names the
        // missing resource path gameobject/step3/Kite.
        Assert.Equal(new[] { "ResourcesManager: 找不到资源 gameobject/step3/Kite", "涂色图形资源加载失败" }, GameRun.Errors.Select(e => e.Split('\n')[0]));
    }

    [Fact]
    public void SharingUnlocksTheNewPictures()
    {
        Play();
        // The share data comes from the network and must arrive before a new picture can ask for a
        // share.
        Assert.True(GameRun.Until(() => ProxyNetData.Instance.ShareData != null), "no share data came");
        ChoosePicObj picture = _ui.PicScroll.GetComponentsInChildren<ChoosePicObj>()[0];
        // Version 1 marks the first offered picture as new.
        Assert.Equal(1, XmlManager.Instance.PictureData.List.Single(p => p.Shape == picture.name).Version);
        picture.GetComponent<Button>().onClick.Invoke();
        Assert.True(GameRun.Until(() => GameRun.Screen<UIUnLock>() != null), "a new picture did not ask for a share");
        GameRun.Run(0.5f);
        GameRun.Screen<UIUnLock>().transform.Find("CloseBtn").GetComponent<Button>().onClick.Invoke();
        Assert.True(GameRun.Until(() => GameRun.Screen<UIUnLock>() == null));
        // Closing without sharing leaves PicVersion at 0.
        Assert.Equal(0, ProxyPlayer.Instance.PicVersion);

        picture.GetComponent<Button>().onClick.Invoke();
        Assert.True(GameRun.Until(() => GameRun.Screen<UIUnLock>() != null));
        GameRun.Run(0.5f);
        Transform unlock = GameRun.Screen<UIUnLock>().transform;
        // The success panel stays hidden until a share result arrives.
        Assert.False(unlock.Find("SuccessPannel").gameObject.activeSelf);
        unlock.Find("WechatBtn").GetComponent<Button>().onClick.Invoke();
        Assert.Null(GameRun.Screen<UITipWindow>());
        // This reports a successful share as the device would, which shows the success panel.
        DeviceEventHandle.Instance.OnShareResult("true");
        Assert.True(unlock.Find("SuccessPannel/GoonBtn").gameObject.activeInHierarchy);
        unlock.Find("CloseBtn").GetComponent<Button>().onClick.Invoke();
        Assert.True(GameRun.Until(() => GameRun.Screen<UIUnLock>() == null));
        // The unlock is kept both in memory and in PlayerPrefs.
        Assert.Equal(new[] { 1, 1 }, new[] { ProxyPlayer.Instance.PicVersion, PlayerPrefs.GetInt("PicVersion") });
        picture.GetComponent<Button>().onClick.Invoke();
        Assert.True(GameRun.Until(() => _step.transform.Find("_canvasBase/" + picture.name) != null), "the unlocked picture did not open");
        Assert.Empty(GameRun.Errors);
    }

    [Fact]
    public void ProxyPlayerRestoresCoinsAndLocks()
    {
        GameRun.Reset(false);
        ProxyPlayer player = ProxyPlayer.Instance;
        // A fresh player starts with 10 coins, the tool locked and every tag locked.
        Assert.Equal(new object[] { 10, true, 0 }, new object[] { player.CoinCount, player.ToolLock, player.TagLock.Count(l => !l) });
        player.SaveCount(player.CoinCount - 4);
        player.UnlockTool();
        player.UnlockTag(2);
        // Clearing Instance makes the next read build a new player from what was saved.
        ProxyPlayer.Instance = null;
        player = ProxyPlayer.Instance;
        Assert.Equal(new object[] { 6, false }, new object[] { player.CoinCount, player.ToolLock });
        // Of the eight tags, only tag 2 is unlocked.
        Assert.Equal(new[] { 2 }, Enumerable.Range(0, 8).Where(i => !player.TagIsLock(i)));
    }

    [Fact]
    public void TheTwoPicturesOfferTheNewOnesFirst()
    {
        Play();
        List<Picturedata> pictures = XmlManager.Instance.PictureData.List;
        // Three rounds: only Rocket is new, then Rocket and Train are new, then nothing is new.
        foreach (string[] news in new[] { new[] { "Rocket" }, new[] { "Rocket", "Train" }, new string[0] })
        {
            for (int i = 0; i < pictures.Count; i++)
            {
                XmlDocument xml = new XmlDocument();
                // Each picture is rebuilt with version 1 only if its shape is new in this round.
                xml.LoadXml(string.Format("<item><id>{0}</id><name>{1}</name><shape>{2}</shape><version>{3}</version></item>", pictures[i].Id, pictures[i].Name, pictures[i].Shape, news.Contains(pictures[i].Shape) ? 1 : 0));
                pictures[i] = new Picturedata(xml.DocumentElement);
            }
            for (int n = 0; n < 10; n++)
            {
                List<string> chosen = new List<string>();
                // The callback records each chosen name, with null recorded as "new".
                _ui.PicScroll.Open(new Texture[pictures.Count], name => chosen.Add(name ?? "new"), null);
                ChoosePicObj[] offered = _ui.PicScroll.GetComponentsInChildren<ChoosePicObj>();
                offered[0].OnClick();
                offered[1].OnClick();
                Assert.Equal(2, offered.Select(p => p.name).Distinct().Count());
                // New pictures are offered first: Rocket alone, then Rocket and Train, then
                // neither.
                Assert.Equal(news.Take(2).OrderBy(s => s), offered.Select(p => p.name).Intersect(news).OrderBy(s => s));
                // Each offered new picture reports null: 1 in the first round, 2 in the second, 0
                // in the third.
                Assert.Equal(news.Length > 1 ? 2 : news.Length, chosen.Count(c => c == "new"));
            }
        }
        Assert.Empty(GameRun.Errors);
    }
}
