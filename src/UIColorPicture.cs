/*
 * Runs a two-part coloring screen: Part_1 lets the player choose a picture, and Part_2 holds the
 * tool, color and tag pickers for coloring it. It talks to the rest of the game mostly through
 * BroadcastManager. It adds its event handlers in OnVisible and removes them in OnStop, broadcasts
 * the player's choices, and reacts to events for coin rewards, screenshots, tool unlocks, guide
 * resets and hiding the UI. A photo request goes out as PictureStep_GetTime, comes back through
 * GetColorTime, and then arrives as ColorPictureScreenShotKey in TakePhotoCallBack, which shows a
 * copy, returns to Part_1 and flies the copy away before the coins appear. Repeating Invoke timers
 * count idle seconds and show the frame-animated Guide: GuideFirstRepeat runs in Part_1 and
 * GuideSecRepeat in Part_2, and switching parts cancels all invokes and restarts the right timer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;

public class UIColorPicture : UIBase
{
    /// <summary>
    /// Part1to2 and Part2to1 keep exactly one of these two views active, and OnBackPressed relies
    /// on that to choose its action.
    /// </summary>
    public GameObject Part_1, Part_2;
    public GameHomeBtn homeBtn;
    public PicScrollView PicScroll;
    public Text CoinCount;
    public Transform PicMovePos;
    public GameObject Mask, Maskx;
    public Transform PicAnchor;
    public GameObject ScreenShotMask;

    public GameObject Coin;
    public GridLayoutGroup _1to5, _6to10;
    public Text AddNum;
    public Transform[] CoinArr;
    /// <summary>
    /// True while Guide is shown by GuideFirst or GuideSec. HideGuide, SetTimeToZore and the end of
    /// MoveGuide clear it, and MoveGuide hides Guide on its next update once it turns false.
    /// </summary>
    private bool isGuide;
    public FrameAnima Guide;
    public Transform[] GuidePos;
    public Transform Part1GuidePos;

    public Button ShowMore;
    /// <summary>
    /// Rest x of the more-pictures button, read in OnVisible; GuideMorePic shakes the button around
    /// it.
    /// </summary>
    private float showMoreBtnX;

    public PicSummaryPage SummaryPage;

    float takePhotoBtnX;
    /// <summary>
    /// The tool whose picker layout is applied. Part1to2 resets it to ThickPen, so choosing any
    /// other tool afterwards re-lays the pickers. HideUIHandle and DelayFade read it to decide
    /// which picker to fade.
    /// </summary>
    private ETOOLNAME _currentTool;
    private string _picName = string.Empty;
    private bool isTip = true;
    /// <summary>
    /// False for Rainbow, Eraser and Seal; GuideSecRepeat then plays only the guide audio instead
    /// of pointing Guide at the color picker.
    /// </summary>
    private bool showGuide = true;
    /// <summary>
    /// Coins awarded for the current photo. GetCoinCount sets it; CleanList saves it and zeroes it,
    /// or OnStop saves it if the screen closes before that.
    /// </summary>
    private int AddCount;
    /// <summary>
    /// Coin clones made by GetCoinCount and destroyed by CleanList; the list is recreated on each
    /// OnVisible.
    /// </summary>
    private List<GameObject> coinList;
    /// <summary>
    /// True from the start of MoveCoin until CleanList finishes, so a second ColorPictureMoveCoin
    /// during the flight does nothing.
    /// </summary>
    private bool isMoveing;
    private Sequence cameraBtnScale, cameraBtnMove;
    /// <summary>
    /// Set in TakePhotoCallBack and cleared by the next Part1to2; while it is set, OnBackPressed
    /// ignores back in Part_2 during the screenshot display.
    /// </summary>
    private bool isShowPic;
    /// <summary>
    /// firstGuide and _guideTime drive the Part_2 idle guide; while firstGuide is true,
    /// GuideSecRepeat uses an 8 threshold instead of 18.
    /// </summary>
    private bool firstGuide = false;
    private float _guideTime = 0f;
    /// <summary>
    /// firstGuideX and _guideTimeX drive the Part_1 idle guide in GuideFirstRepeat, with thresholds
    /// of 7 and 17.
    /// </summary>
    private bool firstGuideX = false;
    private float _guideTimeX = 0f;

    private bool isHide;
    private Sequence moreBtnScale, moreBtnMove;

    /// <summary>
    /// Item callbacks are registered in Part1to2 and removed in Part2to1, so selections reach this
    /// screen only while Part_2 is shown.
    /// </summary>
    [SerializeField] private ToolItem[] _toolTges;
    [SerializeField] private ColorItem[] _colorTges;
    [SerializeField] private TagItem[] _tagTges;
    [SerializeField] private ColorScrollView _colorScrollRect;
    [SerializeField] private ToolScrollView _toolScrollRect;
    [SerializeField] private TagScrollView _tagScrollRect;

    [SerializeField] private Button _returnBtn;
    [SerializeField] private Button _takePhotoBtn;

    /// <summary>
    /// Button listeners are added once per instance here, while broadcast listeners are added in
    /// OnVisible and removed in OnStop on every visit.
    /// </summary>
    public override void OnCreate()
    {
        base.OnCreate();
        _returnBtn.onClick.AddListener(OnReturnBtnClicked);
        _takePhotoBtn.onClick.AddListener(OnTakePhotoBtnClicked);
        ShowMore.onClick.AddListener(OnShowMoreClicked);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void OnVisible()
    {
        base.OnVisible();

        // Each visit starts with an empty coin list; nothing from a previous visit carries over.
        coinList = new List<GameObject>();

        Part_2.SetActive(false);
        Part_1.SetActive(true);

        Guide.gameObject.SetActive(false);
        isGuide = false;

        // The button positions are read here, before any pulse animation moves them, and serve as
        // the rest points for GuideCamera and GuideMorePic.
        CoinCount.text = ProxyPlayer.Instance.CoinCount.ToString();
        takePhotoBtnX = _takePhotoBtn.transform.position.x;

        showMoreBtnX = ShowMore.transform.position.x;

        BroadcastManager.AddListener<GameObject, Vector3>((ushort)EBROADCASTEVENT_GAME.ColorPictureScreenShotKey, TakePhotoCallBack);
        BroadcastManager.AddListener<bool>((ushort)EBROADCASTEVENT_GAME.ColorPictureMask, MaskHandle);
        BroadcastManager.AddListener<int>((ushort)EBROADCASTEVENT_GAME.ColorPictureCoinCount, GetCoinCount);
        BroadcastManager.AddListener((ushort)EBROADCASTEVENT_GAME.ColorPictureMoveCoin, MoveCoin);
        BroadcastManager.AddListener<int>((ushort)EBROADCASTEVENT_GAME.ColorPictureTime, GetColorTime);
        BroadcastManager.AddListener<Transform, int>((ushort)EBROADCASTEVENT_UI.PictureStep_UnLock, UnlockTool);
        BroadcastManager.AddListener<bool>((ushort)EBROADCASTEVENT_GAME.ColorPictureGuideFirst, GuideFirst);
        BroadcastManager.AddListener<bool>((ushort)EBROADCASTEVENT_GAME.ColorPictureResetGuideTime, SetTimeToZore);
        BroadcastManager.AddListener<bool>((ushort)EBROADCASTEVENT_GAME.ColorPictureHideUI, HideUIHandle);
        BroadcastManager.AddListener<bool>((ushort)EBROADCASTEVENT_UI.PictureStep_UIAble, HandleAble);

        // The Part_1 idle counter starts after 1 s and ticks every second; Part2to1 restarts it on
        // every return to Part_1.
        if (ProxyPlayer.Instance.Guide(1))
        {
            InvokeRepeating("GuideFirstRepeat", 1f, 1f);
        }

        // The more-pictures pulse runs only while MoreCount is below 3, and MoreCountAdd counts
        // this visit toward that limit.
        if(ProxyPlayer.Instance.MoreCount() < 3)
        {
            GuideMorePic();
            ProxyPlayer.Instance.MoreCountAdd();
        }
    }

    public override void OnStop()
    {
        base.OnStop();
        BroadcastManager.RemoveListener<GameObject, Vector3>((ushort)EBROADCASTEVENT_GAME.ColorPictureScreenShotKey, TakePhotoCallBack);
        BroadcastManager.RemoveListener<bool>((ushort)EBROADCASTEVENT_GAME.ColorPictureMask, MaskHandle);
        BroadcastManager.RemoveListener<int>((ushort)EBROADCASTEVENT_GAME.ColorPictureCoinCount, GetCoinCount);
        BroadcastManager.RemoveListener((ushort)EBROADCASTEVENT_GAME.ColorPictureMoveCoin, MoveCoin);
        BroadcastManager.RemoveListener<int>((ushort)EBROADCASTEVENT_GAME.ColorPictureTime, GetColorTime);
        BroadcastManager.RemoveListener<Transform, int>((ushort)EBROADCASTEVENT_UI.PictureStep_UnLock, UnlockTool);
        BroadcastManager.RemoveListener<bool>((ushort)EBROADCASTEVENT_GAME.ColorPictureGuideFirst, GuideFirst);
        BroadcastManager.RemoveListener<bool>((ushort)EBROADCASTEVENT_GAME.ColorPictureResetGuideTime, SetTimeToZore);
        BroadcastManager.RemoveListener<bool>((ushort)EBROADCASTEVENT_GAME.ColorPictureHideUI, HideUIHandle);
        BroadcastManager.RemoveListener<bool>((ushort)EBROADCASTEVENT_UI.PictureStep_UIAble, HandleAble);

        // Coins counted for a photo are saved after their flight; closing before it ends keeps them.
        if (AddCount > 0)
        {
            ProxyPlayer.Instance.SaveCount(ProxyPlayer.Instance.CoinCount + AddCount);
            AddCount = 0;
        }

        // The more-pictures pulse started in OnVisible ends with the visit.
        if (moreBtnScale != null)
        {
            moreBtnScale.Kill();
            moreBtnMove.Kill();
        }
    }

    public override void OnResume()
    {
        base.OnResume();
    }

    public override void OnPause()
    {
        base.OnPause();
    }

    /// <summary>
    /// In Part_1, back acts as the home button; in Part_2 it acts as the return button, except
    /// while a taken photo is being shown. Any other active state does nothing.
    /// </summary>
    public override void OnBackPressed()
    {
        if (Part_1.activeSelf && !Part_2.activeSelf)
        {
            homeBtn.OnHomeBtnClick();
        }
        else if (!Part_1.activeSelf && Part_2.activeSelf)
        {
            if (!isShowPic)
                OnReturnBtnClicked();
        }
    }

    #region 添加选项相关回调

    /// <summary>
    /// The summary page and the scroll view get the same textures and the same PicOnClick, so
    /// choosing from either one starts coloring the same way.
    /// </summary>
    public void GetTexture(Texture[] TextureArr)
    {
        SummaryPage.Init(TextureArr, PicOnClick);
        PicScroll.Open(TextureArr, PicOnClick, HideGuide);
    }

    /// <summary>
    /// Each picker handler forwards the choice and then calls SetTimeToZore with isFirst false,
    /// which restarts the Part_2 idle count and hides the guide.
    /// </summary>
    private void OnSelectColorChanged(Color col, int id)
    {
        BroadcastManager.Broadcast<Color, int>((ushort)EBROADCASTEVENT_UI.PictureStep_ColorChange, col, id);
        SetTimeToZore();
    }

    /// <summary>
    /// The layout changes only when the tool really changes, but the tool broadcast goes out every
    /// time. For example, going from ThickPen to Seal hides the color picker, shows the tag picker
    /// and sets showGuide to false.
    /// </summary>
    private void OnSelectToolChanged(ETOOLNAME toolName, Texture tex)
    {
        if (_currentTool != toolName)
        {
            if (toolName == ETOOLNAME.Rainbow || toolName == ETOOLNAME.Eraser)
            {
                showGuide = false;
                _colorScrollRect.gameObject.SetActive(false);
                _tagScrollRect.gameObject.SetActive(false);
            }
            else if(toolName == ETOOLNAME.Seal)
            {
                showGuide = false;
                _colorScrollRect.gameObject.SetActive(false);
                _tagScrollRect.gameObject.SetActive(true);
            }
            else
            {
                showGuide = true;
                _colorScrollRect.gameObject.SetActive(true);
                _tagScrollRect.gameObject.SetActive(false);
            }
            // StopAllCoroutines cancels a pending DelayFade so it can't later re-show the previous
            // tool's picker. The buttons and both pickers are then shown and faded in, because
            // HideUIHandle may have hidden them.
            StopAllCoroutines();
            _returnBtn.gameObject.SetActive(true);
            _takePhotoBtn.gameObject.SetActive(true);
            _returnBtn.image.DOFade(1, 0.3f);
            _takePhotoBtn.image.DOFade(1, 0.3f);
            _tagScrollRect.GetComponent<CanvasGroup>().DOFade(1, 0.3f);
            _colorScrollRect.GetComponent<CanvasGroup>().DOFade(1, 0.3f);
            _currentTool = toolName;
        }

        BroadcastManager.Broadcast<ETOOLNAME, Texture>((ushort)EBROADCASTEVENT_UI.PictureStep_ToolChange, toolName, tex);
        SetTimeToZore();
    }

    private void OnSelectTagChanged(Sprite sprite)
    {
        BroadcastManager.Broadcast<Sprite>((ushort)EBROADCASTEVENT_UI.PictureStep_TagChange, sprite);
        SetTimeToZore();
    }

    #endregion

    #region 左上角返回按钮

    private void OnReturnBtnClicked()
    {
        UIManager.Instance.PlayCommonSound("icon");
        // Page input is disabled until the dialog closes. CancelBackFun re-enables it; after
        // OkBackFun the focus that this screen gets back (OnResume) does.
        BroadcastManager.Broadcast<bool>((ushort)EBROADCASTEVENT_UI.PictureStep_UIAble, false);
        isTip = false;
        UIManager.Instance.OpenUI(EUITYPE.TipWindow, SetTipWindowData);
        UmengHandle.Instance.Event(UmengEvent.Module_3_S2_Return);
    }

    /// <summary>
    /// 设置Tip窗口数据
    /// </summary>
    private void SetTipWindowData(UIBase uI)
    {
        UITipWindow tipWindow = (UITipWindow)uI;
        tipWindow.SetData(BgType.Normal, "确定返回吗？", "确定", "取消",
            OkBackFun, CancelBackFun);
    }

    private void CancelBackFun()
    {
        UIManager.Instance.CloseUI(EUITYPE.TipWindow);
        BroadcastManager.Broadcast<bool>((ushort)EBROADCASTEVENT_UI.PictureStep_UIAble, true);
        isTip = true;
    }

    /// <summary>
    /// The return broadcast follows Part2to1, so listeners react after this screen is already back
    /// in Part_1.
    /// </summary>
    private void OkBackFun()
    {
        UIManager.Instance.CloseUI(EUITYPE.TipWindow);
        Part2to1();
        BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_UI.PictureStep_ReturnBtnClick);

        // The camera pulse exists only if GuideCamera fired; killing it and resetting the scale
        // leaves the button at normal size in Part_1.
        if(cameraBtnScale != null || cameraBtnMove != null)
        {
            cameraBtnScale.Kill();
            cameraBtnMove.Kill();
            _takePhotoBtn.transform.localScale = Vector3.one;
        }
       
    }

    #endregion

    #region 右下角拍照按钮

    /// <summary>
    /// The button does not take the photo itself: it asks for the coloring time, and the reply
    /// arrives through ColorPictureTime in GetColorTime.
    /// </summary>
    private void OnTakePhotoBtnClicked()
    {
        BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_UI.PictureStep_GetTime);
        UmengHandle.Instance.Event(UmengEvent.Module_3_S2_Camera);
    }

    /// <summary>
    /// A value above 15 takes the photo at once; for example, 16 sends
    /// PictureStep_TakePhotoBtnClick, while 15 opens the confirmation window and disables page
    /// input first.
    /// </summary>
    private void GetColorTime(int colorTime)
    {
        if (colorTime > 15)
        {
            BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_UI.PictureStep_TakePhotoBtnClick);
        }
        else
        {
            BroadcastManager.Broadcast<bool>((ushort)EBROADCASTEVENT_UI.PictureStep_UIAble, false);
            isTip = false;
            UIManager.Instance.OpenUI(EUITYPE.TipWindow, SetTipWindowDataX);
        }
    }

    private void SetTipWindowDataX(UIBase uI)
    {
        UITipWindow tipWindow = (UITipWindow)uI;
        tipWindow.SetData(BgType.Normal, "还没完成哦，确定提交吗？", "确定", "取消",
            OkBackFunX, CancelBackFunX);
    }

    private void CancelBackFunX()
    {
        UIManager.Instance.CloseUI(EUITYPE.TipWindow);
        BroadcastManager.Broadcast<bool>((ushort)EBROADCASTEVENT_UI.PictureStep_UIAble, true);
        isTip = true;
    }

    private void OkBackFunX()
    {
        UIManager.Instance.CloseUI(EUITYPE.TipWindow);
        BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_UI.PictureStep_TakePhotoBtnClick);
    }
    #endregion

    /// <summary>
    /// Turning _handelAble off pauses GuideFirstRepeat, and HandleAble ignores re-enable broadcasts
    /// while the summary page is active.
    /// </summary>
    private void OnShowMoreClicked()
    {
        _handelAble = false;
        SummaryPage.gameObject.SetActive(true);
    }

    private void MaskHandle(bool isActive)
    {
        Mask.SetActive(isActive);
    }

    /// <summary>
    /// AddCount is replaced, not added to. Fewer than 6 coins go into _1to5 and the rest into
    /// _6to10; for example, 3 gives three clones in _1to5 and 8 gives eight in _6to10. The grids
    /// themselves stay hidden until ShowCoin runs.
    /// </summary>
    private void GetCoinCount(int count)
    {
        AddCount = count;
        if (AddCount < 6)
        {
            for (int i = 0; i < AddCount; i++)
            {
                GameObject coin = GameObject.Instantiate(Coin, _1to5.transform);
                coin.SetActive(true);
                coinList.Add(coin);
            }
        }
        else
        {
            for (int i = 0; i < AddCount; i++)
            {
                GameObject coin = GameObject.Instantiate(Coin, _6to10.transform);
                coin.SetActive(true);
                coinList.Add(coin);
            }
        }
    }


    /// <summary>
    /// Uses the same below-6 threshold as GetCoinCount, so it shows the grid that actually holds
    /// the coins.
    /// </summary>
    private void ShowCoin()
    {
        if (AddCount < 6)
        {
            _1to5.gameObject.SetActive(true);
        }
        else
        {
            _6to10.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Nothing happens when the list is empty or a flight is already running.
    /// </summary>
    public void MoveCoin()
    {


        if(coinList.Count > 0 && !isMoveing)
        {
            float delay = 0;
            // Each coin is reparented to the screen root so that hiding its grid doesn't hide it.
            // Delays grow by 0.05 s from the last coin backwards; with 4 coins, flights start at
            // 0.05, 0.10, 0.15 and 0.20 s and each takes 0.5 s.
            for (int i = coinList.Count - 1; i >= 0 ; i--)
            {
                coinList[i].transform.SetParent(transform);
                delay += 0.05f;
                StartCoroutine(MoveCoinSingle(coinList[i].transform, delay, 0.5f));
            }

            if (AddCount < 6)
            {
                _1to5.gameObject.SetActive(false);
            }
            else
            {
                _6to10.gameObject.SetActive(false);
            }

            isMoveing = true;
            // Waits 0.05 × count + 0.5 s, which is when the last flight ends; 4 coins give 0.7 s.
            StartCoroutine(CleanList(0.05f * coinList.Count + 0.5f));
            BroadcastManager.Broadcast<string, bool>((ushort)EBROADCASTEVENT_UI.PictureStep_PlayAudio, "unlock", true);
        }

        
    }

    /// <summary>
    /// After the wait, the coin moves to the counter and shrinks to zero over moveTime; the tweens
    /// keep running after the coroutine returns.
    /// </summary>
    private IEnumerator MoveCoinSingle(Transform coin, float waitTime, float moveTime)
    {
        yield return new WaitForSeconds(waitTime);
        coin.DOMove(CoinCount.transform.position, moveTime);
        coin.DOScale(Vector3.zero, moveTime);
    }

    /// <summary>
    /// The coins are saved through ShowNum before AddCount is zeroed, so OnStop won't add them a
    /// second time.
    /// </summary>
    private IEnumerator CleanList(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        for (int i = 0; i < coinList.Count; i++)
        {
            Destroy(coinList[i]);
        }
        coinList.Clear();
        isMoveing = false;
        ShowNum(AddCount, true);
        AddCount = 0;
    }

    /// <summary>
    /// The new total is saved at once, but the CoinCount text updates only when the 1.6 s sequence
    /// ends (0.3 + 0.5 + 0.8). With isAdd false the count is subtracted, as UnlockTool does.
    /// </summary>
    private void ShowNum(int count, bool isAdd)
    {
        int oldCount = ProxyPlayer.Instance.CoinCount;
        if (isAdd)
        {
            AddNum.text = "+" + count;
            ProxyPlayer.Instance.SaveCount(oldCount + count);
        }
        else
        {
            AddNum.text = "-" + count;
            ProxyPlayer.Instance.SaveCount(oldCount - count);
        }
        AddNum.gameObject.SetActive(true);

        Sequence s = DOTween.Sequence();
        s.AppendInterval(0.3f);
        s.Append(AddNum.transform.DOScale(Vector3.one * 1.5f, 0.5f));
        s.Append(AddNum.transform.DOScale(Vector3.one, 0.8f)).OnComplete(()=>
        {
            AddNum.gameObject.SetActive(false);
            CoinCount.text = ProxyPlayer.Instance.CoinCount.ToString();
        });
    }

    /// <summary>
    /// Passes the highest Version among the PictureData entries, or 0 if the list is empty or no
    /// Version is above 0.
    /// </summary>
    private void UnlockCallback(UIBase ui)
    {
        UIUnLock unLock = (UIUnLock)ui;

        List<Picturedata> list = XmlManager.Instance.PictureData.List;
        int temp = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Version > temp)
                temp = list[i].Version;
        }

        unLock.Version = temp;
    }

    private void PicOnClick(string name)
    {
        // A null or empty name opens the unlock window instead of starting to color, and pauses
        // Part_1 idle counting.
        if (string.IsNullOrEmpty(name))
        {
            _handelAble = false;
            UIManager.Instance.OpenUI(EUITYPE.UnLock, UnlockCallback);
            return;
        }

        if (isGuide)
        {
            Guide.Stop();
            Guide.gameObject.SetActive(false);
        }

        // Part1to2 calls CancelInvoke, so every Invoke below (GuideSec's own, GuideSecRepeat and
        // GuideCamera) must come after it to survive.
        Part1to2();
        _picName = name;
        BroadcastManager.Broadcast<string>((ushort)EBROADCASTEVENT_UI.PictureStep_ChoosePicture, name);

        // The first time Guide(2) is false, the guide is shown at once with the short 8 threshold,
        // and BeGuide(2) records that it was shown.
        if (!ProxyPlayer.Instance.Guide(2))
        {
            firstGuide = true;
            GuideSec();
            ProxyPlayer.Instance.BeGuide(2);
        }
        InvokeRepeating("GuideSecRepeat", 1f, 1f);

        // While Camera(1) is below 3, the photo-button pulse starts after 30 s; a photo taken
        // sooner cancels it through CancelInvoke in TakePhotoCallBack.
        if(ProxyPlayer.Instance.Camera(1) < 3)
        {
            Invoke("GuideCamera", 30f);
        }

        UmengHandle.Instance.Event(UmengEvent.Module_3_Picture, name);
    }

    /// <summary>
    /// Two endlessly looping sequences run here. The scale cycle is 1 + 0.5 + 2 = 3.5 s and the
    /// shake cycle is 0.2 + 0.3 + 0.2 + 0.3 + 2.5 = 3.5 s, so they stay in step. CameraTimesAdd
    /// counts the pulse toward the limit of 3 checked in PicOnClick.
    /// </summary>
    private void GuideCamera()
    {
        cameraBtnScale = DOTween.Sequence();
        cameraBtnScale.SetEase(Ease.Linear);
        cameraBtnScale.Append(_takePhotoBtn.transform.DOScale(1.15f, 1f));
        cameraBtnScale.Append(_takePhotoBtn.transform.DOScale(1f, 0.5f));
        cameraBtnScale.AppendInterval(2f);
        cameraBtnScale.SetLoops(-1);
        cameraBtnScale.Play();

        cameraBtnMove = DOTween.Sequence();
        // The shake swings 5 units either side of takePhotoBtnX, the x taken in OnVisible, and always comes
        // back to exactly that x.
        cameraBtnMove.Append(_takePhotoBtn.transform.DOMoveX(takePhotoBtnX - 5f, 0.2f));
        cameraBtnMove.Append(_takePhotoBtn.transform.DOMoveX(takePhotoBtnX + 5f, 0.3f));
        cameraBtnMove.Append(_takePhotoBtn.transform.DOMoveX(takePhotoBtnX - 5f, 0.2f));
        cameraBtnMove.Append(_takePhotoBtn.transform.DOMoveX(takePhotoBtnX, 0.3f));
        cameraBtnMove.AppendInterval(2.5f);
        cameraBtnMove.SetLoops(-1);
        cameraBtnMove.Play();

        ProxyPlayer.Instance.CameraTimesAdd(1);
    }

    #region 拍照、使用照片
    /// <summary>
    /// A copy of obj is shown instead of obj itself; every CanvasBase component on it, including on
    /// inactive children, is removed before the copy is placed under PicAnchor at 0.8 scale.
    /// </summary>
    private void TakePhotoCallBack(GameObject obj, Vector3 movePos)
    {
        if (cameraBtnScale != null || cameraBtnMove != null)
        {
            cameraBtnScale.Kill();
            cameraBtnMove.Kill();
            _takePhotoBtn.transform.localScale = Vector3.one;
        }

        isShowPic = true;
        GameObject objCopy = GameObject.Instantiate(obj);
        CanvasBase[] canvases = objCopy.GetComponentsInChildren<CanvasBase>(true);
        for (int i = 0; i < canvases.Length; i++)
        {
            Destroy(canvases[i].gameObject.GetComponent<CanvasBase>());
        }

        ScreenShotMask.SetActive(true);
        objCopy.transform.SetParent(PicAnchor, false);
        objCopy.transform.localPosition = Vector3.zero;
        objCopy.transform.localScale = Vector3.one * 0.8f;
        objCopy.transform.rotation = Quaternion.identity;
        
        HideGuide();
        // Stops the idle-guide timers and any pending GuideCamera while the photo is being shown.
        CancelInvoke();

        StartCoroutine(BackShowPic(2f, objCopy, movePos));
    }

    /// <summary>
    /// Total time from the photo to the coins appearing is 2 s here, plus 0.5 s and 1 s in MovePic,
    /// for 3.5 s.
    /// </summary>
    private IEnumerator BackShowPic(float waitTime, GameObject objCopy, Vector3 movePos)
    {
        yield return new WaitForSeconds(waitTime);

        ScreenShotMask.SetActive(false);
        BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_GAME.ColorPicture_ScreenShotOver);
        Part2to1();

        // SetParent keeps the world position here, so the copy stays where it is on screen while
        // it leaves PicAnchor before Part_2 hides.
        objCopy.transform.SetParent(this.transform);
        StartCoroutine(MovePic(0.5f, objCopy, movePos));
    }

    /// <summary>
    /// When the shrink completes, the copy is destroyed and ShowCoin reveals the coin grid that
    /// ColorPictureMoveCoin later flies to the counter.
    /// </summary>
    private IEnumerator MovePic(float waitTime, GameObject pic, Vector3 movePos)
    {
        yield return new WaitForSeconds(waitTime);
        pic.transform.DOMove(movePos, 1f);
        pic.transform.DOScale(Vector3.zero, 1f).OnComplete(()=>
        {
            Destroy(pic);
            ShowCoin();
        }) ;
    }
    #endregion

    /// <summary>
    /// The pickers are scrolled back to their start and re-initialized, with the color picker shown
    /// to match _currentTool = ThickPen. The item callbacks registered below are removed again in
    /// Part2to1.
    /// </summary>
    private void Part1to2()
    {
        Part_1.SetActive(false);
        _colorScrollRect.gameObject.SetActive(true);
        _tagScrollRect.gameObject.SetActive(false);
        // Resetting the content's anchoredPosition to zero returns each scroll list to its first
        // items.
        _colorScrollRect.GetComponent<ScrollRect>().content.anchoredPosition = Vector2.zero;
        _colorScrollRect.InitItem();
        _tagScrollRect.GetComponent<ScrollRect>().content.anchoredPosition = Vector2.zero;
        _tagScrollRect.InitItem();
        _toolScrollRect.GetComponent<ScrollRect>().content.anchoredPosition = Vector2.zero;
        _toolScrollRect.InitItem();
        Part_2.SetActive(true);
           
        homeBtn.gameObject.SetActive(false);
        _currentTool = ETOOLNAME.ThickPen;

        for (int i = 0; i < _colorTges.Length; i++)
        {
            _colorTges[i].OnInit();
            _colorTges[i].RegisterAction(OnSelectColorChanged);
        }

        for (int i = 0; i < _toolTges.Length; i++)
        {
            _toolTges[i].OnInit();
            _toolTges[i].RegisterAction(OnSelectToolChanged);
        }

        for (int i = 0; i < _tagTges.Length; i++)
        {
            _tagTges[i].OnInit();
            _tagTges[i].RegisterAction(OnSelectTagChanged);
        }

        CancelInvoke();
        firstGuideX = false;
        isShowPic = false;
        _guideTimeX = 0f;
    }

    /// <summary>
    /// The idle counter _guideTimeX is not reset here; Part1to2 resets it, and GuideFirstRepeat
    /// restarts after 1 s.
    /// </summary>
    private void Part2to1()
    {
        Part_1.SetActive(true);
        Part_2.SetActive(false);
        homeBtn.gameObject.SetActive(true);
        for (int i = 0; i < _colorTges.Length; i++)
        {
            _colorTges[i].RemoveAction();
        }
        for (int i = 0; i < _toolTges.Length; i++)
        {
            _toolTges[i].RemoveAction();
        }
        for (int i = 0; i < _tagTges.Length; i++)
        {
            _tagTges[i].RemoveAction();
        }
        showGuide = true;
        _guideTime = 0f;
        HideGuide();
        CancelInvoke();
        InvokeRepeating("GuideFirstRepeat", 1f, 1f);
    }

    /// <summary>
    /// The cost is subtracted and shown through ShowNum(count, false), and Maskx stays up until
    /// UnlockEnd.
    /// </summary>
    public void UnlockTool(Transform tool, int count)
    {
        ShowNum(count, false);
        Maskx.SetActive(true);
        for (int i = 0; i < CoinArr.Length; i++)
        {
            CoinArr[i].gameObject.SetActive(true);
            Sequence s = DOTween.Sequence();
            // Coin i waits 0.1 × i s and then moves to the tool while halving its scale over 0.5
            // s. With 5 coins, the last one ends at 0.9 s, inside the 1 s UnlockEnd wait.
            s.AppendInterval(0.1f * i);
            s.Append(CoinArr[i].DOMove(tool.position, 0.5f));
            s.Join(CoinArr[i].DOScale(0.5f, 0.5f));
            s.Play();
        }
        StartCoroutine(UnlockEnd(1f, tool));
        BroadcastManager.Broadcast<string, bool>((ushort)EBROADCASTEVENT_UI.PictureStep_PlayAudio, "unlock", true);
    }

    private IEnumerator UnlockEnd(float waitTime, Transform tool)
    {
        yield return new WaitForSeconds(waitTime);
        for (int i = 0; i < CoinArr.Length; i++)
        {
            CoinArr[i].localPosition = Vector3.zero;
            CoinArr[i].localScale = Vector3.one;
            CoinArr[i].gameObject.SetActive(false);
        }
        tool.gameObject.SetActive(false);
        Maskx.SetActive(false);
    }

    /// <summary>
    /// With isFirst true the Part_1 threshold is 7; because GuideFirstRepeat calls this with the
    /// default false, later repeats fall back to 17.
    /// </summary>
    private void GuideFirst(bool isFirst = false)
    {
        isGuide = true;
        Guide.gameObject.SetActive(true);
        Guide.Play();
        Guide.transform.position = Part1GuidePos.position;

        if (isFirst)
        {
            firstGuideX = true;
            InvokeRepeating("GuideFirstRepeat", 1f, 1f);
        }
        else
        {
            firstGuideX = false;
        }
    }

    private void HideGuide()
    {
        if (isGuide)
        {
            Guide.Stop();
            isGuide = false;
            Guide.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Guide moves to GuidePos[0] in 0.6 s, animates there for 0.5 s until StopGuide, waits 0.8 s,
    /// then visits each further GuidePos for 0.8 s. GuidePos needs at least one entry.
    /// </summary>
    private void MoveGuide()
    {
        if (isGuide)
        {
            Guide.Stop();
            Sequence s = DOTween.Sequence();
            s.Append(Guide.transform.DOMove(GuidePos[0].position, 0.6f).OnComplete(() =>
            {
                Guide.Play();
                Invoke("StopGuide", 0.5f);
            }));
            s.AppendInterval(0.8f);
            for (int i = 1; i < GuidePos.Length; i++)
            {
                s.Append(Guide.transform.DOMove(GuidePos[i].position, 0.8f));
            }
            // If SetTimeToZore or HideGuide clears isGuide mid-sequence, Guide is hidden on the
            // next update while the tween runs to its end.
            s.OnUpdate(()=>
            {
                if (!isGuide)
                {
                    Guide.gameObject.SetActive(false);
                }
            });
            s.Play();
            s.OnComplete(() =>
            {
                Guide.gameObject.SetActive(false);
                isGuide = false;
            });
        }
    }

    private void StopGuide()
    {
        Guide.Stop();
    }

    /// <summary>
    /// Guide starts at the color picker's GuideTran point; the guide audio plays at 1 s and
    /// MoveGuide starts at 1.2 s.
    /// </summary>
    private void GuideSec()
    {
        isGuide = true;
        Guide.gameObject.SetActive(true);
        Guide.SetToBegin();
        Guide.Play();
        Guide.transform.position = _colorScrollRect.GuideTran().position;
        Invoke("MoveGuide", 1.2f);
        Invoke("PlayGuideAudio", 1f);
    }

    /// <summary>
    /// isFirst true resets only the Part_1 count; otherwise the Part_2 count resets and firstGuide
    /// is cleared, so later Part_2 guides wait for 18. Either way, a visible Guide is hidden.
    /// </summary>
    private void SetTimeToZore(bool isFirst = false)
    {
        if (isFirst)
        {
            _guideTimeX = 0;
        }
        else
        {
            _guideTime = 0;
            if (firstGuide)
            {
                firstGuide = false;
            }
        }

        if (isGuide)
        {
            Guide.gameObject.SetActive(false);
            isGuide = false;
        }
    }

    /// <summary>
    /// Runs once per second. The count goes up before the check, so after a reset the guide comes
    /// on the 9th call while firstGuide is true and on the 19th call otherwise.
    /// </summary>
    private void GuideSecRepeat()
    {
        _guideTime++;

        if (firstGuide)
        {
            if (_guideTime > 8f)
            {
                _guideTime = 0f;
                GuideSec();
            }
        }
        else
        {
            if (_guideTime > 18f)
            {
                _guideTime = 0f;
                if (showGuide)
                {
                    GuideSec();
                }
                else
                {
                    PlayGuideAudio();
                }
            }
        }
    }

    private void PlayGuideAudio()
    {
        BroadcastManager.Broadcast<string, bool>((ushort)EBROADCASTEVENT_UI.PictureStep_PlayAudio, "guide_2", false);
    }

    /// <summary>
    /// While the summary page is open, re-enable broadcasts are ignored so idle counting stays
    /// paused behind it.
    /// </summary>
    private void HandleAble(bool isAble)
    {
        if (!SummaryPage.gameObject.activeSelf)
        {
            _handelAble = isAble;
        }
    }

    /// <summary>
    /// Counts only while _handelAble is true, so open dialogs and pages freeze the count. After a
    /// reset the guide comes on the 8th counted tick when firstGuideX is true and on the 18th
    /// otherwise.
    /// </summary>
    private void GuideFirstRepeat()
    {
        if (_handelAble)
        {
            _guideTimeX++;

            if (firstGuideX)
            {
                if (_guideTimeX > 7f)
                {
                    _guideTimeX = 0f;
                    GuideFirst();
                    BroadcastManager.Broadcast<string, bool>((ushort)EBROADCASTEVENT_UI.PictureStep_PlayAudio, "guide_1", false);
                }
            }
            else
            {
                if (_guideTimeX > 17f)
                {
                    _guideTimeX = 0f;
                    GuideFirst();
                    BroadcastManager.Broadcast<string, bool>((ushort)EBROADCASTEVENT_UI.PictureStep_PlayAudio, "guide_1", false);
                }
            }
        }
    }

    /// <summary>
    /// False fades out the buttons and the current tool's picker over 0.3 s and then deactivates
    /// them; Rainbow and Eraser have no picker to fade. True restores them 1.5 s later through
    /// DelayFade.
    /// </summary>
    private void HideUIHandle(bool isActive)
    {
        if (!isActive)
        {
            _returnBtn.image.DOFade(0, 0.3f).OnComplete(()=>
            {
                _returnBtn.gameObject.SetActive(false);
            });
            _takePhotoBtn.image.DOFade(0, 0.3f).OnComplete(()=>
            {
                _takePhotoBtn.gameObject.SetActive(false);
            });
            // Cancels a DelayFade still waiting from an earlier show, so it can't bring the UI
            // back after this hide.
            StopAllCoroutines();

            if (_currentTool == ETOOLNAME.Seal)
            {
                _tagScrollRect.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(()=>
                {
                    _tagScrollRect.gameObject.SetActive(false);
                });
            }
            else if(_currentTool != ETOOLNAME.Eraser && _currentTool != ETOOLNAME.Rainbow)
            {
                _colorScrollRect.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(()=>
                {
                    isHide = true;
                    _colorScrollRect.gameObject.SetActive(false);
                });
            }
        }
        else
        {
            StartCoroutine(DelayFade());
        }
    }

    private IEnumerator DelayFade()
    {
        yield return new WaitForSeconds(1.5f);
        _returnBtn.gameObject.SetActive(true);
        _takePhotoBtn.gameObject.SetActive(true);
        _returnBtn.image.DOFade(1, 0.3f);
        _takePhotoBtn.image.DOFade(1, 0.3f);

        if (_currentTool == ETOOLNAME.Seal)
        {
            _tagScrollRect.gameObject.SetActive(true);
            _tagScrollRect.GetComponent<CanvasGroup>().DOFade(1, 0.3f);
        }
        else if(_currentTool != ETOOLNAME.Eraser && _currentTool != ETOOLNAME.Rainbow)
        {
            _colorScrollRect.gameObject.SetActive(true);
            _colorScrollRect.GetComponent<CanvasGroup>().DOFade(1, 0.3f);
            isHide = false;
        }
    }

    /// <summary>
    /// Uses the same timing as GuideCamera, 3.5 s cycles for both scale and shake, centered on
    /// showMoreBtnX; OnStop kills both sequences.
    /// </summary>
    private void GuideMorePic()
    {
        moreBtnScale = DOTween.Sequence();
        moreBtnScale.SetEase(Ease.Linear);
        moreBtnScale.Append(ShowMore.transform.DOScale(1.15f, 1f));
        moreBtnScale.Append(ShowMore.transform.DOScale(1f, 0.5f));
        moreBtnScale.AppendInterval(2f);
        moreBtnScale.SetLoops(-1);
        moreBtnScale.Play();

        moreBtnMove = DOTween.Sequence();
        moreBtnMove.Append(ShowMore.transform.DOMoveX(showMoreBtnX - 5f, 0.2f));
        moreBtnMove.Append(ShowMore.transform.DOMoveX(showMoreBtnX + 5f, 0.3f));
        moreBtnMove.Append(ShowMore.transform.DOMoveX(showMoreBtnX - 5f, 0.2f));
        moreBtnMove.Append(ShowMore.transform.DOMoveX(showMoreBtnX, 0.3f));
        moreBtnMove.AppendInterval(2.5f);
        moreBtnMove.SetLoops(-1);
        moreBtnMove.Play();
    }
}
