/*
 * Shows a start-up advert with a countdown. InitAdPic picks a picture URL by screen width and
 * requests it, and GetAdPicture displays the result only if it is wide enough. ShowStartAd runs
 * the ad only when online, an ad record exists and a texture is set; otherwise it finishes at
 * once. WaitTimePass counts down AdWaitTime seconds, updating the skip label and slider, and then
 * ends the ad. Every exit path (skip, timeout, ad click, web view closed) goes through
 * OnCloseBtnClicked, which invokes OnAdFinish.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;
using Object = UnityEngine.Object;

public class UIStartAd : UIBase
{
    [SerializeField] private GameObject AdRoot;
    [SerializeField] private RawImage AdImage;
    [SerializeField] private Button AdBtn;
    [SerializeField] private Slider AdWaitSlider;
    [SerializeField] private Button CloseAdBtn;

    private Texture2D _adTexture;

    private const float AdWaitTime = 5.0f;
    private float _passTime = 0.0f;
    public Callback OnAdFinish;

    public override void OnCreate()
    {
        base.OnCreate();
        AdBtn.onClick.AddListener(OnAdClick);
        CloseAdBtn.onClick.AddListener(OnCloseBtnClicked);
        AdImage.gameObject.SetActive(false);
        InitAdPic();

        BroadcastManager.AddListener<StartAdInfo>((ushort)EBROADCASTEVENT_GAME.RequestAdData, OnRequestAdData);
        BroadcastManager.AddListener((ushort)BroadcastCmd.WebViewClosed,OnCloseBtnClicked);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        BroadcastManager.RemoveListener<StartAdInfo>((ushort)EBROADCASTEVENT_GAME.RequestAdData, OnRequestAdData);
        BroadcastManager.RemoveListener((ushort)BroadcastCmd.WebViewClosed, OnCloseBtnClicked);
    }

    private void OnCloseBtnClicked()
    {
        // A skip or a closed web view ends the countdown, so it cannot call OnAdFinish again.
        StopCoroutine("WaitTimePass");
        if (OnAdFinish != null)
        {
            OnAdFinish();
        }
    }

    public override void OnBackPressed()
    {
    }

    /// <summary>
    /// 展示启动广告
    /// </summary>
    public void ShowStartAd()
    {
        if (DeviceManager.Instance.NetworkStage!=ENETWORKTYPE.None && ProxyNetData.Instance.StartAd != null && AdImage.texture != null)
            StartAd();
        else
            OnCloseBtnClicked();
    }

    private void StartAd()
    {
        // Resetting the elapsed time makes a repeated StartAd restart the full countdown.
        _passTime = 0.0f;
        AdRoot.SetActive(true);
        // Started by name so OnAdClick and OnCloseBtnClicked can stop it with StopCoroutine(string).
        StartCoroutine("WaitTimePass");
    }

    private void OnRequestAdData(StartAdInfo ad)
    {
        InitAdPic();
    }

    private void OnAdClick()
    {
        Debug.Log("OnAdClick");
        // With an empty URL the click does nothing and the countdown continues. When offline, a
        // valid click still ends the ad but opens no web view.
        if (!string.IsNullOrEmpty(ProxyNetData.Instance.StartAd.URL))
        {
            this.StopCoroutine("WaitTimePass");           
            if (DeviceManager.Instance.NetworkStage != ENETWORKTYPE.None)
            {
                DeviceEventHandle.Instance.CallFunction("ShowWebView", ProxyNetData.Instance.StartAd.URL,
                    ProxyNetData.Instance.StartAd.Title);
            }
            OnCloseBtnClicked();
        }
    }

    IEnumerator WaitTimePass()
    {
        while (_passTime < AdWaitTime)
        {
            // The label shows remaining whole seconds rounded up, e.g. after 1.2 s it shows 4,
            // since 5 - 1.2 = 3.8.
            CloseAdBtn.GetComponentInChildren<Text>().text = "跳过:" + Mathf.Ceil(AdWaitTime - _passTime) + "秒";
            _passTime += Time.deltaTime;
            // Slider fill runs from 0 to 1 as the elapsed share of AdWaitTime.
            AdWaitSlider.value = _passTime / AdWaitTime;
            yield return new WaitForFixedUpdate();            
        }
        OnCloseBtnClicked();
    }

    private void InitAdPic()
    {
        if (ProxyNetData.Instance.StartAd != null)
        {
            string path = "";
            // Widths up to 800 use the small picture, 801–1280 the middle one and wider screens
            // the big one; a 1080-wide screen gets the middle picture.
            if (Screen.width <= 800)
            {
                path = ProxyNetData.Instance.StartAd.SmallPicURL;
            }
            else if (Screen.width <= 1280)
            {
                path = ProxyNetData.Instance.StartAd.MiddlePicURL;
            }
            else
            {
                path = ProxyNetData.Instance.StartAd.BigPicURL;
            }
  
            ProxyNetData.Instance.StartAd.GetPic(path, GetAdPicture);
        }
    }

    private void GetAdPicture(Texture2D pic)
    {
        // Pictures narrower than 300 pixels are ignored, so the texture stays unset and
        // ShowStartAd skips the ad.
        if (AdImage!=null && pic != null && pic.width>=300)
        {
            AdImage.texture = pic;
            AdImage.gameObject.SetActive(true);
        }
    }
}
