/*
 * Lets the user share a link to the app through four share targets and view two QR images fetched
 * from the server share data. Open stores the caller's callback, adds the button listeners and an
 * AppFocusOrPause broadcast listener, and loads the text, link, image URL and QR pictures; Close
 * removes the same listeners. Each share click needs a network connection. It then disables
 * further clicks, runs the callback, calls ShareTool and logs an event. Clicks stay disabled until
 * the AppFocusOrPause broadcast or OnApplicationFocus sets _handleAble again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 版本：3.6 推荐给朋友面板
/// </summary>
public class RecFriendPanel : SettingChildPanelBase
{
    public Button WechatBtn;
    public Button MomentBtn;
    public Button QQBtn;
    public Button QZoneBtn;
    public Button DownLoadQRBtn;
    public Button WeChatQRBtn;

    private bool _handleAble;
    /// <summary>
    /// Runs before every share, but not for the two QR clicks.
    /// </summary>
    private Callback _onClickCallback;

    /// <summary>
    /// Init fills this from ShareData.Title, and it is sent as the share text; _title is passed
    /// only to the QQ and QZone shares.
    /// </summary>
    private string _text = string.Empty;
    private string _title = "猫小帅学颜色";
    private string _imageUrl = string.Empty;
    private string _url = string.Empty;


    public RecFriendPanel()
    {
    }

    public override void Open(Callback callback = null)
    {
        _onClickCallback = callback;
        EventListener();
        Init();
        base.Open();

        _handleAble = true;
    }

    public override void Close()
    {
        _handleAble = false;
        // Undoes EventListener; the next Open adds them again.
        WechatBtn.onClick.RemoveListener(OnWeChatClick);
        MomentBtn.onClick.RemoveListener(OnMomentClick);
        QQBtn.onClick.RemoveListener(OnQQClick);
        QZoneBtn.onClick.RemoveListener(OnQZoneClick);
        DownLoadQRBtn.onClick.RemoveListener(OnDownLoadQRClick);
        WeChatQRBtn.onClick.RemoveListener(OnWeChatQRClick);
        UnityFramework.BroadcastManager.RemoveListener<bool>((ushort)UnityFramework.BroadcastCmd.AppFocusOrPause, SetShareBackAble);
        base.Close();
    }


    private void EventListener()
    {
        WechatBtn.onClick.AddListener(OnWeChatClick);
        MomentBtn.onClick.AddListener(OnMomentClick);
        QQBtn.onClick.AddListener(OnQQClick);
        QZoneBtn.onClick.AddListener(OnQZoneClick);
        DownLoadQRBtn.onClick.AddListener(OnDownLoadQRClick);
        WeChatQRBtn.onClick.AddListener(OnWeChatQRClick);

        UnityFramework.BroadcastManager.AddListener<bool>((ushort)UnityFramework.BroadcastCmd.AppFocusOrPause, SetShareBackAble);
    }

    //从服务器上取推荐的文字和图片
    private void Init()
    {
        // Without share data, the fields keep their previous values, which are empty on the first
        // open.
        if (ProxyNetData.Instance.ShareData != null)
        {
            var shareData = ProxyNetData.Instance.ShareData;
            _text = shareData.Title;
            _url = shareData.URL;
            _imageUrl = shareData.ImageURL;

            // Each picture is fetched only when its URL is non-empty, and the result arrives later
            // through GetDownLoadQRPic or GetWechatQRPic.
            if (ProxyNetData.Instance.ShareData.DownLoadQRURL != null && ProxyNetData.Instance.ShareData.DownLoadQRURL.Length > 0)
            {
                ProxyNetData.Instance.ShareData.GetPic(ProxyNetData.Instance.ShareData.DownLoadQRURL, GetDownLoadQRPic);
            }
            if (ProxyNetData.Instance.ShareData.WechatQRURL != null && ProxyNetData.Instance.ShareData.WechatQRURL.Length > 0)
            {
                ProxyNetData.Instance.ShareData.GetPic(ProxyNetData.Instance.ShareData.WechatQRURL, GetWechatQRPic);
            }
        }
    }

    private void OnWeChatClick()
    {
        if (_handleAble)
        {
            // Without a network the tip window retries this same handler, and _handleAble is still
            // true at that point, so the retry runs normally.
            if (!CmdNetStageWarring.CheckNetStage())
            {
                CmdNetStageWarring.ShowNoneNetWorkTipWindow(OnWeChatClick);
                return;
            }
            // Cleared before sharing so that repeated taps do nothing until SetShareBackAble or
            // focus sets it again.
            _handleAble = false;
            if (_onClickCallback != null)
            {
                _onClickCallback();
            }
            ShareTool.Instance.ShareWebToWeChat(_text, _imageUrl, _url);
            UmengHandle.Instance.Event(UmengEvent.home_setting_6_WeChat);
        }
    }

    private void OnMomentClick()
    {
        if (_handleAble)
        {
            if (!CmdNetStageWarring.CheckNetStage())
            {
                CmdNetStageWarring.ShowNoneNetWorkTipWindow(OnMomentClick);
                return;
            }
            _handleAble = false;
            if (_onClickCallback != null)
            {
                _onClickCallback();
            }
            ShareTool.Instance.ShareWebToWeChatMoments(_text, _imageUrl, _url);
            UmengHandle.Instance.Event(UmengEvent.home_setting_6_Moments);
        }
    }

    private void OnQQClick()
    {
        if (_handleAble)
        {
            if (!CmdNetStageWarring.CheckNetStage())
            {
                CmdNetStageWarring.ShowNoneNetWorkTipWindow(OnQQClick);
                return;
            }
            _handleAble = false;
            if (_onClickCallback != null)
            {
                _onClickCallback();
            }
            ShareTool.Instance.ShareWebToQQ(_text, _title, _imageUrl, _url);
            UmengHandle.Instance.Event(UmengEvent.home_setting_6_QQ);
        }
    }

    private void OnQZoneClick()
    {
        if (_handleAble)
        {
            if (!CmdNetStageWarring.CheckNetStage())
            {
                CmdNetStageWarring.ShowNoneNetWorkTipWindow(OnQZoneClick);
                return;
            }
            _handleAble = false;
            if (_onClickCallback != null)
            {
                _onClickCallback();
            }
            ShareTool.Instance.ShareWebToQZone(_text, _title, _imageUrl, _url);
            UmengHandle.Instance.Event(UmengEvent.home_setting_6_Qzone);
        }
    }

    private void OnDownLoadQRClick()
    {
        if (_handleAble)
        {
            // Sends whatever sprite the button shows, which is the downloaded QR only after
            // GetDownLoadQRPic has run.
            UnityFramework.BroadcastManager.Broadcast<Sprite>((ushort)EBROADCASTEVENT_UI.OpenBigImgPanelKey, DownLoadQRBtn.GetComponent<Image>().sprite);
        }
    }

    private void OnWeChatQRClick()
    {
        if (_handleAble)
        {
            UnityFramework.BroadcastManager.Broadcast<Sprite>((ushort)EBROADCASTEVENT_UI.OpenBigImgPanelKey, WeChatQRBtn.GetComponent<Image>().sprite);
        }
    }

    private void SetShareBackAble(bool boo)
    {
        // The broadcast's value is ignored, so any AppFocusOrPause event re-enables clicks.
        _handleAble = true;
    }

    private void OnApplicationFocus()
    {
        if (!_handleAble)
            _handleAble = true;
    }

    /// <summary>
    /// 图片，下载二维码后，设置那张图片显示
    /// </summary>
    private void GetDownLoadQRPic(Texture2D texture)
    {
        // A null texture leaves the button's current sprite in place; otherwise the whole texture
        // becomes a sprite with its pivot at the bottom-left corner.
        if (texture != null)
        {
            Rect rect = new Rect(0, 0, texture.width, texture.height);
            Sprite pic = Sprite.Create(texture, rect, new Vector2(0, 0));
            DownLoadQRBtn.GetComponent<Image>().sprite = pic;
        }
    }

    /// <summary>
    /// 图片，下载二维码后，设置那张图片显示
    /// </summary>
    private void GetWechatQRPic(Texture2D texture)
    {
        if (texture != null)
        {
            Rect rect = new Rect(0, 0, texture.width, texture.height);
            Sprite pic = Sprite.Create(texture, rect, new Vector2(0, 0));
            WeChatQRBtn.GetComponent<Image>().sprite = pic;
        }
    }
}
