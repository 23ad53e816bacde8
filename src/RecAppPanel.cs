/*
 * Shows a scrollable list of recommended apps and opens a tapped entry's URL in a native web view
 * through DeviceEventHandle. If there is no network, it first shows a tip window that can retry.
 * Open adds the button and network-change listeners and opens the list, and Close closes the list
 * and removes the same listeners. The close, jump and app-pause paths hide the loading, toolbar
 * and mask objects, while OnCloseClick and app resume set landscape orientation. Network-change
 * toasts appear only while _isOpenWebView, set through WebViewOpened, is true.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// 版本：3.0 应用推荐面板
/// </summary>
public class RecAppPanel : SettingChildPanelBase
{
    public RecAppScroll RecAppView;
    public Slider SliderCon;
    public Scrollbar ScrollBar;
    public Button CloseBtn;
    public GameObject Loading;
    public Button JumpBtn;
    public Transform WebViewCanvas;
    public RectTransform ScrollContent;
    public GameObject ToolBar;
    public GameObject Mask;
    public RectTransform toolBarRect;

    /// <summary>
    /// Once OnCloseClick or OnJumpClick has set this, later close clicks do nothing.
    /// </summary>
    private bool isChange;
    private bool _handleAble;
    private int Inset;
    private bool _isOpenWebView;

    public RecAppPanel()
    {
    }

    /// <summary>
    /// Open subscribes to the buttons and the network broadcast and Close unsubscribes, so the two
    /// must stay paired.
    /// </summary>
    public override void Open(Callback callback = null)
    {
        AddListener();
        Refresh();
        _handleAble = true;
        base.Open();
    }

    public override void Close()
    {
        base.Close();
        RecAppView.Close();
        RemoveListener();
    }

    private void OnCloseClick()
    {
        if (_handleAble && !isChange)
        {
            isChange = true;
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            Loading.SetActive(false);
            ToolBar.SetActive(false);
            Mask.SetActive(false);
        }
    }

    private void OnJumpClick()
    {
        StopAllCoroutines();
        Loading.SetActive(false);
        ToolBar.SetActive(false);
        Mask.SetActive(false);

        isChange = true;
    }

    private void OnURLClick(string url, string title)
    {
        if (!CmdNetStageWarring.CheckNetStage())
        {
            // The retry delegate calls OnURLClick again with the same url and title, so the
            // network check repeats after the tip window.
            CmdNetStageWarring.ShowNoneNetWorkTipWindow(delegate ()
            {
                OnURLClick(url, title);
            });
            return;
        }
        UnityFramework.DeviceEventHandle.Instance.CallFunction("ShowWebView", url, title);
    }

    private void CancleNet()
    {
        UnityFramework.UIManager.Instance.CloseUI(UnityFramework.EUITYPE.Setting);
    }

    private void Refresh()
    {
        RecAppView.Open(OnURLClick);
        Loading.SetActive(false);
        ToolBar.SetActive(false);
    }

    private void OnApplicationPause(bool isPause)
    {
        if (_handleAble)
        {
            // On resume the orientation is set back to landscape; on pause the close path runs,
            // which does nothing if isChange is already set.
            if (!isPause)
            {
                Debug.Log("进入应用");
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            }
            else
            {
                OnCloseClick();
            }
        }
    }

    private void OnApplicationFocus(bool isFouse)
    {
        if (isFouse)
        {
            Mask.SetActive(false);
        }
        else
        {
            Debug.Log("isFouse 退出应用");
        }
    }

    float PlatformFloat()
    {
        Vector2 rawSize = new Vector2(1280, 720);
        Vector2 currSize = new Vector2(Screen.width, Screen.height);
        // The screen height cancels out, leaving toolbar height / 1440. For example, a 90-unit
        // toolbar on a 1080-high screen gives 1080/720 / (1080/90*2) = 1.5 / 24 = 0.0625.
        return currSize.y / rawSize.y / ((currSize.y / toolBarRect.rect.height * 2));
    }

    private IEnumerator LateGo()
    {
        yield return new WaitForSeconds(60);

        // If Loading is still active after 60 seconds, it is treated as a timeout and handled like
        // a jump.
        if (Loading.activeInHierarchy)
        {
            OnJumpClick();
            CmdNetStageWarring.ShowToast("超时");
        }
    }

    public void ScrollValueChanged()
    {
        // The slider and the scrollbar mirror each other through these two methods.
        SliderCon.value = ScrollBar.value;
    }
    public void SliderValueChanged()
    {
        ScrollBar.value = SliderCon.value;
    }

    private void AddListener()
    {
        CloseBtn.onClick.AddListener(OnCloseClick);
        JumpBtn.onClick.AddListener(OnJumpClick);
        UnityFramework.BroadcastManager.AddListener<UnityFramework.ENETWORKTYPE, UnityFramework.ENETWORKTYPE>((ushort)UnityFramework.BroadcastCmd.NetWorkTypeChanged, NetworkStageChanged);
    }

    private void RemoveListener()
    {
        CloseBtn.onClick.RemoveListener(OnCloseClick);
        JumpBtn.onClick.RemoveListener(OnJumpClick);
        UnityFramework.BroadcastManager.RemoveListener<UnityFramework.ENETWORKTYPE, UnityFramework.ENETWORKTYPE>((ushort)UnityFramework.BroadcastCmd.NetWorkTypeChanged, NetworkStageChanged);
    }

    private void NetworkStageChanged(UnityFramework.ENETWORKTYPE lastStage, UnityFramework.ENETWORKTYPE currentType)
    {
        // Toasts only while the web view is reported as open.
        if (_isOpenWebView)
        {
            CmdNetStageWarring.NetworkStageChangedToast(lastStage, currentType);
        }
    }

    private void WebViewOpened(bool isOpen)
    {
        _isOpenWebView = isOpen;
    }
}
