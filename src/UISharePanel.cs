/*
 * Shows the player's work as an image and shares it to WeChat, Moments, QQ or QZone through
 * ShareTool. Init must run first, because it stores the file path that every share call sends and
 * the sprite shown in MyWorkImg. Button and broadcast handlers are attached in OnVisible and
 * detached in OnStop. Each share locks input by clearing _handelAble. The lock is lifted when a
 * ShareBackKey broadcast arrives or when OnApplicationFocus runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class UISharePanel : UIBase
{
    public Button CloseBtn;
    public Button WeChatBtn;
    public Button MomentBtn;
    public Button QQBtn;
    public Button QZoneBtn;

    public Image MyWorkImg;

    /// <summary>
    /// Only set by Init; share handlers pass whatever it holds, null included.
    /// </summary>
    private string _myworkpath;
    private Sprite _mywork;
    private string _smallTip = "邀请朋友们一起来学颜色吧！";

    #region 重写方法

    public override void OnCreate()
    {
        base.OnCreate();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void OnVisible()
    {
        base.OnVisible();
        AddListener();
    }

    public override void OnStop()
    {
        base.OnStop();
        RemoveListener();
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
        OnCloseBtnClick();
    }

    #endregion

    #region 私有方法

    private void AddListener()
    {
        CloseBtn.onClick.AddListener(OnCloseBtnClick);
        WeChatBtn.onClick.AddListener(OnWeChatBtnClick);
        MomentBtn.onClick.AddListener(OnMomentBtnClick);
        QQBtn.onClick.AddListener(OnQQBtnClick);
        QZoneBtn.onClick.AddListener(OnQZoneBtnClick);

        // Subscribes to the broadcast that re-enables input after a share attempt.
        BroadcastManager.AddListener<bool>((ushort)EBROADCASTEVENT_UI.ShareBackKey, SetShareBackAble);
    }

    private void RemoveListener()
    {
        CloseBtn.onClick.RemoveListener(OnCloseBtnClick);
        WeChatBtn.onClick.RemoveListener(OnWeChatBtnClick);
        MomentBtn.onClick.RemoveListener(OnMomentBtnClick);
        QQBtn.onClick.RemoveListener(OnQQBtnClick);
        QZoneBtn.onClick.RemoveListener(OnQZoneBtnClick);

        // Uses the same generic type as the AddListener call, so both refer to the same
        // subscription.
        BroadcastManager.RemoveListener<bool>((ushort)EBROADCASTEVENT_UI.ShareBackKey, SetShareBackAble);
    }
    // 点击关闭按钮
    private void OnCloseBtnClick()
    {
        if (_handelAble)
        {
            UIManager.Instance.CloseUI(this);
        }
    }

    private void OnWeChatBtnClick()
    {
        if (_handelAble)
        {
            // Without a network connection, the no-network window is shown and gets this same
            // handler, and no share or analytics event happens.
            if (!CmdNetStageWarring.CheckNetStage())
            {
                CmdNetStageWarring.ShowNoneNetWorkTipWindow(OnWeChatBtnClick);
                return;
            }
            // Clearing the flag before sharing blocks every other button and the back key until
            // SetShareBackAble or OnApplicationFocus sets it again.
            _handelAble = false;
            ShareTool.Instance.ShareImageToWeChat(_smallTip, _myworkpath);
            UmengHandle.Instance.Event(UmengEvent.Mywork_WeChat);
        }
    }

    private void OnMomentBtnClick()
    {
        if (_handelAble)
        {
            if (!CmdNetStageWarring.CheckNetStage())
            {
                CmdNetStageWarring.ShowNoneNetWorkTipWindow(OnMomentBtnClick);
                return;
            }
            _handelAble = false;
            ShareTool.Instance.ShareImageToWeChatMoments(_smallTip, _myworkpath);
            UmengHandle.Instance.Event(UmengEvent.Mywork_Moments);
        }
    }

    private void OnQQBtnClick()
    {
        if (_handelAble)
        {
            if (!CmdNetStageWarring.CheckNetStage())
            {
                CmdNetStageWarring.ShowNoneNetWorkTipWindow(OnQQBtnClick);
                return;
            }
            _handelAble = false;
            // Unlike the WeChat calls, the QQ and QZone calls take an extra title argument.
            ShareTool.Instance.ShareImageToQQ(_smallTip, _myworkpath, "猫小帅学颜色");
            UmengHandle.Instance.Event(UmengEvent.Mywork_QQ);
        }
    }

    private void OnQZoneBtnClick()
    {
        if (_handelAble)
        {
            if (!CmdNetStageWarring.CheckNetStage())
            {
                CmdNetStageWarring.ShowNoneNetWorkTipWindow(OnQZoneBtnClick);
                return;
            }
            _handelAble = false;
            ShareTool.Instance.ShareImageToQZone(_smallTip, _myworkpath, "猫小帅学颜色");
            UmengHandle.Instance.Event(UmengEvent.Mywork_Qzone);
        }
    }

    #endregion

    #region 外部方法

    /// <summary>
    /// Stores the path and sprite, then shows the sprite at once; calling it again replaces both
    /// values.
    /// </summary>
    public void Init(string path, Sprite mywork)
    {
        _myworkpath = path;
        _mywork = mywork;
        Refresh();
    }

    #endregion

    #region UI刷新

    private void Refresh()
    {
        MyWorkImg.sprite = _mywork;
    }

    /// <summary>
    /// The bool argument is ignored; any ShareBackKey broadcast re-enables input.
    /// </summary>
    private void SetShareBackAble(bool boo)
    {
        _handelAble = true;
    }

    /// <summary>
    /// Only sets the flag when it is false, so running it while input is already enabled changes
    /// nothing.
    /// </summary>
    private void OnApplicationFocus()
    {
        if (!_handelAble)
        {
            _handelAble = true;
        }
    }

    #endregion
}
