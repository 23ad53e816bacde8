/*
 * Builds and runs a popup that lists recommended apps from ProxyNetData's AppRecommend data.
 * UIMoreApp fills its title and cells once in OnCreate, choosing a compact layout for up to four
 * apps and a larger one for more. It counts each showing per day in PlayerPrefs so CheckShowTimes
 * can limit how often it appears. Each cell is a UIMoreAppRecIcon that hands its RecommendInfo
 * back to OnCellClick, which opens the installed app or a web view. UIAppIconObj is a similar cell
 * fed by a ParentCenter that reports a URL and name instead.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;


public class UIAppIconObj : MonoBehaviour
{
    private int _id;
    public RawImage Icon;
    public Text Name;
    public Text Describe;
    public Button ClickRegion;

    public string URL;

    public Image IsNew;

    private Callback<string, string> _clickCallBack;
    public Callback<string, string> ClickCallBack { get { return _clickCallBack; } set { _clickCallBack = value; } }

    /// <summary>
    /// The listener is added on enable and removed on disable, so a cell toggled off and on does
    /// not gain a second click handler.
    /// </summary>
    private void OnEnable()
    {
        if (ClickRegion)
            ClickRegion.onClick.AddListener(OnButtonClick);
    }

    private void OnDisable()
    {
        if (ClickRegion)
            ClickRegion.onClick.RemoveListener(OnButtonClick);
    }

    /// <summary>
    /// With a null parent nothing changes, including the callback. Text fields are copied at once,
    /// while the icon arrives later through GetPic, and a null texture leaves the current one in
    /// place.
    /// </summary>
    public virtual void Init(ParentCenter parent, Callback<string, string> clickCb)
    {
        if (parent != null)
        {
            if (Name != null)
            {
                Name.text = parent.Title;
            }
            if (Describe != null)
            {
                Describe.text = parent.Info;
            }
            if (Icon != null)
            {
                parent.GetPic((Texture2D getTex) =>
                {
                    if (getTex != null)
                    {
                        Icon.texture = getTex;
                    }
                });
            }
            URL = parent.URL;

            _clickCallBack = clickCb;
        }
    }

    protected void OnButtonClick()
    {
        // Passes the stored URL and whatever Name currently displays.
        if (_clickCallBack != null)
            _clickCallBack(URL, Name.text);
    }

    public int Id
    {
        get { return _id; }
    }
}

public class UIMoreApp : UIBase
{
    [SerializeField] private Button CloseBtn;
    [SerializeField] private Button BackGround;
    [SerializeField] private Text Title;
    [SerializeField] private RectTransform FrameRect;

    [SerializeField] private Transform AppTemp1;
    [SerializeField] private Transform AppTemp2;
    [SerializeField] private Transform Content1;
    [SerializeField] private Transform Content2;
    private int AppCout;
    public Vector2 ClosePos = new Vector2(629, 1039);
    private const string _moreAppShowTimesKey = "moreAppShowTimesKey";

    private int AppMaxCout = 8;
    private int TitleLen = 20;

    public override void OnCreate()
    {
        base.OnCreate();
        CloseBtn.onClick.AddListener(Close);
        BackGround.onClick.AddListener(Close);

        Init();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        CloseBtn.onClick.RemoveListener(Close);
        BackGround.onClick.RemoveListener(Close);
    }

    public override void OnVisible()
    {
        base.OnVisible();

        // Adds one to today's count each time the popup is shown.
        TodayShowedTimes(1);
    }

    public override void OnBackPressed()
    {
        Close();
    }

    private void Close()
    {
        if (_handelAble == true)
            UIManager.Instance.CloseUI(this, null);
    }

    /// <summary>
    /// Moves toward ClosePos over 0.4 seconds while shrinking to nothing over 0.5; finishAction
    /// waits for the longer scale tween.
    /// </summary>
    public override void DisappearAnimation(Callback finishAction)
    {
        OnPause();
        transform.DOMove(ClosePos, 0.4f);
        transform.DOScale(0f, 0.5f).OnComplete(delegate
        {
            if (finishAction != null)
            {
                finishAction();
            }
        });
    }

    /// <summary>
    /// Reads the count stored for today's date and writes it back increased by addTimes, returning
    /// the value from before the write. The key ends with the current culture's short date, so a
    /// new day starts from 0. Example: with 2 stored, addTimes 1 stores 3 and returns 2.
    /// </summary>
    private static int TodayShowedTimes(int addTimes = 0)
    {
        int TodayShowTimes = 0;
        string showtimesconvert = _moreAppShowTimesKey + System.DateTime.Now.ToShortDateString();
        if (PlayerPrefs.HasKey(showtimesconvert))
        {
            TodayShowTimes = PlayerPrefs.GetInt(showtimesconvert);
        }
        PlayerPrefs.SetInt(showtimesconvert, TodayShowTimes + addTimes);
        PlayerPrefs.Save();
        return TodayShowTimes;
    }

    public static bool CheckShowTimes()
    {
        // False when no recommendation data exists; otherwise true while today's showings are
        // below ShowNumber, so with ShowNumber 3 it turns false once 3 showings are counted.
        return ProxyNetData.Instance.AppRecommend != null && TodayShowedTimes() < ProxyNetData.Instance.AppRecommend.ShowNumber;
    }

    private void Init()
    {
        if (ProxyNetData.Instance.AppRecommend == null)
            return;
        // Subtitles longer than 20 characters are cut to their first 20.
        if (ProxyNetData.Instance.AppRecommend.SubTitle.Length > TitleLen)
        {
            this.Title.text = ProxyNetData.Instance.AppRecommend.SubTitle.Substring(0, TitleLen);
        }
        else
        {
            this.Title.text = ProxyNetData.Instance.AppRecommend.SubTitle;
        }
        // Four or fewer apps use the first layout, five or more the second.
        AppCout = ProxyNetData.Instance.AppRecommend.Apps.Count;
        if (AppCout <= 4)
        {
            ShowType1();
        }
        else
        {
            ShowType2();
        }
    }

    private void ShowType1()
    {
        // Layout 1 sets the frame's y to -80 and layout 2 to -10; x and z are kept.
        FrameRect.anchoredPosition3D = new Vector3(FrameRect.anchoredPosition3D.x, -80, FrameRect.anchoredPosition3D.z);
        Content1.gameObject.SetActive(true);
        Content2.gameObject.SetActive(false);
        for (int i = 0; i < ProxyNetData.Instance.AppRecommend.Apps.Count; i++)
        {
            if (i >= AppCout)
                break;

            // One template copy per app, each wired to OnCellClick.
            GameObject go = GameObject.Instantiate(AppTemp1.gameObject, Content1);
            UIMoreAppRecIcon icon = go.GetComponent<UIMoreAppRecIcon>();
            icon.Init(ProxyNetData.Instance.AppRecommend.Apps[i], OnCellClick);
        }
    }

    private void ShowType2()
    {
        FrameRect.anchoredPosition3D = new Vector3(FrameRect.anchoredPosition3D.x, -10, FrameRect.anchoredPosition3D.z);
        Content1.gameObject.SetActive(false);
        Content2.gameObject.SetActive(true);
        for (int i = 0; i < ProxyNetData.Instance.AppRecommend.Apps.Count; i++)
        {
            // At most eight cells are built: with 11 apps only the first 8 appear.
            if (i >= AppMaxCout)
                break;
            GameObject go = GameObject.Instantiate(AppTemp2.gameObject, Content2);
            UIMoreAppRecIcon icon = go.GetComponent<UIMoreAppRecIcon>();
            icon.Init(ProxyNetData.Instance.AppRecommend.Apps[i], OnCellClick);

        }
    }

    private void JumpToOtherPackage(string packageName)
    {
        // A null or empty package name does nothing.
        if (string.IsNullOrEmpty(packageName))
        {
            return;
        }

        DeviceEventHandle.Instance.CallFunction("JumpToOtherPackage", packageName);
    }

    /// <summary>packageName  包名</summary>
    public static bool IsInstalledADiscountApp(string packageName)
    {
        // Null or empty names count as not installed; others are checked by the device-side
        // IsInstalledPackage function.
        if (string.IsNullOrEmpty(packageName))
        {
            return false;
        }

        return DeviceEventHandle.Instance.CallFunction<bool>("IsInstalledPackage", new object[] { packageName });
    }

    private void OnCellClick(RecommendInfo app)
    {
        // An installed app is opened directly; otherwise only a URL containing "http" leads
        // anywhere, and other or null URLs do nothing.
        if (IsInstalledADiscountApp(app.PackageName))
        {
            JumpToOtherPackage(app.PackageName);
        }
        else if (app.URL != null)
        {
            if (app.URL.Contains("http"))
            {
                // Without a network, a tip window shows and no web view opens.
                if (!CmdNetStageWarring.CheckNetStage())
                {
                    CmdNetStageWarring.ShowNoneNetWorkTipWindow(null, null);
                    return;
                }
                // Forces a garbage collection just before the web view opens with the app's URL
                // and title.
                GC.Collect();
                DeviceEventHandle.Instance.CallFunction("ShowWebView", app.URL, app.Title);
            }
        }
    }
}

public class UIMoreAppRecIcon : MonoBehaviour
{
    private int _id;
    public RawImage Icon;
    public Text Name;
    public Text Describe;
    public Button ClickRegion;
    public string URL;
    public string PackageName;
    public Image IsNew;
    public GameObject OpenAPP;
    public GameObject LookAPP;
    private Callback<RecommendInfo> _clickCallBack;
    public Callback<RecommendInfo> ClickCallBack { get { return _clickCallBack; } set { _clickCallBack = value; } }

    RecommendInfo _app;
    private void OnEnable()
    {
        if (ClickRegion)
            ClickRegion.onClick.AddListener(OnButtonClick);
    }

    private void OnDisable()
    {
        if (ClickRegion)
            ClickRegion.onClick.RemoveListener(OnButtonClick);
    }

    /// <summary>
    /// Keeps the whole RecommendInfo for clicks and copies title, info, URL and package name onto
    /// the cell; a null app leaves everything unchanged.
    /// </summary>
    public virtual void Init(RecommendInfo app, Callback<RecommendInfo> clickCb)
    {
        if (app != null)
        {
            _app = app;
            if (Name != null)
            {
                Name.text = _app.Title;
            }
            if (Describe != null)
            {
                Describe.text = _app.Info;
            }
            if (Icon != null)
            {
                _app.GetPic((Texture2D getTex) =>
                {
                    if (getTex != null)
                    {
                        Icon.texture = getTex;
                    }
                });
            }

            if (IsNew != null)
            {
                // The new badge shows only for type New.
                if (_app.Type == RecommendInfo.ERECOMMENDTYPE.New)
                {
                    IsNew.gameObject.SetActive(true);
                }
                else
                {
                    IsNew.gameObject.SetActive(false);
                }
            }
            if (OpenAPP && LookAPP)
            {
                // Installed state is checked once, here, so the open or look marker reflects the
                // device when the cell was built, which UIMoreApp does in OnCreate.
                if (UIMoreApp.IsInstalledADiscountApp(_app.PackageName))
                {
                    OpenAPP.SetActive(true);
                    LookAPP.SetActive(false);
                }
                else
                {
                    OpenAPP.SetActive(false);
                    LookAPP.SetActive(true);
                }
            }
            URL = _app.URL;
            PackageName = _app.PackageName;
            _clickCallBack = clickCb;
        }
    }

    protected void OnButtonClick()
    {
        // Sends the stored RecommendInfo, not the URL or package fields, to the callback.
        if (_clickCallBack != null)
            _clickCallBack(_app);
    }

    public int Id
    {
        get { return _id; }
    }
}
