/*
 * Bootstraps the app as a persistent singleton. Awake keeps the object across scene loads, fixes
 * landscape orientation and sets a 60 fps target. Start then runs a launch coroutine that starts
 * the managers in sequence and waits for the config and game managers to finish. At the end it
 * hands off to a native welcome video on iOS and Android, or broadcasts AppDidFinish on other
 * platforms.
 */
using System.Collections;
using UnityEngine;
using UnityFramework;

/// <summary>
/// Client
/// 应用程序入口
/// </summary>
public class Client : MonoSingleton<Client>
{
    #region 私有构造
    private Client() { }
    #endregion

    public enum ClientMode
    {
        Developing,
        QA,
        Release,
        LocalMode
    }

    public ClientMode mode = ClientMode.Developing;

    /// <summary>
    /// Unity:Awake -> [Script lifecycle flowchart](https://docs.unity3d.com/Manual/ExecutionOrder.html)
    /// </summary>
    private void Awake()
    {
        gameObject.AddComponent<DontDestroyOnLoad>();
        mInstance = this;
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Application.targetFrameRate = 60;
    }

    private void Start()
    {
        CoroutineManager.Instance.StartCoroutine( ApplicationDidFinishLaunching() );
    }

    private IEnumerator ApplicationDidFinishLaunching()
    {
        // Only Developing mode turns on file logging. QA, Release and LocalMode skip it.
        if ( mode == ClientMode.Developing )
        {
            //初始化Log到文件模块
            ULog.Instance.Init();
            // 记录ULog的内容在Console中输出
            ULogConsole.Instance.Log();
        }

        BroadcastManager.CleanUp();

        // 初始化设备管理器
        DeviceManager.Instance.Log();

        // 初始化配置管理器
        yield return ConfigManager.Instance.Init();
        //Channel 
        ConfigManager.Instance.Channel = "小米";

        // 初始化资源管理器
        ResourcesManager.Instance.Log();

        // 初始化游戏管理器
        yield return GameManager.Instance.Init();
        
        // 判断当前平台是否为安卓和IOS
        if ( Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            // On iOS and Android this method sends no AppDidFinish broadcast; the only step is the
            // native ShowWelcomeVideo call.
            DeviceEventHandle.Instance.CallFunction( "ShowWelcomeVideo" );
        }
        else
        {
            BroadcastManager.Broadcast((ushort)BroadcastCmd.AppDidFinish);
        }
    }
}
