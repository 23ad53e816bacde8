/*
 * Runs the unlock popup. Each share button checks the network and the share links, then sends the
 * share text, image and link through ShareTool. The popup switches to the success panel when a
 * ShareBackKey broadcast reports success, or when the app regains focus after a WeChat or Moments
 * share. Closing after a success, or pressing continue at any time, saves the stored version,
 * broadcasts PictureUnlock and shows a toast. Broadcast listeners exist only between OnVisible and
 * OnStop.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityFramework;
using System.Collections.Generic;


public class UIUnLock : UIBase
{

    [SerializeField]
    private GameObject SharePannel;

    [SerializeField]
    private GameObject SuccessPannel;

    [SerializeField]
    private SongRecommendUI[] Apps;

    [SerializeField]
    private Button CloseBtn;

    [SerializeField]
    private Button GoonBtn;

    [SerializeField]
    private Button WechatBtn;

    [SerializeField]
    private Button MomentBtn;

    [SerializeField]
    private Button QQBtn;

    [SerializeField]
    private Button QZoneBtn;

    private string _title = "猫小帅学颜色";
    private string _text;
    private string _imageUrl;
    private string _url;

    /// <summary>
    /// Gates the share buttons: set in OnVisible, cleared in OnStop, and set again when any share
    /// result arrives.
    /// </summary>
    private bool _handleAble;
    private bool _shareSuccess;
    /// <summary>
    /// Set only by the WeChat and Moments shares, so that returning focus to the app can count as a
    /// finished share.
    /// </summary>
    private bool isDoingWXShare;
    private int version;

    public int Version
    {
        set
        {
            version = value;
        }
    }

    public override void OnCreate()
    {
        base.OnCreate();
        // When share data is not loaded yet, InitShareContent requests it and calls InitAppItems
        // itself, so the app items can be set up twice here.
        InitShareContent();
        InitAppItems();
        WechatBtn.onClick.AddListener(OnWeChatClick);
        MomentBtn.onClick.AddListener(OnMomentClick);
        QQBtn.onClick.AddListener(OnQQClick);
        QZoneBtn.onClick.AddListener(OnQZoneClick);
        CloseBtn.onClick.AddListener(OnCloseClick);
        GoonBtn.onClick.AddListener(OnGoonClick);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void OnVisible()
    {
        base.OnVisible();
        _handleAble = true;
        // Added here and removed in OnStop, so share results and network changes are handled only
        // while the popup is shown.
        BroadcastManager.AddListener<bool>((ushort)EBROADCASTEVENT_UI.ShareBackKey, SetShareBackAble);
        BroadcastManager.AddListener<ENETWORKTYPE, ENETWORKTYPE>((ushort)BroadcastCmd.NetWorkTypeChanged, NetworkStageChanged);
    }

    public override void OnStop()
    {
        base.OnStop();
        _handleAble = false;
        BroadcastManager.RemoveListener<bool>((ushort)EBROADCASTEVENT_UI.ShareBackKey, SetShareBackAble);
        BroadcastManager.RemoveListener<ENETWORKTYPE, ENETWORKTYPE>((ushort)BroadcastCmd.NetWorkTypeChanged, NetworkStageChanged);
        BroadcastManager.Broadcast<bool>((ushort)BroadcastCmd.PlayMosquitoMusic, true);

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

    }

    private void OnWeChatClick()
    {
        if (_handleAble)
        {
            // With no network or missing share links, this shows the no-network tip and passes
            // this handler as its retry. HasShareInfo also re-reads or re-requests the share
            // content as a side effect.
            if (CmdNetStageWarring.CheckNetStage() == false || HasShareInfo() == false)
            {
                CmdNetStageWarring.ShowNoneNetWorkTipWindow(OnWeChatClick);
                return;
            }
            isDoingWXShare = true;
            ShareTool.Instance.ShareWebToWeChat(_text, _imageUrl, _url);
            UmengHandle.Instance.Event(UmengEvent.home_setting_6_WeChat);
        }
    }

    private void OnMomentClick()
    {
        if (_handleAble)
        {
            if (CmdNetStageWarring.CheckNetStage() == false || HasShareInfo() == false)
            {
                CmdNetStageWarring.ShowNoneNetWorkTipWindow(OnMomentClick);
                return;
            }
            isDoingWXShare = true;
            ShareTool.Instance.ShareWebToWeChatMoments(_text, _imageUrl, _url);
            UmengHandle.Instance.Event(UmengEvent.home_setting_6_Moments);
        }
    }

    private void OnQQClick()
    {
        if (_handleAble )
        {
            if ( CmdNetStageWarring.CheckNetStage() == false || HasShareInfo() == false )
            {
                CmdNetStageWarring.ShowNoneNetWorkTipWindow( OnQQClick );
                return;
            }
            // QQ and QZone also pass the title and leave isDoingWXShare unset, so only a
            // ShareBackKey broadcast can mark these shares as successful.
            ShareTool.Instance.ShareWebToQQ( _text, _title, _imageUrl, _url );
            UmengHandle.Instance.Event( UmengEvent.home_setting_6_QQ );
        }
    }

    private void OnQZoneClick()
    {
        if (_handleAble)
        {
            if ( CmdNetStageWarring.CheckNetStage() == false || HasShareInfo() == false)
            {
                CmdNetStageWarring.ShowNoneNetWorkTipWindow( OnQZoneClick );
                return;
            }
            ShareTool.Instance.ShareWebToQZone( _text,_title,_imageUrl,_url );
            UmengHandle.Instance.Event( UmengEvent.home_setting_6_Qzone );
        }
    }

    private void OnCloseClick()
    {
        UIManager.Instance.CloseUI(EUITYPE.UnLock);
        // Without a successful share, closing only hides the popup and unlocks nothing.
        if(_shareSuccess)
        {
            ProxyPlayer.Instance.SavePicVersion(version);
            BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_UI.PictureUnlock);
            DeviceEventHandle.Instance.CallFunction("MakeToast", "全新图案已开启！感谢支持！");
        }
    }
    /// <summary>
    /// Unlike closing, continue unlocks every time.
    /// </summary>
    private void OnGoonClick()
    {
        UIManager.Instance.CloseUI(EUITYPE.UnLock);
        ProxyPlayer.Instance.SavePicVersion(version);
        BroadcastManager.Broadcast( (ushort)EBROADCASTEVENT_UI.PictureUnlock );
        DeviceEventHandle.Instance.CallFunction( "MakeToast","全新图案已开启！感谢支持！" );
    }

    #region 分享相关
    /// <summary>
    /// 设置分享返回的权限
    /// </summary>
    private void SetShareBackAble(bool boo)
    {
        // Clearing the flag stops a later focus event from reporting the same share again.
        if (isDoingWXShare)
        {
            isDoingWXShare = false;
        }
        Debug.Log("SetShareBackAble boo = " + boo);
        _handleAble = true;
        // A false result re-enables input but leaves the share panel up for another try.
        if (boo)
        {
            SharePannel.SetActive(false);
            SuccessPannel.SetActive(true);
            _shareSuccess = true;
        }
    }

    private void NetworkStageChanged(ENETWORKTYPE lastStage, ENETWORKTYPE currentType)
    {
        // Share content is reloaded only when the type changes from None to any other type.
        if (lastStage == ENETWORKTYPE.None && currentType != ENETWORKTYPE.None) //没有网络到有网络
        {
            InitShareContent();
        }
    }

    /// <summary>
    /// Copies Title into the share text. With no share data loaded, the fields keep their old
    /// values and a load is requested; the fields are filled on a later reconnect or share click.
    /// </summary>
    private void InitShareContent()
    {
        if (ProxyNetData.Instance.ShareData != null)
        {
            ShareInfo data = ProxyNetData.Instance.ShareData;
            _text = data.Title;
            _url = data.URL;
            _imageUrl = data.ImageURL;
        }
        else
        {
            ProxyNetData.Instance.InitShare();
            InitAppItems();
        }
    }

    private bool HasShareInfo()
    {
        // Only the image link and the page link are required; an empty share text still passes.
        if (string.IsNullOrEmpty(_imageUrl) || string.IsNullOrEmpty(_url))
        {
            InitShareContent();
            return false;
        }
        return true;
    }

    #endregion

    #region 设置推荐app

    private void InitAppItems()
    {
        List<ParentCenter> list = ProxyNetData.Instance.ParentCenterValue;
        // A null list leaves every app item as it is.
        if (list == null)
        {
            return;
        }
        for (int i = 0; i < list.Count; i++)
        {
            // Only the first four entries are shown. With two entries, Apps[0] and Apps[1] are
            // filled and activated and the rest keep their current state.
            if (i < 4)
            {
                Apps[i].Init(list[i],OnShareClick);
                Apps[i].gameObject.SetActive( true );
            }
            else
            {
                return;
            }
        }
    }

    private void OnShareClick(string url,string title)
    {
        // Links that are null or lack "http" are ignored. The offline tip here has no retry
        // callback.
        if (url != null && url.Contains("http"))
        {
            if (CmdNetStageWarring.CheckNetStage() == false)
            {
                CmdNetStageWarring.ShowNoneNetWorkTipWindow();
                return;
            }
            DeviceEventHandle.Instance.CallFunction("ShowWebView", url, title);
        }
    }

    #endregion

    void OnApplicationFocus(bool isFouse)
    {
        Debug.Log("UIUnLock OnApplicationFocus isDoingWXShare = " + isDoingWXShare);
        // Any return of focus after a WeChat or Moments share counts as a successful share,
        // whatever the share app reported.
        if (isDoingWXShare && isFouse)
        {
            _handelAble = true;
            isDoingWXShare = false;
            SetShareBackAble(true);
        }
    }

}
