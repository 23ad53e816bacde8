/*
 * Shows a native web view page while this UI is visible and closes the UI again when the device
 * reports that the web view was closed. OnVisible opens the page, subscribes to broadcasts and
 * calls PushMusic; OnStop unsubscribes and calls PlayMusic, so the two must stay paired.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class UIAnimaCity : UIBase
{
    public static string URL = "http://m.4399er.com";

    #region 重写函数

    public override void OnVisible()
    {
        base.OnVisible();
        ShowWebView();
        AddListener();
        // 声音管理
        AudioManager.Instance.PushMusic();
    }

    public override void OnStop()
    {
        base.OnStop();
        RemoveListener();
        // 声音管理
        AudioManager.Instance.PlayMusic();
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
    /// The back key goes through the same close path as the home button, so it is ignored while
    /// _handelAble is false.
    /// </summary>
    public override void OnBackPressed()
    {
        OnHomeBtnClick();
    }

    #endregion

    #region 点击事件

    // 点击返回按钮
    private void OnHomeBtnClick()
    {
        if (_handelAble)
        {
            UIManager.Instance.CloseUI(this);
        }
    }


    #endregion

    #region 私有方法

    private void AddListener()
    {
        // Network-type changes only raise a toast; the web view stays open.
        BroadcastManager.AddListener<ENETWORKTYPE, ENETWORKTYPE>((ushort)BroadcastCmd.NetWorkTypeChanged, NetworkStageChanged);
        BroadcastManager.AddListener((ushort)BroadcastCmd.WebViewClosed, DeviceWebViewClosed);
    }

    private void RemoveListener()
    {
        // Must mirror AddListener exactly, including the generic arguments, or the handlers stay
        // subscribed after the UI stops.
        BroadcastManager.RemoveListener<ENETWORKTYPE, ENETWORKTYPE>((ushort)BroadcastCmd.NetWorkTypeChanged, NetworkStageChanged);
        BroadcastManager.RemoveListener((ushort)BroadcastCmd.WebViewClosed, DeviceWebViewClosed);
    }

    private void NetworkStageChanged(ENETWORKTYPE lastStage, ENETWORKTYPE currentType)
    {
        CmdNetStageWarring.NetworkStageChangedToast(lastStage, currentType);
    }

    private void DeviceWebViewClosed()
    {
        UIManager.Instance.CloseUI(this);
    }

    private void ShowWebView()
    {
        // URL is a public static field, so any code can change the page before the next OnVisible.
        DeviceEventHandle.Instance.CallFunction("ShowWebView", URL, "动画城");
    }

    #endregion
}
