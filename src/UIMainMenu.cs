/*
 * Runs the main menu screen: it loads a welcome voice clip, plays a one-time intro animation, and
 * then shows the menu icons and buttons that the server flags allow. The intro is a chain of
 * callbacks. A DOTween move and scale calls ShakeHand, which uses Invoke to call IconChange after
 * the clip's length, which in turn uses Invoke to call AniEnd after 1.08s. Only after AniEnd do
 * the icons appear, back-press handling start and at most one popup open. The Settings button goes
 * through a parent lock. The menu waits for the ParentLockResult broadcast, which it only listens
 * to while visible, and opens Settings only when the lock is passed.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class UIMainMenu : UIBase
{
    [SerializeField]
    private Button SettingBtn;
    [SerializeField]
    private Button AnimaCityBtn;
    [SerializeField]
    private Button NewsBtn;
    [SerializeField]
    private Button MoreApp;
    [SerializeField]
    private GameObject Btn1;
    [SerializeField]
    private Button ColorAlbumBtn;
    [SerializeField]
    private GameObject Btn2;
    private string _animaCityUrl;

    public GameObject Icons;
    public GameObject Btns;
    /// <summary>
    /// Set on the first OnVisible and never cleared here, so the intro plays once per instance and
    /// LoadAsset only starts a load before that.
    /// </summary>
    private bool isAni;
    public Transform Pos_1;
    public Transform Pos_2;
    public FrameAnima EnterAni;
    public FrameAnima ShakeHandAni;
    public FrameAnima IconAni;
    public GameObject MainMenuMask;

    private bool _audioInit;
    private AssetItem _soundAsset;
    private AudioClip _welcomeAudio;
    private bool _showAnimaCity;
    private bool _showDiscover;
    private bool _showMoreApp;
    /// <summary>
    /// Stays false until AniEnd, so back presses during the intro are ignored instead of opening
    /// the quit dialog.
    /// </summary>
    bool _isHandleBackPressed = false;

    /// <summary>
    /// Static, so it is shared by every menu instance: TipAd opens at most once per run, even if
    /// the menu is rebuilt.
    /// </summary>
    static bool _tipAdShowed = false;

    public override void OnCreate()
	{
		base.OnCreate();
        SettingBtn.onClick.AddListener(OnSettingClick);
		AnimaCityBtn.onClick.AddListener(OnAnimaCityClick);
		NewsBtn.onClick.AddListener(OnNewsClick);
        ColorAlbumBtn.onClick.AddListener(OnColorAlbumClick);
        MoreApp.onClick.AddListener(OnMoreAppClick);
        //加载音频  主菜单音频改为从后台拉取
        StartCoroutine(LoadAsset());
	}

    /// <summary>
    /// The code before the first yield runs inside StartCoroutine, so the load request goes out
    /// during OnCreate. The loop then waits until LoadAssetDone sets _audioInit.
    /// </summary>
    IEnumerator LoadAsset()
    {
        if (!isAni && !_audioInit)
        {
            if (_soundAsset == null)
            {
                _soundAsset = new AssetItem("sound/mainmanu", new string[] { "welcome" });
                // LoadAssetDone is the completion callback that fills _welcomeAudio and ends the
                // wait loop below.
                _soundAsset.SetHotUpdate(true).SetFinishCallBack(LoadAssetDone);
            }

            ResourcesManager.Instance.Load(_soundAsset);

            while (!_audioInit)
            {
                yield return new WaitForFixedUpdate();
            }
        }
        yield return null;
    }
    public override void OnDestroy()
	{
		base.OnDestroy();
	}
	public override void OnVisible()
	{
		base.OnVisible();
		UIManager.Instance.CloseUI(EUITYPE.Waiting);

        // Clears any lock request left over from an earlier visit, so a stray result broadcast
        // cannot open Settings.
        isHandleParentLock = false;
        BroadcastManager.AddListener<bool>((ushort)EBROADCASTEVENT_UI.ParentLockResult, ParentLockResult);
        // Nav data must be read first, because InitMainMenuBtn decides what to show from the flags
        // it sets.
        InitMainMenuNav();
        InitMainMenuBtn();
        if (!isAni)
        {
            isAni = true;
            Icons.SetActive(false);
            Btns.SetActive(false);

            EnterAni.gameObject.SetActive(true);
            EnterAni.Play();
            // The animation starts at Pos_1 and tweens to Pos_2's position and scale over 0.8s.
            // The scale tween's OnComplete starts the ShakeHand step.
            EnterAni.transform.position = Pos_1.position;
            EnterAni.transform.localScale = Pos_1.localScale;
            EnterAni.transform.DOMove(Pos_2.position, 0.8f);
            EnterAni.transform.DOScale(Pos_2.localScale, 0.8f).OnComplete(ShakeHand);
        }

        // Clears the input mask that JumpToStep turns on before leaving for a game step.
        MainMenuMask.SetActive(false);
        UIManager.Instance.PlayCommonSound("bgm_main");
    }

    public override void OnStop()
	{
		base.OnStop();
        // Pairs with the AddListener in OnVisible, so repeated visits do not stack handlers.
        BroadcastManager.RemoveListener<bool>((ushort)EBROADCASTEVENT_UI.ParentLockResult, ParentLockResult);
    }

    public override void OnResume()
	{
		base.OnResume();
	}

	public override void OnPause()
	{
		base.OnPause();
	}

	public override void OnBackPressed()
	{
        if(_isHandleBackPressed)
            UIManager.Instance.OpenUI(EUITYPE.TipWindow, SetTipWindowData);
    }

    void ShakeHand()
    {
        EnterAni.Stop();
        EnterAni.gameObject.SetActive(false);
        ShakeHandAni.gameObject.SetActive(true);
        ShakeHandAni.Play();

        AudioManager.Instance.PlaySound(_welcomeAudio, false);
        // The hand-shake lasts exactly as long as the welcome clip; without the clip (still loading
        // or failed) the intro goes straight on.
        Invoke("IconChange", _welcomeAudio != null ? _welcomeAudio.length : 0f);
    }

    void IconChange()
    {
        ShakeHandAni.Stop();
        ShakeHandAni.gameObject.SetActive(false);
        IconAni.gameObject.SetActive(true);
        IconAni.Play();

        Invoke("AniEnd", 1.08f);
    }

    void AniEnd()
    {
        IconAni.Stop();
        IconAni.gameObject.SetActive(false);
        Icons.SetActive(true);
        Btns.SetActive(true);

        _isHandleBackPressed = true;

        ShowTipWindow();
    }

    void ShowTipWindow()
    {
        // Opens at most one popup, in priority order: Characteristic, then TipAd (once per run),
        // then MoreApp (only when the server enables MoreApp and its own show count allows).
        if (UICharacteristic.ShouldShowCharacteristicTip())
        {
            //filter the app that needs to show Characteristic tip.
            UIManager.Instance.OpenUI(EUITYPE.Characteristic);
        }
        else if (!_tipAdShowed && UITipAd.CheckShowTimes())
        {
            UIManager.Instance.OpenUI(EUITYPE.TipAd);
            _tipAdShowed = true;
        }
        else if (UIMoreApp.CheckShowTimes()&&_showMoreApp)
        {
            UIManager.Instance.OpenUI(EUITYPE.MoreApp, (uibase) =>
            {
                (uibase as UIMoreApp).ClosePos = MoreApp.image.rectTransform.position;
            }
            );
        }
    }

    private void OnSettingClick()
    {
        if (_handelAble)
        {
            // CallBackHandle runs once the lock window is open. It marks that this menu is waiting
            // for the lock's result.
            UIManager.Instance.OpenUI(EUITYPE.ParentLock, CallBackHandle);
            UmengHandle.Instance.Event(UmengEvent.home_setting_icon);
        }
    }

    private bool isHandleParentLock;
    private void CallBackHandle(UIBase ui)
    {
        isHandleParentLock = true;
    }

    private void OnAnimaCityClick()
    {
        if (_handelAble)
        {
            UIManager.Instance.PlayCommonSound("icon", true);
            if (!CmdNetStageWarring.CheckNetStage())
            {
                // Passes this same method as the tip's callback, so the click is tried again from
                // the start.
                CmdNetStageWarring.ShowNoneNetWorkTipWindow(OnAnimaCityClick);
                return;
            }

            // The URL is only overwritten when the server gave a non-empty one. Otherwise
            // UIAnimaCity keeps whatever URL it already had.
            if (_animaCityUrl != null && _animaCityUrl.Length > 0)
            {
                UIAnimaCity.URL = _animaCityUrl;
            }
            UIManager.Instance.OpenUI(EUITYPE.AnimaCity);

            UmengHandle.Instance.Event(UmengEvent.homepage_Animation);
        }
    }
    private void OnNewsClick()
    {
        if (_handelAble)
        {
            UIManager.Instance.PlayCommonSound("icon", true);
            // Without a network, it shows the no-network tip with this method as the retry
            // callback.
            if (CmdNetStageWarring.CheckNetStage())
            {
                UIManager.Instance.OpenUI(EUITYPE.Discovery);
                UmengHandle.Instance.Event(UmengEvent.homepage_Find);
            }
            else
            {
                CmdNetStageWarring.ShowNoneNetWorkTipWindow(OnNewsClick);
            }
        }
    }
    private void OnColorAlbumClick()
    {
        if (_handelAble)
        {
            UIManager.Instance.PlayCommonSound("icon", true);
            UIManager.Instance.OpenUI(EUITYPE.ColorAlbum);

            UmengHandle.Instance.Event(UmengEvent.homepage_Mywork);
        }
    }
    private void OnMoreAppClick()
    {
        if (_handelAble)
        {
            UIManager.Instance.PlayCommonSound("icon", true);
            UIManager.Instance.OpenUI(EUITYPE.MoreApp, (uibase) =>
            {
                (uibase as UIMoreApp).ClosePos = MoreApp.image.rectTransform.position;
            }
            );
        }
    }

    private void ParentLockResult(bool passed)
    {
        // Broadcasts are ignored unless this menu opened the lock itself; the flag is cleared
        // first so the result is handled only once.
        if (isHandleParentLock)
        {
            isHandleParentLock = false;
            UIManager.Instance.CloseUI(EUITYPE.ParentLock);
            if (!passed)
            {
                // A failed lock makes the menu clickable again. A passed lock keeps the menu as it
                // is and opens Settings.
                _handelAble = true;
                UmengHandle.Instance.Event(UmengEvent.home_setting_close);
            }
            else
            {
                UIManager.Instance.OpenUI(EUITYPE.Setting);
                UmengHandle.Instance.Event(UmengEvent.home_setting_geome);
            }

        }
    }

    public void JumpToStep(int stepIndex)
    {
        if (_handelAble)
        {
            // The mask blocks the menu during the jump. OnVisible hides it again when the menu
            // returns.
            MainMenuMask.SetActive(true);
            UIManager.Instance.PlayCommonSound("gameicon", true);

            BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_GAME.JumpToStep, stepIndex);

            // The int is cast to EGAMESTEP and matched by its name. Any step other than these
            // three still jumps but reports nothing.
            switch (((EGAMESTEP)stepIndex).ToString())
            {
                case "LaunchBall":
                    UmengHandle.Instance.Event(UmengEvent.homepage_Module_1);
                    break;
                case "CleanUp":
                    UmengHandle.Instance.Event(UmengEvent.homepage_Module_2);
                    break;
                case "ColorPicture":
                    UmengHandle.Instance.Event(UmengEvent.homepage_Module_3);
                    break;
                default:
                    break;
            }
        }
    }

    private void InitMainMenuBtn()
    {
        // Hides everything first, then re-shows items by flag, so a flag turned off since the last
        // visit takes effect. Btn1 goes with AnimaCity and Btn2 with News. Setting and ColorAlbum
        // are never changed here.
        AnimaCityBtn.gameObject.SetActive(false);
        NewsBtn.gameObject.SetActive(false);
        MoreApp.gameObject.SetActive(false);
        Btn1.SetActive(false);
        Btn2.SetActive(false);
        if (_showAnimaCity)
        {
            AnimaCityBtn.gameObject.SetActive(true);
            Btn1.SetActive(true);
        }
        if (_showDiscover)
        {
            NewsBtn.gameObject.SetActive(true);
            Btn2.SetActive(true);
        }
        if (_showMoreApp)
        {
            MoreApp.gameObject.SetActive(true);
        }
    }

    //动画城链接
    
    public void InitMainMenuNav()
    {
        //从服务器拉取动画城链接
        if (ProxyNetData.Instance.NavInfos != null)
        {
            NavInfo info = null;
            // If the entry is missing, _animaCityUrl keeps its earlier value (null before the
            // first success).
            if (ProxyNetData.Instance.NavInfos.TryGetValue("动画城", out info))
            {
                _animaCityUrl = info.URL;
            }
            if (ProxyNetData.Instance.NavInfos.TryGetValue("发现", out info))
            {

            }
        }
        // Read again on every OnVisible, so server changes show up the next time the menu appears.
        _showAnimaCity = ProxyNetData.Instance.AnimaCityShow;
        _showDiscover = ProxyNetData.Instance.DiscoverShow;
        _showMoreApp = ProxyNetData.Instance.MoreAppShow;
    }

    private void LoadAssetDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.RESOURCES_OBJECT_LOADED)
        {
            // Keeps the first clip if the callback fires more than once. On failure _welcomeAudio
            // stays null, and ShakeHand then moves on with no pause.
            if (_welcomeAudio == null)
            {
                _welcomeAudio = item.AssetObjectDic["welcome"] as AudioClip;
            }
            _audioInit = true;
        }
        else
        {
            Debug.LogError("MainMenu 加载音频资源失败");
        }
    }

    private void SetTipWindowData(UIBase uI)
    {
        // Assumes UIManager passes the window it just opened for EUITYPE.TipWindow. OK quits the
        // app and Cancel only closes the dialog.
        UITipWindow uITipWindow = (UITipWindow)uI;
        uITipWindow.SetData(BgType.Normal, "确定退出程序吗？", "确定", "取消", OkBackFun, CancelBackFun);
    }

    private void CancelBackFun()
    {
        UIManager.Instance.CloseUI(EUITYPE.TipWindow);
    }

    private void OkBackFun()
    {
        Application.Quit();
    }

}
