/*
 * Runs the APK update flow. The static helpers decide whether the server version is newer, prompt
 * through a tip window, and open this window to download and install the package. PrepareLoad and
 * network-change broadcasts lead either to a no-network prompt, a mobile-data prompt, or
 * BeginLoad. BeginLoad deletes old APKs, skips the download when the target file already exists,
 * and otherwise starts an HTTP download whose finish callback only sets _loadDoneKey. Update
 * refreshes the progress every frame and installs through CheckLoadDone. Paths that do not stop at
 * a forced update broadcast DownLoadApkCheckDone so the caller can continue.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class UIDownloadApk : UIBase
{
    const string _apkSaveKey = "apkLenghtSaveKey";
    /// <summary>
    /// Prefix of a per-day PlayerPrefs counter; the current short date string is appended to it.
    /// </summary>
    const string _showDownLoadTimesKey = "showDownLoadTimesKey";

    private const ushort NOTIFY_SYSTEM_NETWORKSTAGE = (ushort)BroadcastCmd.NetWorkTypeChanged;
    private const ushort NOTIFY_CONFIG_PROXY_NEXTSTEP = (ushort)EBROADCASTEVENT_UI.DownLoadApkCheckDone;

    [SerializeField]
    private Slider ProSlider;
    [SerializeField]
    private Text ProValue;
    [SerializeField]
    private Text SizeValue;

    private HttpHandle _downloadHandle;
    private bool _isDownloading;

    /// <summary>
    /// Set when the APK is ready; CheckLoadDone consumes it and clears it on the next Update.
    /// </summary>
    private bool _loadDoneKey;

    #region 基本功能
    public override void OnDestroy()
    {
        base.OnDestroy();
        // Finishes any download that is still running when the window is destroyed.
        if(_downloadHandle != null)
        {
            _downloadHandle.Finish();
            _downloadHandle = null;
        }
    }

    public override void OnCreate()
    {
        base.OnCreate();
    }

    public override void OnVisible()
    {
        base.OnVisible();

        BroadcastManager.AddListener<ENETWORKTYPE, ENETWORKTYPE>(NOTIFY_SYSTEM_NETWORKSTAGE, NetworkStageChanged);

        Refresh();
    }

    public override void OnStop()
    {
        base.OnStop();

        BroadcastManager.RemoveListener<ENETWORKTYPE, ENETWORKTYPE>(NOTIFY_SYSTEM_NETWORKSTAGE, NetworkStageChanged);
    }

    public override void OnBackPressed()
    {
    }


    private void Update()
    {
        // Network polling, progress display and the install check all run every frame.
        DeviceManager.Instance.CheckNetworkStage();
        Refresh();
        
        CheckLoadDone();
    }
    #endregion

    private void Refresh()
    {
        float pro = 0;
        long total = 0;
        long current = 0;
        if (_downloadHandle != null)
        {
            total = _downloadHandle.TotalLength;
            current = _downloadHandle.ReadLength;
            // A total of zero shows 0% instead of dividing by zero.
            if (total != 0)
            {
                pro = (float)current / total;
            }
            else
            {
                pro = 0;
            }
        }
        ProSlider.value = pro;
        ProValue.text = string.Format("{0}%", (int)(pro*100f));
        // Integer division truncates to whole mebibytes: 5,500,000 of 20,000,000 bytes shows
        // 5M/19M, and 27%.
        SizeValue.text = string.Format("{0}M/{1}M", (current/1024/1024),  total / 1024 / 1024);
    }
    
    private void NetworkStageChanged(ENETWORKTYPE lastType, ENETWORKTYPE newType)
    {
        // Any network change aborts the current download; a switch to WIFI then restarts it
        // through ShouldBeginReload.
        if (_isDownloading)
        {
            StopLoad();
        }

        if (newType == ENETWORKTYPE.None)
        {
            ShowNoneNetworkTipWindow();
        }else if (newType == ENETWORKTYPE.Mobile)
        {
            ShowMobileNetWorkTipWindow();
        }
        else if (newType == ENETWORKTYPE.WIFI)
        {
            ShouldBeginReload();
        }
    }

    /// <summary>
    /// Copied from the static _askState when the window opens; it decides where Cancel on the
    /// mobile-data prompt leads.
    /// </summary>
    public EAPKUPDATESTATE UpdateState { get; set; }

    public void PrepareLoad()
    {
        // Mobile data asks for confirmation first; any state other than None or Mobile starts the
        // download immediately.
        if (DeviceManager.Instance.NetworkStage == ENETWORKTYPE.None)
        {
            ShowNoneNetworkTipWindow();
        }else if (DeviceManager.Instance.NetworkStage == ENETWORKTYPE.Mobile)
        {
            ShowMobileNetWorkTipWindow();
        }
        else
        {
            BeginLoad();
        }
    }

    #region 下载过程
    private void BeginLoad()
    {
        // Removes APKs that are not newer than the installed version before checking for the
        // target file.
        DeleteApkLowerThan(ConfigManager.Instance.Version);

        VerUpInfo verInfo = ProxyNetData.Instance.verUpInfo;

        string fullPath = FileTool.GetFullPath(Define_Path.ApkPath, verInfo.Version + ".apk");
        // An already downloaded target skips the network, and the install runs on the next Update.
        if (FileTool.ExistsFile(fullPath))
        {
            _loadDoneKey = true;
            return;
        }

        if (_downloadHandle != null)
        {
            _downloadHandle.Finish();
            _downloadHandle = null;
        }
        _loadDoneKey = false;

        _isDownloading = true;
        // DownloadFinish later appends .apk to the handle's file name, giving the Version + ".apk"
        // path that BeginLoad and CheckLoadDone look for.
        _downloadHandle = NetworkManager.Instance.HttpLoadFileAction(verInfo.URL, Define_Path.ApkPath, verInfo.Version, true, DownloadFinish);
    }

    private void ShouldBeginReload()
    {
        if (!_isDownloading)
        {
            // With no usable network, replaying the current state as a change re-shows the
            // matching prompt.
            if (DeviceManager.Instance.NetworkStage != ENETWORKTYPE.WIFI && 
                DeviceManager.Instance.NetworkStage != ENETWORKTYPE.Mobile)
            {
                NetworkStageChanged(DeviceManager.Instance.NetworkStage, DeviceManager.Instance.NetworkStage);
            }
            else
            {
                // Closes any open prompt before starting, including the mobile-data prompt after
                // the user confirms.
                UIManager.Instance.CloseUI(EUITYPE.TipWindow);
                BeginLoad();
            }
        }
    }

    private void StopLoad()
    {
        if (_downloadHandle != null)
        {
            _downloadHandle.Finish();
            _downloadHandle = null;
        }
        _isDownloading = false;
    }

    private void ShowMobileNetWorkTipWindow()
    {
        UIManager.Instance.CloseUI(EUITYPE.TipWindow);
        UIManager.Instance.OpenUI(EUITYPE.TipWindow, SetMobileNetWindowData);
    }

    private void SetMobileNetWindowData(UIBase uI)
    {
        UITipWindow tipWindow = (UITipWindow)uI;
        tipWindow.SetData(BgType.Normal, "当前非WiFi网络,下载安装包可能产生费用", "继续下载", "取消", OnMobileNetWindowOkClick, OnMobileNetWindowCancelClick, "建议连接WiFi后下载");
    }

    private void OnMobileNetWindowOkClick()
    {
        UIManager.Instance.CloseUI(EUITYPE.TipWindow);
        ShouldBeginReload();
    }

    private void OnMobileNetWindowCancelClick()
    {
        UIManager.Instance.CloseUI(EUITYPE.TipWindow);

        // Cancelling a normal update continues without it; any other state goes back to the update
        // prompt.
        if(UpdateState == EAPKUPDATESTATE.normalUpdate)
        {
            BroadcastManager.Broadcast(NOTIFY_CONFIG_PROXY_NEXTSTEP);
            UIManager.Instance.CloseUI(this);
        }
        else
        {
            AskForUpdate(UpdateState);
        }
    }
    
    private void ShowNoneNetworkTipWindow()
    {
        UIManager.Instance.CloseUI(EUITYPE.TipWindow);
        UIManager.Instance.OpenUI(EUITYPE.TipWindow, SetNoneNetworkWindowData);
    }

    private void SetNoneNetworkWindowData(UIBase uI)
    {
        UITipWindow tipWindow = (UITipWindow)uI;
        tipWindow.SetData(BgType.Normal, "更新不成功，请检查网络是否正常哦~", "好的", string.Empty, OnNoneNetworkWindowOkClick,null);
    }

    private void OnNoneNetworkWindowOkClick()
    {
        // With no network, a forced update quits the app; otherwise the flow continues without
        // updating.
        if (ProxyNetData.Instance.verUpInfo.Force)
        {
            Application.Quit();
        }
        else
        {
            UIManager.Instance.CloseUI(EUITYPE.DownloadApk);
            UIManager.Instance.CloseUI(EUITYPE.TipWindow);

            BroadcastManager.Broadcast(NOTIFY_CONFIG_PROXY_NEXTSTEP);        
        }      
    }

    private void DownloadFinish(HttpHandle handele)
    {
        if(handele!= null)
        {
            // Only a complete read counts, and 0 of 0 also passes; a partial result leaves
            // _loadDoneKey false.
            if (handele.ReadLength >= handele.TotalLength)
            {
                var fileInfo = new FileInfo(FileTool.GetFullPath(Define_Path.ApkPath,handele.FileName));
                if (fileInfo.Exists)
                {
                    // FileInfo.MoveTo throws if the target already exists; BeginLoad returns
                    // before downloading when it does.
                    fileInfo.MoveTo(FileTool.GetFullPath(Define_Path.ApkPath, handele.FileName + ".apk"));
                }
                
                _loadDoneKey = true;
            }
        }        
    }

    private void CheckLoadDone()
    {
        if (_loadDoneKey)
        {
            _loadDoneKey = false;
            VerUpInfo verInfo = ProxyNetData.Instance.verUpInfo;
            string fullPath = FileTool.GetFullPath(Define_Path.ApkPath, verInfo.Version + ".apk");
            InstallApk(fullPath);
        }
    }

    private void InstallApk(string path)
    {
        UIManager.Instance.CloseUI(EUITYPE.TipWindow);
        // The install call is made only if the file exists, but the closing step below runs either
        // way.
        if (File.Exists(path))
        {
            DeviceEventHandle.Instance.CallFunction("InstallApk", path);
        }

        // Reads the static _askState, not UpdateState; for a forced update this window stays open
        // after the installer is launched.
        if (_askState != EAPKUPDATESTATE.forceUpdate)
        {
            UIManager.Instance.CloseUI(this);
            BroadcastManager.Broadcast(NOTIFY_CONFIG_PROXY_NEXTSTEP);
        }
    }
    #endregion

    #region 静态方法
    public static EAPKUPDATESTATE CheckNeedUpdate(string version, bool isForce)
    {
        EAPKUPDATESTATE state = EAPKUPDATESTATE.none;
        // An empty version on either side means no update.
        if (!string.IsNullOrEmpty(version) && !string.IsNullOrEmpty(ConfigManager.Instance.Version))
        {
            bool needUpdate = false;

            // Compares dot-separated parts left to right as integers: 1.2.10 against 1.2.9 updates
            // at the third part, 1.3 against 1.2.5 updates at the second, 1.2.0 against 1.2
            // updates because the server has an extra part, and equal versions do not update. A
            // non-numeric part makes int.Parse throw.
            string[] saverVer = version.Split('.');
            string[] currentVar = ConfigManager.Instance.Version.Split('.');
            for (int i = 0; i < saverVer.Length; i++)
            {
                if (i < currentVar.Length)
                {
                    if (int.Parse(saverVer[i]) > int.Parse(currentVar[i]))
                    {
                        needUpdate = true;
                        break;
                    }
                    else if(int.Parse(saverVer[i]) < int.Parse(currentVar[i]))
                    {
                        needUpdate = false;
                        break;
                    }
                }
                else
                {
                    needUpdate = true;
                }
            }

            if (needUpdate)
            {
                if (isForce)
                    state = EAPKUPDATESTATE.forceUpdate;
                else
                    state = EAPKUPDATESTATE.normalUpdate;
            }
        }
        return state;
    }

    /// <summary>
    /// 删除低版本
    /// </summary>
    /// <param name="version"></param>
    private void DeleteApkLowerThan(string version)
    {
        FileTool.CreateDirectory(Define_Path.ApkPath);
        DirectoryInfo dir = new DirectoryInfo(Define_Path.ApkPath);
        FileInfo[] files = dir.GetFiles();
        for (int i = 0; i < files.Length; i++)
        {
            if (files[i].Name.Contains(".apk"))
            {
                // The file name without .apk is read as a version, and the file is deleted unless
                // that version is newer. Example: with 1.2.3 installed, 1.2.3.apk and 1.2.apk are
                // deleted, while 1.2.4.apk and 1.2.3.1.apk are kept.
                string verStr = files[i].Name.Replace(".apk", string.Empty);
                string[] verValues = verStr.Split('.');
                string[] currentValues = version.Split('.');

                bool shouldDeleteKey = true;

                for (int j = 0; j < verValues.Length; j++)
                {
                    if (currentValues.Length > j)
                    {
                        if (int.Parse(verValues[j]) > int.Parse(currentValues[j]))
                        {
                            shouldDeleteKey = false;
                            break;
                        }
                        else if (int.Parse(verValues[j]) < int.Parse(currentValues[j]))
                        {
                            break;
                        }
                    }
                    else
                    {
                        shouldDeleteKey = false;
                    }
                }

                if (shouldDeleteKey)
                {
                    files[i].Delete();
                }
            }
        }
    }
    #endregion

    #region 外部方法
    /// <summary>
    /// Shared by the static prompt handlers and the window; AskForUpdate sets it before the tip
    /// window opens.
    /// </summary>
    private static EAPKUPDATESTATE _askState;

    public enum EAPKUPDATESTATE
    {
        none = 0,
        normalUpdate,
        forceUpdate,
    }

    public static void AskForUpdate(EAPKUPDATESTATE state)
    {
        _askState = state;
        // Records one more prompt showing for today.
        TodayShowedTimes(1);
        UIManager.Instance.OpenUI(EUITYPE.TipWindow, OnTipWindowAppear);
    }

    public static void OnTipWindowAppear(UIBase uibase)
    {
        UITipWindow tipWindow = uibase as UITipWindow;
        // The forced prompt has no cancel label, and OnCancelBtnClick does nothing in that state.
        if (_askState == EAPKUPDATESTATE.normalUpdate)
        {
            tipWindow.LittleTitle.alignment = TextAnchor.UpperLeft;
            tipWindow.SetData(BgType.Normal, "发现新版本", "去  更  新", "取     消", OnOKBtnClick, OnCancelBtnClick, ProxyNetData.Instance.verUpInfo.Intro);
        }
        else
        {
            tipWindow.SetData(BgType.Normal, "发现新版本", "马上更新", string.Empty, OnOKBtnClick, OnCancelBtnClick, "更新版本后才可以继续使用哦");
        }
    }

    public static void OnOKBtnClick()
    {
        UIManager.Instance.CloseUI(EUITYPE.TipWindow);
        UIManager.Instance.OpenUI(EUITYPE.DownloadApk, OnDownloadApkWindowAppear);
    }

    public static void OnCancelBtnClick()
    {
        // In the forced state nothing happens and the prompt stays open.
        if (_askState == EAPKUPDATESTATE.forceUpdate)
        {
        }
        else
        {
            UIManager.Instance.CloseUI(EUITYPE.TipWindow);
            BroadcastManager.Broadcast(NOTIFY_CONFIG_PROXY_NEXTSTEP);
        }
    }

    public static void OnDownloadApkWindowAppear(UIBase uibase)
    {
        UIDownloadApk downloadApk = uibase as UIDownloadApk;
        // Must be set before PrepareLoad, so the cancel handling later sees the state that was
        // asked for.
        downloadApk.UpdateState = _askState;
        downloadApk.PrepareLoad();
    }

    private static int TodayShowedTimes(int addTimes=0)
    {
        int result = 0;
        // ToShortDateString follows the current culture, so the key's date format depends on
        // device settings.
        string todayKey = _showDownLoadTimesKey + DateTime.Now.ToShortDateString();
        if (PlayerPrefs.HasKey(todayKey))
        {
            result = PlayerPrefs.GetInt(todayKey);
        }
        // Stores the old count plus addTimes but returns the old count: on the second prompt of a
        // day it stores 2 and returns 1, and with addTimes 0 it only reads.
        PlayerPrefs.SetInt(todayKey, result+addTimes);
        PlayerPrefs.Save();
        return result;
    }
    #endregion
}
