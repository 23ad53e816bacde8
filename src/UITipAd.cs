/*
 * Shows a pop-up advert when the screen becomes visible, limited by a per-day count. ShowAdTip
 * looks for the PopAdInfo image in a local cache under its file name. If found, it counts one
 * showing for today, displays the image in the frame or custom window according to imagetype, and
 * schedules an automatic close after PopAdInfo.time seconds. If not found, it requests the file
 * into the same cache folder and closes at once. Callers can use CheckShowTimes to compare today's
 * count with PopAdInfo.number.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;
using Object = UnityEngine.Object;

public class UITipAd : UIBase
{
    [SerializeField] private GameObject AdRoot;
    [SerializeField] private Image CustomWindow;
    [SerializeField] private RawImage CustomImage;
    [SerializeField] private RawImage FrameImage;
    [SerializeField] private Button TipClickBtn;
    [SerializeField] private Button CloseAdBtn;

    private const string _tipAdShowTimesKey = "tipAdShowTimesKey";

    public override void OnCreate()
    {
        base.OnCreate();
        RegisterButton();
    }

    public override void OnVisible()
    {
        base.OnVisible();
        this.ShowAdTip();
    }

    public override void OnBackPressed()
    {
        this.CloseBtnClick();
    }

    private void RegisterButton()
    {
        TipClickBtn.onClick.AddListener(OnAdTipClick);
        CloseAdBtn.onClick.AddListener(CloseBtnClick);
    }

    private void ShowAdTip()
    {
        var tex = GetTipAdPic(ProxyNetData.Instance.PopAdInfo.ImageURL);
        if (tex != null)
        {
            TodayShowedTimes(1);
            AdRoot.SetActive(true);

            // An imagetype of "1" uses the full frame image; any other value uses the custom
            // window.
            if (ProxyNetData.Instance.PopAdInfo.imagetype.Equals("1"))
            {
                CustomWindow.gameObject.SetActive(false);
                FrameImage.gameObject.SetActive(true);
                FrameImage.texture = tex;
            }
            else
            {
                FrameImage.gameObject.SetActive(false);
                CustomWindow.gameObject.SetActive(true);
                CustomImage.texture = tex;
            }

            StartCoroutine(CloseAd(ProxyNetData.Instance.PopAdInfo.time));
        }
        else
        {
            UIManager.Instance.CloseUI(this);
        }
    }

    private void OnAdTipClick()
    {
        if(ProxyNetData.Instance.PopAdInfo != null)
            DeviceEventHandle.Instance.CallFunction("ShowWebView", ProxyNetData.Instance.PopAdInfo.URL, ProxyNetData.Instance.PopAdInfo.Title);
    }

    Texture2D GetTipAdPic(string imageUrl)
    {
        // The cache file name is the text after the last '/', e.g. "a/b/pic.png" gives "pic.png".
        string[] paths = imageUrl.Split('/');
        if (paths.Length > 0)
        {
            string fileName = paths[paths.Length - 1];
            var tex1 = FileTool.LoadTextureFile(Define_Path.NetPicSavePath, fileName);
            // Unity's object-to-bool conversion is false for a null or destroyed texture.
            if (tex1)
                return tex1;
            NetworkManager.Instance.HttpLoadFileAction(imageUrl, Define_Path.NetPicSavePath, fileName);
        }
        return null;
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so a paused timescale also delays the automatic close.
    /// </summary>
    private IEnumerator CloseAd(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        UIManager.Instance.CloseUI(this);
    }

    #region 每日点击次数判定

    /// <summary>
    /// The key appends today's short date string, so each day starts a fresh count. The method
    /// returns the count before adding; e.g. stored 2 and addTimes 1 saves 3 and returns 2. With
    /// the default 0 it still writes and saves the unchanged value.
    /// </summary>
    private static int TodayShowedTimes(int addTimes = 0)
    {
        int showedTimes = 0;
        string todayShowedTimesKey = _tipAdShowTimesKey + System.DateTime.Now.ToShortDateString();
        if (PlayerPrefs.HasKey(todayShowedTimesKey))
        {
            showedTimes = PlayerPrefs.GetInt(todayShowedTimesKey);
        }
        PlayerPrefs.SetInt(todayShowedTimesKey, showedTimes + addTimes);
        PlayerPrefs.Save();
        return showedTimes;
    }

    public static bool CheckShowTimes()
    {
        // With number 3, counts 0, 1 and 2 allow a showing and 3 blocks it; no PopAdInfo means no
        // showing.
        return ProxyNetData.Instance.PopAdInfo != null && (TodayShowedTimes() < ProxyNetData.Instance.PopAdInfo.number);
    }

    #endregion

    private void CloseBtnClick()
    {
        if (_handelAble)
        {
            UIManager.Instance.CloseUI(this);
        }
    }

    //对话框点击
    public void MyClick(bool isClick)
    {
        if (isClick && _handelAble)
        {
            UIManager.Instance.CloseUI(this);
        }
    }
}
