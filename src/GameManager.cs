/*
 * Runs the app's start-up and switches between game steps. Init parses XML, initialises the UI,
 * waits for the waiting screen to open, sends the network data requests, loads the start-ad UI and
 * sets _inited. The AppDidFinish broadcast calls LogoInfoFinished, which starts IEShowStartAd.
 * That coroutine waits for _inited, then runs Prepare to build the step root and instantiate the
 * step and photo prefabs. It then shows or skips the ad, checks for an app update, and opens the
 * main menu after two seconds. Step-change broadcasts then go through Launch into GoStep, which
 * swaps the current and previous steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityFramework;

[MonoSingletonPath("[Game]/GameManager")]
public class GameManager : ManagerBase, ISingleton
{
    /// <summary>
    /// Created once in Prepare from the "Game/GameStep" resource; until then it is null and
    /// GameCamera returns null.
    /// </summary>
    private GameStepRoot _stepRoot;
    /// <summary>
    /// Created at the end of Init and filled by LoadStepDone, keyed by StringToEGAMESTEP of each
    /// asset name, so every unrecognised name lands on the None key.
    /// </summary>
    private Dictionary<EGAMESTEP, GameStepBase> _gameSteps;
    /// <summary>
    /// The step on screen; null while the main menu is showing, which is how GoStep knows to close
    /// the menu on the next switch.
    /// </summary>
    private GameStepBase _currentStep;

    /// <summary>
    /// Set only by LoadStepDone on success; Prepare polls it.
    /// </summary>
    private bool _stepsLoadDone = false;
    /// <summary>
    /// The step GoStep left behind; its assets are released only when a later switch goes to a
    /// different step, so an immediate return to it reuses them.
    /// </summary>
    private GameStepBase _lastStep;
    /// <summary>
    /// Set only by LoadTakePhotoDone on success; Prepare polls it after the step load.
    /// </summary>
    private bool _takePhotoLoadDone = false;
    /// <summary>
    /// Elapsed play time kept by CountTime; seconds and minutes wrap at 60, hours keep growing.
    /// </summary>
    private int _passedSecond, _passedMinute, _passedHour;
    /// <summary>
    /// Set at the end of Init; IEShowStartAd waits on it because Prepare needs _gameSteps.
    /// </summary>
    private bool _inited = false;
    /// <summary>
    /// Number of waiting-UI opens whose callback has not yet arrived; ShowWaitingUI waits for it to
    /// return to zero.
    /// </summary>
    private int _waitLoadCount = 0;
    //是否播放过欢迎视频
    private bool _logoInfoFinished;
    public GameManager()
    {
    }

    public GameStepRoot StepRoot
    {
        get { return _stepRoot; }
    }
    public Camera GameCamera()
    {
        Camera tempcamera = null;
        if (_stepRoot != null)
            tempcamera = _stepRoot.GetUICamera();
        return tempcamera;
    }
    public static GameManager Instance
    {
        get { return MonoSingletonProperty<GameManager>.Instance; }
    }

    public GameStepBase CurrentStep
    {
        get { return _currentStep; }
    }
    /// <summary>
    /// Hooks the jump and restart-or-next broadcasts; both handlers call Launch, which looks up
    /// steps that exist only after Prepare.
    /// </summary>
    public void OnSingletonInit()
    {
        _inited = false;
        BroadcastManager.AddListener<int>((ushort)EBROADCASTEVENT_GAME.JumpToStep, JumpToStep);
        BroadcastManager.AddListener<bool>((ushort)EBROADCASTEVENT_GAME.RestartOrNextStep, RestartOrNextStep);

     }

    public IEnumerator Init()
    {
        // OnClientDestroy only removes this subscription again.
        CoroutineManager.Instance.onDestroy += OnClientDestroy;

        yield return XmlManager.Instance.WaitParseXml(this.OnXmlParseProgress);

        yield return UIManager.Instance.Init();

        //等待加载
        yield return ShowWaitingUI();

        //播放欢迎视频后不关闭启动广告页面
        BroadcastManager.AddListener((ushort)BroadcastCmd.AppDidFinish, LogoInfoFinished);

        //获取数据
        ProxyNetData.Instance.InitNetData();
        //初始化友盟
        UmengHandle.Instance.Init();

        // Only loads the ad UI here; it is opened later in IEShowStartAd, and only online with ad
        // data present.
        UIManager.Instance.LoadUI(EUITYPE.StartAd);

        _gameSteps = new Dictionary<EGAMESTEP, GameStepBase>();

        _inited = true;
        yield return null;
    }
    /// <summary>
    /// 动画关卡初始化
    /// </summary>
    /// <returns></returns>
    public IEnumerator Prepare()
    {
        // The step root is built on the first Prepare only; later calls reuse it and only reload
        // the steps.
        if (_stepRoot == null)
        {
            GameObject steproot = GameObject.Instantiate(Resources.Load<GameObject>("Game/GameStep"));
            _stepRoot = steproot.GetComponent<GameStepRoot>();
            // Strips the "(Clone)" suffix Unity adds to instantiated objects.
            _stepRoot.name = steproot.name.Replace("(Clone)", string.Empty);
            _stepRoot.transform.SetParent(this.transform.parent);
            _stepRoot.transform.position = new Vector3(0f, 1000f, 0f);
            // The root's own Init runs as a separate coroutine and is not waited on.
            this.StartCoroutine(_stepRoot.Init());
        }

        //初始化游戏关卡管理器
        int count = Enum.GetNames(typeof(EGAMESTEP)).Length;
        string[] strSteps = new string[count];
        for (ushort i = 0; i < count; i++)
        {
            strSteps[i] = ((EGAMESTEP)i).ToString();
        }

        AssetItem loadStep = new AssetItem("pfb/step", strSteps).SetHotUpdate().SetFinishCallBack(LoadStepDone);

        ResourcesManager.Instance.Load(loadStep);
        // Blocks until LoadStepDone succeeds; on a failed load the flag is never set and the game
        // quits (a no-op in the editor, where this loop never ends).
        while (!_stepsLoadDone)
        {
            yield return new WaitForFixedUpdate();
        }


        // The photo prefab is requested only after every step has been stored, so the two loads
        // never overlap.
        AssetItem takePhoto = new AssetItem("gameobject/takephoto", new string[] { "takephoto" }).SetHotUpdate().SetFinishCallBack(LoadTakePhotoDone);

        ResourcesManager.Instance.Load(takePhoto);
        while (!_takePhotoLoadDone)
        {
            yield return new WaitForFixedUpdate();
        }
        
        // Each step is initialised and then hidden, so nothing is visible until GoStep shows one.
        for (ushort i = 0; i < count; i++)
        {
            Debug.Log("strSteps = "+ strSteps[i]);
            GetGameStep((EGAMESTEP)i).Init();
            _stepRoot.HideGameStep(GetGameStep((EGAMESTEP)i));
        }
    }

    #region 视频部分
    //播放视频结束
    private void LogoInfoFinished()
    {
        Debug.Log("LogoInfoFinished");
        _logoInfoFinished = true;
        ShowStartAd();
    }
    //启动广告页面和视频页面都播放结束之后关闭视频页面
    private IEnumerator HideWelcomeVideo()
    {
        while (!_logoInfoFinished)//等待视频播放完成
        {
            yield return new WaitForFixedUpdate();
        }
        // HideWelcomeVideo may be running several times at once (after the ad opens, in the update
        // check and after it); each copy makes this native call once the flag is set.
        DeviceEventHandle.Instance.CallFunction("HideWelcomeVideo");
    }
    #endregion
    
    //网络请求完成统一打开广告页面播放
    public void ShowStartAd()
    {
        this.StartCoroutine(IEShowStartAd());
    }

    /// <summary>
    /// Waits for Init because Prepare and GetGameStep use the dictionary Init creates.
    /// </summary>
    private IEnumerator IEShowStartAd()
    {
        while (!_inited)
        {
            yield return new WaitForFixedUpdate();
        }
        yield return Prepare();

        // Local mode, no network or missing ad data all skip straight to OnStartAdFinish.
        if (Client.Instance.mode != Client.ClientMode.LocalMode)
        {
            // fix crash when start for first time beacuse http request slow
            if (DeviceManager.Instance.NetworkStage != ENETWORKTYPE.None && ProxyNetData.Instance.StartAd != null)
            {
                UIManager.Instance.OpenUI(EUITYPE.StartAd, OnStartAdLoadDone);
            }
            else
            {
                OnStartAdFinish();
            }
        }
        else
        {
            OnStartAdFinish();
        }
    }

    private void OnStartAdLoadDone(UIBase uibase)
    {
        //播放过视频之后，广告开始播放就开启视频关闭的协程
        this.StartCoroutine(HideWelcomeVideo());//播放过欢迎视频，就会执行视频页面的关闭

        UIStartAd startAd = (UIStartAd)uibase;
        // The finish callback is attached before the ad starts, so the end of the ad leads on to
        // the update check.
        startAd.OnAdFinish = OnStartAdFinish;
        startAd.ShowStartAd();
    }

    /// <summary>
    /// 关闭启动页面
    /// </summary>
    private void OnStartAdFinish()
    {
        UIManager.Instance.CloseUI(EUITYPE.StartAd);

        UIManager.Instance.OpenUI(EUITYPE.Waiting, null);

        //检测是否更新游戏
        DownloadApkCheck();
    }

    /// <summary>
    /// 检查是否是否需要更新游戏
    /// </summary>
    private void DownloadApkCheck()
    {
        bool needUpdate = false;
        // The check needs a non-local client, a network and update info from the server; otherwise
        // it counts as no update.
        if (Client.Instance.mode != Client.ClientMode.LocalMode && DeviceManager.Instance.NetworkStage != ENETWORKTYPE.None && ProxyNetData.Instance.verUpInfo != null)
        {
            UIDownloadApk.EAPKUPDATESTATE apkUpdateState = UIDownloadApk.EAPKUPDATESTATE.none;
            apkUpdateState = UIDownloadApk.CheckNeedUpdate(ProxyNetData.Instance.verUpInfo.Version, ProxyNetData.Instance.verUpInfo.Force);
            if (apkUpdateState != UIDownloadApk.EAPKUPDATESTATE.none)
            {
                needUpdate = true;
                // From here the flow continues only when the update UI broadcasts
                // DownLoadApkCheckDone; the listener is removed there, so it fires once.
                BroadcastManager.AddListener((ushort)EBROADCASTEVENT_UI.DownLoadApkCheckDone, DownloadApkCheckDone);

                this.StartCoroutine(HideWelcomeVideo());//交互的那个视频播放完成之后关闭，仅在弹出是否更新游戏界面时有效

                UIDownloadApk.AskForUpdate(apkUpdateState);
            }
        }

        if (!needUpdate)
        {
            DownloadApkCheckDone();
        }
    }

    private void DownloadApkCheckDone()
    {
        BroadcastManager.RemoveListener((ushort)EBROADCASTEVENT_UI.DownLoadApkCheckDone, DownloadApkCheckDone);

        this.StartCoroutine(HideWelcomeVideo());

        UIManager.Instance.OpenUI(EUITYPE.Waiting, null);

        this.StartCoroutine(LaunchGameManager(2f));
    }

    /// <summary>
    /// Waits waitTime seconds (two from DownloadApkCheckDone), then shows the main menu and starts
    /// the clock.
    /// </summary>
    private IEnumerator LaunchGameManager(float waitTime)
    {

        yield return new WaitForSeconds(waitTime);

        GameRest.Instance.Init();
        UIManager.Instance.OpenUI(EUITYPE.MainMenu, null);

        // Starts calling CountTime at once and then every second; the method is found by name, so
        // renaming CountTime stops the clock.
        InvokeRepeating("CountTime", 0, 1);
    }

    //解析关卡
    private EGAMESTEP StringToEGAMESTEP(string strValue)
    {
        EGAMESTEP eGameStep;
        switch (strValue)
        {
            case "LaunchBall":
                eGameStep = EGAMESTEP.LaunchBall;
                break;
            case "CleanUp":
                eGameStep = EGAMESTEP.CleanUp;
                break;
            case "ColorPicture":
                eGameStep = EGAMESTEP.ColorPicture;
                break;
            default:
                eGameStep = EGAMESTEP.None;
                break;
        }

        return eGameStep;
    }

    //获取关卡
    private GameStepBase GetGameStep(EGAMESTEP step)
    {
        GameStepBase gameStepBase = null;
        if(!_gameSteps.TryGetValue(step, out gameStepBase))
        {
            Debug.LogError(this.name + "try get step " + step.ToString() + " fail!");
        }

        return gameStepBase;
    }

    /// <summary>
    /// 进入关卡选择UI界面
    /// </summary>
    /// <returns></returns>
    public IEnumerator Launch()
    {
        UIManager.Instance.OpenUI(EUITYPE.MainMenu, null);
        yield return null;
    }

    /// <summary>
    /// Waits for the target step's own Prepare, run on CoroutineManager's coroutine host, before
    /// switching to it with GoStep.
    /// </summary>
    private IEnumerator Launch(EGAMESTEP toStep)
    {

        yield return CoroutineManager.Instance.StartCoroutine(GetGameStep(toStep).Prepare(toStep));
        Debug.Log(toStep.ToString() + " Prepared");
        GoStep(toStep);
        Debug.Log(toStep.ToString() + "Begin");
        yield return null;
    }

    /// <summary>
    /// 进入特定动画关卡
    /// </summary>
    /// <param name="toStep"></param>
    private void GoStep(EGAMESTEP toStep)
    {
        GameStepBase toGameStep = GetGameStep(toStep);

        //避免本关卡释放资源
        if (_lastStep != null && _lastStep != toGameStep)
        {
            // The release is one switch late: it frees the step left before the previous one,
            // never the one just left.
            _lastStep.ReleaseAsset();
            _lastStep = null;
        }

        //保存最后关卡
        if (_currentStep != null)
        {
            _lastStep = _currentStep;
        }
        else
        {
            _lastStep = null;
            //关闭主菜单
            UIManager.Instance.CloseUI(EUITYPE.MainMenu, null);
        }

        //设置本关卡
        _currentStep = toGameStep;
        //退出游戏
        if (_lastStep == _currentStep)
        {
            // Restart path: the same step quits with true here and is begun again below, and the
            // final block is skipped because last equals current.
            _lastStep.QuitStep(true);
            this.StepRoot.HideGameStep(_lastStep);
        }
        //退出任何动画关卡，进入主菜单
        if (toStep == EGAMESTEP.None)
        {
            _currentStep = null;
            UIManager.Instance.OpenUI(EUITYPE.MainMenu, null);
        }
        else
        {
            //开始本关卡
            _currentStep.BeginStep();
            this.StepRoot.ShowGameStep(_currentStep);
        }

        //进入下一个动画关卡
        if (_lastStep != null && _currentStep != _lastStep)
        {
            // The old step quits only after the new one has begun and is visible.
            _lastStep.QuitStep();
            this.StepRoot.HideGameStep(_lastStep);
        }
    }

    /// <summary>
    /// 加载并切换游戏关卡
    /// </summary>
    /// <param name="step"></param>
    private void ApplyGoStep(EGAMESTEP step)
    {
        this.StartCoroutine(Launch(step));
    }

    /// <summary>
    /// Checks one touch phase per frame in the order up, down, held; GetMouseButton is also true on
    /// the down frame, so the early returns stop a press and a click being handled in the same
    /// frame.
    /// </summary>
    private void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            OnTouchUp(Input.mousePosition);
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            OnTouchClick(Input.mousePosition);
            return;
        }

        if (Input.GetMouseButton(0))
        {
            OnTouchPress(Input.mousePosition);
            return;
        }
    }

    private void OnClientDestroy()
    {
        
        CoroutineManager.Instance.onDestroy -= OnClientDestroy;
    }

    private void OnTouchClick(Vector2 clickPos)
    {
    }

    private void OnTouchPress(Vector2 clickPos)
    {
    }

    private void OnTouchUp(Vector2 clickPos)
    {
    }

    private void OnXmlParseProgress(float progress)
    {
    }
    #region 加载关卡管理
    //加载关卡预设
    private void LoadStepDone(AssetItem loadItem)
    {
        if (loadItem.AssetStage == EASSETSTAGE.RESOURCES_OBJECT_LOADED)
        {
            for (int i = 0; i < loadItem.AssetNameList.Count; i++)
            {
                // One instance per asset name; if two names map to the same step, the
                // Add-then-assign below keeps only the last instance.
                GameObject stepObj = GameObject.Instantiate((loadItem.AssetObjectDic[loadItem.AssetNameList[i]] as GameObject));
                stepObj.ReplaceNameWithoutClone();
                EGAMESTEP eGameStep = StringToEGAMESTEP(loadItem.AssetNameList[i]);
                if (!_gameSteps.ContainsKey(eGameStep))
                {
                    _gameSteps.Add(eGameStep, null);
                }
                _gameSteps[eGameStep] = stepObj.GetComponent<GameStepBase>();
            }

            ResourcesManager.Instance.UnLoad(loadItem);

            // Set only after every step is stored, so Prepare resumes with a full dictionary.
            _stepsLoadDone = true;
        }
        else
        {
            Debug.LogError("加载游戏步骤管理失败");
            // Prepare initialises every step and each menu icon needs its step, so the start
            // cannot go on without them.
            Application.Quit();
        }
    }
    #endregion

    
    //加载拍照相关预设
    private void LoadTakePhotoDone(AssetItem loadItem)
    {
        if (loadItem.AssetStage == EASSETSTAGE.RESOURCES_OBJECT_LOADED)
        {
            // Only the first asset name is used; the instance is parented under this manager.
            GameObject takePhoto = GameObject.Instantiate((loadItem.AssetObjectDic[loadItem.AssetNameList[0]] as GameObject));
            takePhoto.ReplaceNameWithoutClone();
            takePhoto.transform.SetParent(this.transform);

            ResourcesManager.Instance.UnLoad(loadItem);

            _takePhotoLoadDone = true;
        }
        else
        {
            Debug.LogError("加载拍照预设失败");
            // LaunchBall and ColorPicture end with FixPNG's photo, so the start cannot go on
            // without it.
            Application.Quit();
        }
    }

    private IEnumerator ShowWaitingUI()
    {
        // Incremented before OpenUI, so a callback that runs inside OpenUI still brings the count
        // back to zero and the loop below ends.
        _waitLoadCount++;
        UIManager.Instance.OpenUI(EUITYPE.Waiting, OpenWaitingUICallBack);
        while (_waitLoadCount != 0)
        {
            yield return new WaitForFixedUpdate();
        }
        yield return null;
    }

    private void OpenWaitingUICallBack(UIBase uiBase)
    {
        _waitLoadCount--;
    }


    /// <summary>
    /// Called once a second: at the 60th call seconds go to 0 and minutes to 1, and PassMinute
    /// runs; after 3600 calls the time reads 1 hour, 0 minutes, 0 seconds.
    /// </summary>
    private void CountTime()
    {
        _passedSecond++;
        PassSeond();
        if (_passedSecond >= 60)
        {
            _passedMinute++;
            _passedSecond -= 60;
            PassMinute();
            if (_passedMinute >= 60)
            {
                _passedHour++;
                _passedMinute -= 60;
            }
        }
    }
    private void PassSeond()
    {
    }
    private void PassMinute()
    {
        // The network state is rechecked once per counted minute.
        DeviceManager.Instance.CheckNetworkStage();
    }
  
    private void JumpToStep(int stepIndex)
    {
        // The int is narrowed to ushort first, so 65537 becomes 1 before the enum cast.
        EGAMESTEP toStep = (EGAMESTEP)(ushort)stepIndex;
        Debug.Log("Jump to" + toStep.ToString());
        StartCoroutine(Launch(toStep));
    }
    /// <summary>
    /// false relaunches the current step by its name; true launches the enum value just after it,
    /// so an unrecognised name gives None + 1. Analytics events are sent only for LaunchBall and
    /// CleanUp.
    /// </summary>
    private void RestartOrNextStep(bool isNext)
    {
        if (isNext == false)
        {
            StartCoroutine(Launch(StringToEGAMESTEP(_currentStep.StepName)));

            if (_currentStep.StepName == "LaunchBall")
            {
                UmengHandle.Instance.Event(UmengEvent.Module_1_End_Restart, null);
            }
            else if (_currentStep.StepName == "CleanUp")
            {
                UmengHandle.Instance.Event(UmengEvent.Module_2_End_Restart, null);
            }
        }
        else
        {
            StartCoroutine(Launch(StringToEGAMESTEP(_currentStep.StepName) + 1));
            if (_currentStep.StepName == "LaunchBall")
            {
                UmengHandle.Instance.Event(UmengEvent.Module_1_End_Next, null);
            }
            else if (_currentStep.StepName == "CleanUp")
            {
                UmengHandle.Instance.Event(UmengEvent.Module_2_End_Next, null);
            }
        }
    }
}
