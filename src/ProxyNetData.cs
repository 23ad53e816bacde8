/*
 * Holds server data fetched over HTTP as a lazily created singleton. InitNetData sends one request
 * per data kind; each is skipped when there is no network, and most are skipped once their Inited
 * flag is true. Responses go to CmdRequestData decode methods. Building the instance subscribes to
 * network-type changes, so regaining a network reruns InitNetData. Setting StartAd broadcasts the
 * new value.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityFramework;

/// <summary>
/// 网络数据处理
/// </summary>
public class ProxyNetData : ProxyBase
{
    public ProxyNetData()
        : base(EPROXYTYPE.ProxyNetData)
    {}

    /// <summary>
    /// Created on first access to Instance; End clears it, so the next access builds a fresh proxy
    /// that subscribes again.
    /// </summary>
    private static ProxyNetData _instance;
    //启动广告
    private StartAdInfo _startAd;

    //发现页面数据
    public List<DiscoveryInfo> DiscoveryAd;
    public List<DiscoveryInfo> DiscoveryNew;
    public List<DiscoveryInfo> DiscoveryHot;
    //支持多个页面的数据缓存
    public Dictionary<string, List<DiscoveryInfo>> DiscoveryValue;
    //家长中心
    public List<ParentCenter> ParentCenterAd;
    public List<ParentCenter> ParentCenterValue;

    //分享数据
    public ShareInfo ShareData;

    //首页导航
    public Dictionary<string, NavInfo> NavInfos;

    //首页弹窗
    public PopAdInfo PopAdInfo;
    //升级信息
    public VerUpInfo verUpInfo;
    //有关我们
    public List<RecommendInfo> aboutusInfos;
    //应用推荐
    public AppRecommend AppRecommend;
    //家长中心里应用下载显示控制
    public bool ParentCenterAppShow;
    //成语故事空间显示控制
    public bool AnimaCityShow;
    //发现显示控制
    public bool DiscoverShow;
    //更多应用显示控制
    public bool MoreAppShow;

    //保证一天只请求一次数据的保存值
    private const string DailySaveKey = "proxyNetworkDailyUpdate";

    #region
    //启动广告数据
    public StartAdInfo StartAd
    {
        get { return _startAd; }
        // Broadcasts on every assignment, including null or an unchanged value.
        set
        {
            _startAd = value;
            //广播数据更新
            BroadcastManager.Broadcast<StartAdInfo>((ushort)EBROADCASTEVENT_GAME.RequestAdData, _startAd);
        }
    }

    #endregion

    #region 初始化

    //网络请求是否完成
    public bool StartAdInited;
    /// <summary>
    /// While one of these is true, the matching Init method, where there is one, skips its request.
    /// </summary>
    public bool DiscoveryInited;
    public bool ParentCenterAdInited;
    public bool ParentCenterValueInited;
    public bool ShareDataInited;
    public bool NavigationInited;
    public bool PopAdInited;
    public bool VerUpdateInited;
    public bool AboutUsInited;
    public bool ParentCenterShowInited;
    public bool ButtonSwichInited;
    public bool AppRecommendInited;
    #endregion

    /// <summary>
    /// The first access runs the constructor, which through ProxyBase.Init subscribes
    /// NetworkStageChanged.
    /// </summary>
    public static ProxyNetData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ProxyNetData();
            }

            return _instance;
        }
    }

    /// <summary>
    /// The base call unsubscribes first; then the singleton is dropped.
    /// </summary>
    protected override void End()
    {
        base.End();

        _instance = null;
    }

    protected override void AddListener()
    {
        base.AddListener();

        BroadcastManager.AddListener<ENETWORKTYPE, ENETWORKTYPE>((ushort)BroadcastCmd.NetWorkTypeChanged, NetworkStageChanged);
    }

    protected override void ReleaseListener()
    {
        base.ReleaseListener();
        BroadcastManager.RemoveListener<ENETWORKTYPE, ENETWORKTYPE>((ushort)BroadcastCmd.NetWorkTypeChanged, NetworkStageChanged);
    }

    /// <summary>
    /// 请求数据 
    /// </summary>
    public void InitNetData()
    {
        InitStartAd();

        //发现功能的第一页数据要进行初始化
        InitDiscover("1");
        InitParentCenter();
        InitShare();
        InitPopAd();
        InitVerUpdate();
        InitAboutUs();
        InitButtonSwitch();
        InitNavigation();

        InitAppRecommend();

        SaveDailyUpdate();
    }
    //初始化启动广告
    void InitStartAd()
    {
        if (!StartAdInited && DeviceManager.Instance.NetworkStage != ENETWORKTYPE.None)
        {
            NetworkManager.Instance.HttpStrAction(HttpHandle.AddVersionSuffix((ConfigManager.Instance.HttpURLHead + "ac=start_ad")), CmdRequestData.DecodeStartAd);
        }
    }
    //初始化发现
    public void InitDiscover(string page)
    {
        if (DeviceManager.Instance.NetworkStage != ENETWORKTYPE.None)
        {
            if (DiscoveryValue == null)
            {
                DiscoveryValue = new Dictionary<string, List<DiscoveryInfo>>();
            }
            HttpHandle handle = NetworkManager.Instance.HttpStrAction(HttpHandle.AddVersionSuffix((ConfigManager.Instance.HttpURLHead + "ac=news&p=" + page)), CmdRequestData.DecodeDiscover);
            handle.CustomParameter = page;
        }
    }
    //初始化家长中心
    private void InitParentCenter()
    {
        // Both requests are sent again if either flag is still false, for example when the ad data
        // arrived but the app list did not.
        if (!ParentCenterAdInited || !ParentCenterValueInited)
        {
            if (DeviceManager.Instance.NetworkStage != ENETWORKTYPE.None)
            {
                NetworkManager.Instance.HttpStrAction(HttpHandle.AddVersionSuffix((ConfigManager.Instance.HttpURLHead + "ac=parent_center_ad")), CmdRequestData.DecodeParentCenterAd);
                NetworkManager.Instance.HttpStrAction(HttpHandle.AddVersionSuffix((ConfigManager.Instance.HttpURLHead + "ac=parent_center_app_recommend")), CmdRequestData.DecodeParentCenter);
            }
        }
    }

    //初始化分享数据
    public void InitShare()
    {
        if (!ShareDataInited && DeviceManager.Instance.NetworkStage != ENETWORKTYPE.None)
        {
            NetworkManager.Instance.HttpStrAction(HttpHandle.AddVersionSuffix((ConfigManager.Instance.HttpURLHead + "ac=share")), CmdRequestData.DecodeShare);
        }
    }

    //初始化首页导航
    void InitNavigation()
    {
        if (!NavigationInited && DeviceManager.Instance.NetworkStage != ENETWORKTYPE.None)
        {
            NetworkManager.Instance.HttpStrAction(HttpHandle.AddVersionSuffix((ConfigManager.Instance.HttpURLHead + "ac=index_nav")), CmdRequestData.DecodeNavigation);
        }
    }

    //初始化弹窗
    private void InitPopAd()
    {
        if (!PopAdInited && DeviceManager.Instance.NetworkStage != ENETWORKTYPE.None)
        {
            NetworkManager.Instance.HttpStrAction(HttpHandle.AddVersionSuffix((ConfigManager.Instance.HttpURLHead + "ac=home_pop_ad")), CmdRequestData.DecodePopAd);
        }
    }

    //初始化升级数据
    private void InitVerUpdate()
    {
        if (!VerUpdateInited && DeviceManager.Instance.NetworkStage != ENETWORKTYPE.None)
        {
            NetworkManager.Instance.HttpStrAction(HttpHandle.AddVersionSuffix((ConfigManager.Instance.HttpURLHead + "ac=softupdate")), CmdRequestData.DecodeVerUpdate);
        }
    }

    //初始化有关我们数据
    void InitAboutUs()
    {
        if (!AboutUsInited && DeviceManager.Instance.NetworkStage != ENETWORKTYPE.None)
        {
            NetworkManager.Instance.HttpStrAction(HttpHandle.AddVersionSuffix((ConfigManager.Instance.HttpURLHead + "ac=about_us")), CmdRequestData.DecodeAboutUs);
        }
    }

    //家长中心按钮和发现按钮是否显示
    void InitButtonSwitch()
    {
        if (!ButtonSwichInited && DeviceManager.Instance.NetworkStage != ENETWORKTYPE.None)
        {
            NetworkManager.Instance.HttpStrAction(HttpHandle.AddVersionSuffix((ConfigManager.Instance.HttpURLHead + "ac=navigationSwitch")), CmdRequestData.DecodeButtonSwitchShow);
        }
    }

    //应用推荐
    void InitAppRecommend()
    {
        if (!AppRecommendInited && DeviceManager.Instance.NetworkStage != ENETWORKTYPE.None)
        {
            string url = ConfigManager.Instance.HttpURLHead + "ac=appRecommendPopup";
            url = HttpHandle.AddVersionSuffix(url);
            NetworkManager.Instance.HttpStrAction(url, CmdRequestData.DecodeAppRecommend);
        }
    }

    /// <summary>
    /// Only a change from no network to some network refetches; a switch between two connected
    /// types does nothing.
    /// </summary>
    private void NetworkStageChanged(ENETWORKTYPE lastStage, ENETWORKTYPE currentType)
    {
        if (lastStage == ENETWORKTYPE.None && currentType != ENETWORKTYPE.None)
        {
            InitNetData();
        }
    }

    /// <summary>
    /// 检查是否需要进行每日更新
    /// </summary>
    /// <returns></returns>
    bool CheckDailyUpdate()
    {
        // Returns false only when a date is stored and it equals today; no key or a different date
        // gives true.
        bool needUpdateData = false;
        // Local-time date in yyyy-MM-dd, so the comparison is per local calendar day.
        string currentDate = System.DateTime.Now.ToString("yyyy-MM-dd");
        if (PlayerPrefs.HasKey(DailySaveKey))
        {
            string savedDate = PlayerPrefs.GetString(DailySaveKey);
            if (!savedDate.Equals(currentDate))
            {
                needUpdateData = true;
            }
        }
        else
        {
            needUpdateData = true;
        }
        return needUpdateData;
    }

    /// <summary>
    /// 保存每日更新的时间
    /// </summary>
    void SaveDailyUpdate()
    {
        string currentDate = System.DateTime.Now.ToString("yyyy-MM-dd");
        PlayerPrefs.SetString(DailySaveKey, currentDate);
        // Writes the preference to storage now rather than only at application exit.
        PlayerPrefs.Save();
    }
}
