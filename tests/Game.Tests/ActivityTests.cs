/*
 * Drives the game from the main menu into the LaunchBall, CleanUp and ColorPicture activities and
 * checks what a child would see and hear: balls fired, questions answered, coins added and colours
 * picked. Each test boots with GameRun.ToMainMenu, taps an icon with Jump, and then waits in
 * Started until the waiting screen has come and gone and the step's mask is off. It then drives
 * the step or its screen while GameRun.Run and GameRun.Until advance simulated time. Sounds gives
 * the names of the clips loaded in the AudioManager, so a test can check what was said. Each test
 * ends by asserting that GameRun.Errors is empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityFramework;
using Xunit;

/// <summary>
/// xUnit makes a new instance for each test and disposes it afterwards, so the width is restored
/// after every test.
/// </summary>
public class ActivityTests : IDisposable
{
    public void Dispose()
    {
        // ColourTapPicksOnANarrowScreen sets the static width to 1024, and this puts it back for
        // the tests that follow in the same process.
        Screen.width = 1920;
    }

    /// <summary>
    /// Taps the game icon and waits through the waiting screen until the step takes taps (its mask is off).
    /// </summary>
    private static T Play<T>(int icon, GameObject mask) where T : GameStepBase
    {
        Jump(icon);
        return Started<T>(mask);
    }

    /// <summary>
    /// Taps the game icon once the menu's intro is over, closing the first-run popups as a child would.
    /// </summary>
    internal static void Jump(int icon)
    {
        Assert.True(GameRun.Until(() => GameRun.Screen<UIMainMenu>() != null && GameRun.Screen<UIMainMenu>().Icons.activeSelf), "no menu icons");
        GameRun.Run(1f);
        Assert.True(GameRun.Until(() =>
        {
            // Each poll closes at most one popup through its back handling and returns false, so
            // Until polls again until no popup is left, whatever order they open in.
            foreach (UIBase tip in new UIBase[] { GameRun.Screen<UICharacteristic>(), GameRun.Screen<UITipAd>(), GameRun.Screen<UIMoreApp>() })
            {
                if (tip != null)
                {
                    tip.OnBackPressed();
                    return false;
                }
            }
            UIMainMenu menu = GameRun.Screen<UIMainMenu>();
            // The tap is repeated on every poll until the menu's mask turns on, which is the sign
            // the menu took it.
            menu.JumpToStep(icon);
            return menu.MainMenuMask.activeSelf;
        }), "the menu never took the tap");
    }

    private static T Started<T>(GameObject mask) where T : GameStepBase
    {
        // The waiting screen must appear first, or the next wait could pass on the state from
        // before the jump.
        Assert.True(GameRun.Until(() => GameRun.Screen<UIWaiting>() != null), "no waiting screen");
        Assert.True(GameRun.Until(() => GameRun.Screen<UIWaiting>() == null && GameManager.Instance.CurrentStep is T && !mask.activeSelf), "the step never started");
        GameRun.Run(1f);
        return (T)GameManager.Instance.CurrentStep;
    }

    private static IEnumerable<string> Sounds()
    {
        // Sources without a clip are skipped, and the names given are clip names rather than
        // source names.
        return AudioManager.Instance.GetComponentsInChildren<AudioSource>().Where(s => s.clip != null).Select(s => s.clip.name);
    }

    [Fact]
    public void LaunchBallFiresThirtyColoursAndSavesThePhoto()
    {
        GameRun.ToMainMenu();
        LaunchBallStep step = GameManager.Instance.StepRoot.GetComponentInChildren<LaunchBallStep>(true);
        Play<LaunchBallStep>(1, step.Mask);
        UILaunchBall ui = GameRun.Screen<UILaunchBall>();
        // The first round only checks that home leads back to the menu without replaying its
        // intro.
        ui.homeBtn.GetComponent<Button>().onClick.Invoke();
        Assert.True(GameRun.Until(() => GameRun.Screen<UIMainMenu>() != null && GameRun.Screen<UILaunchBall>() == null), "home did not return to the menu");
        Assert.True(GameRun.Screen<UIMainMenu>().Icons.activeSelf && !GameRun.Screen<UIMainMenu>().EnterAni.gameObject.activeSelf, "the intro replayed");

        Play<LaunchBallStep>(1, step.Mask);
        ui = GameRun.Screen<UILaunchBall>();
        Transform board = step.drawBoard.BulletParent;
        List<Colordata> colours = XmlManager.Instance.ColorData.List;
        for (int i = 0; i < 30; i++)
        {
            // The camera button is hidden while fewer than 15 balls are on the board and shown
            // from the 16th shot on.
            Assert.Equal(i >= 15, ui.ScreenShot.gameObject.activeSelf);
            // The colour shown on the shell before the press is the colour the fired ball must
            // take.
            Color next = step.Shell.color;
            step.OnPointerDown();
            GameRun.Run(0.2f);
            step.OnPointerUp();
            // The spoken clip is "color_" plus the Id of the matching ColorData entry, so a colour
            // whose entry has Id 3 is named by clip color_3.
            string colour = "color_" + colours.First(c => c.Color.Equals(next)).Id;
            Assert.True(GameRun.Until(() => Sounds().Contains(colour), 1.5f), "the colour was not named");
            GameRun.Run(1.5f);
            // Each shot adds one child to BulletParent in firing order, so child i is ball i.
            Assert.Equal(i + 1, board.childCount);
            Image ball = board.GetChild(i).GetComponent<ColorBullet>()._img;
            Assert.Equal(next, ball.color);
        }
        // Over the 30 balls, every colour of ColorData comes up at least once.
        Assert.Equal(colours.Count, Enumerable.Range(0, 30).Select(i => board.GetChild(i).GetComponent<ColorBullet>()._img.color).Distinct().Count());

        Assert.True(GameRun.Until(() => GameRun.Screen<UITransition>() != null, 30f), "no transition screen");
        // Single requires exactly one saved work, and its file must start with the PNG signature
        // bytes.
        string photo = Path.Combine(MyWorkFile.SavePath, MyWorkFile.Instance.WorkList.Single());
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(photo).Take(4));
        Assert.Empty(GameRun.Errors);
    }

    [Fact]
    public void CleanUpAsksTwentyQuestionsAndCountsRightAnswers()
    {
        GameRun.ToMainMenu();
        CleanUpStep step = GameManager.Instance.StepRoot.GetComponentInChildren<CleanUpStep>(true);
        Play<CleanUpStep>(2, step.Mask);
        UICleanUp ui = GameRun.Screen<UICleanUp>();
        for (int i = 0; i < 20; i++)
        {
            // The two question objects alternate: even turns use ArticaleQus_1 and odd turns use
            // ArticaleQus_2.
            ArticaleQuestion question = i % 2 == 0 ? step.ArticaleQus_1 : step.ArticaleQus_2;
            int answer = step.ArticalePath[i].Color;
            Assert.Contains(XmlManager.Instance.ArticleData.List, a => a == step.ArticalePath[i]);
            ArticaleOption wrong = question.articaleOption.First(o => o.ColorID != answer);
            wrong.GetComponent<Button>().onClick.Invoke();
            // A wrong answer must leave the step playable again.
            Assert.True(GameRun.Until(() => !step.Mask.activeSelf), "a wrong answer kept the mask");
            // The counter shows the question number out of 20, for example "1/20" when i is 0, and
            // a wrong answer does not advance it.
            Assert.Equal((i + 1) + "/20", ui.ScheduleText.text);
            question.articaleOption.Single(o => o.ColorID == answer).GetComponent<Button>().onClick.Invoke();
            // After a right answer either the next question comes, or, after the 20th, the
            // transition screen.
            Assert.True(GameRun.Until(() => !step.Mask.activeSelf || GameRun.Screen<UITransition>() != null), "a right answer never moved on");
        }
        Assert.True(ui.Mask.activeSelf);
        Assert.NotNull(GameRun.Screen<UITransition>());
        Assert.Empty(GameRun.Errors);
    }

    /// <summary>
    /// Fires 15 balls and takes the photo with the camera button, which ends LaunchBall at the transition screen.
    /// </summary>
    private static UITransition HalfBoardPhoto(LaunchBallStep step)
    {
        // 15 balls is the count at which the camera button appears.
        for (int i = 0; i < 15; i++)
        {
            step.OnPointerDown();
            GameRun.Run(0.1f);
            step.OnPointerUp();
            GameRun.Run(1f);
        }
        GameRun.Screen<UILaunchBall>().ScreenShot.onClick.Invoke();
        Assert.True(GameRun.Until(() => GameRun.Screen<UITransition>() != null, 30f), "no transition screen");
        return GameRun.Screen<UITransition>();
    }

    [Fact]
    public void TransitionAddsCoinsAndRestartsNextsOrCloses()
    {
        GameRun.ToMainMenu();
        LaunchBallStep step = GameManager.Instance.StepRoot.GetComponentInChildren<LaunchBallStep>(true);
        Play<LaunchBallStep>(1, step.Mask);
        int coins = ProxyPlayer.Instance.CoinCount;
        UITransition transition = HalfBoardPhoto(step);
        // A photo adds 3 to the saved coins at once, while the count shown on screen only catches
        // up later.
        Assert.Equal(coins + 3, PlayerPrefs.GetInt("Coin"));
        Assert.True(GameRun.Until(() => transition.CoinCount.text == (coins + 3).ToString()), "the coins shown never rose");

        transition.RestartBtn.onClick.Invoke();
        // Restart must start the same step instance again with an empty board.
        Assert.Same(step, Started<LaunchBallStep>(step.Mask));
        Assert.Null(GameRun.Screen<UITransition>());
        Assert.Equal(0, step.drawBoard.BulletParent.childCount);
        AudioSource[] sources = AudioManager.Instance.GetComponentsInChildren<AudioSource>();
        Assert.Contains("s1_end0", Sounds());
        // Only the first AudioSource may still loop after the restart.
        Assert.Equal(new[] { sources[0] }, sources.Where(s => s.loop));
        HalfBoardPhoto(step).CloseBtn.onClick.Invoke();
        Assert.True(GameRun.Until(() => GameRun.Screen<UIMainMenu>() != null && GameRun.Screen<UITransition>() == null), "close did not return to the menu");
        // Close leaves no current step.
        Assert.Null(GameManager.Instance.CurrentStep);

        Play<LaunchBallStep>(1, step.Mask);
        HalfBoardPhoto(step).NextBtn.onClick.Invoke();
        Started<CleanUpStep>(GameManager.Instance.StepRoot.GetComponentInChildren<CleanUpStep>(true).Mask);
        Assert.NotNull(GameRun.Screen<UICleanUp>());
        Assert.Null(GameRun.Screen<UILaunchBall>());
        // Three photos so far at 3 coins each: coins + 3 + 3 + 3.
        Assert.Equal(coins + 9, PlayerPrefs.GetInt("Coin"));
        Assert.Empty(GameRun.Errors);
    }

    /// <summary>
    /// On a screen narrower than the design width (1024 of 1280) a tap on a colour picks it, with the colour list
    /// scrolling sideways and with it scrolling both ways.
    /// </summary>
    [Fact]
    public void ColourTapPicksOnANarrowScreen()
    {
        GameRun.ToMainMenu();
        // The width is narrowed after ToMainMenu and is restored by Dispose.
        Screen.width = 1024;
        Jump(3);
        UIColorPicture ui = null;
        Assert.True(GameRun.Until(() => (ui = GameRun.Screen<UIColorPicture>()) != null && GameRun.Screen<UIWaiting>() == null && !ui.Mask.activeSelf), "ColorPicture never took taps");
        ui.ShowMore.onClick.Invoke();
        GameRun.Run(0.5f);
        ui.SummaryPage.GetComponentsInChildren<ChoosePicObj>().Single(p => p.name == "Sun").GetComponent<Button>().onClick.Invoke();
        GameStepBase step = GameManager.Instance.CurrentStep;
        Assert.True(GameRun.Until(() => step.transform.Find("_canvasBase/Sun") != null), "the picture's shape never loaded");
        Painter painter = step.GetComponentInChildren<Painter>();
        foreach (string name in new[] { "Color3", "Color4" })
        {
            ColorItem colour = ui.GetComponentsInChildren<ColorItem>(true).Single(i => i.name == name);
            // Color3 is tapped with the colour list scrolling sideways, and Color4 with it
            // scrolling vertically.
            ui.GetComponentInChildren<ColorScrollView>(true).isVertical = name == "Color4";
            EventSystem.current.Tap(colour._icon.gameObject);
            GameRun.Run(0.2f);
            // A tap on a colour's icon sets the brush to exactly that colour.
            Assert.Equal(colour._icon.color, painter.Brush.Color);
        }
        Assert.Empty(GameRun.Errors);
    }
}
