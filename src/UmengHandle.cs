using System.Runtime.InteropServices;
using UnityEngine;
using UnityFramework;

public class UmengHandle
{
    private static string AppKey = "YOUR_UMENG_APPKEY";

    private static UmengHandle _instance;

    public static UmengHandle Instance
    {
        get
        {
            if ( _instance == null )
            {
                _instance = new UmengHandle();
            }
            return _instance;
        }
    }

    [DllImport("__Internal")]
    private static extern void _InitWithAppkey( string appkey, string channel );

    [DllImport( "__Internal" )]
    private static extern void _SetEvent( string key, string value );

    /// <summary>
    /// 友盟应用初始化
    /// </summary>
    public void Init()
    {
        //如果为测试模式 不接入统计
        if ( ConfigManager.Instance.Channel.Equals( "测试" ) && Client.Instance.mode == Client.ClientMode.Release )
        {
            return;
        }
#if UNITY_IPHONE && !UNITY_EDITOR
        UmengHandle._InitWithAppkey(UmengHandle.AppKey,ConfigManager.Instance.Channel);
#else
        DeviceEventHandle.Instance.CallFunction( "UmengInit", AppKey, ConfigManager.Instance.Channel );
#endif
        Umeng.Analytics.Start();
    }

    public void Event( UmengEvent eventId, string value = null )
    {
        Debug.Log("UmengHandle eventId = " + eventId.ToString());
        if ( value == null )
        {
            Umeng.Analytics.Event( eventId.ToString() );
        }
        else
        {
            Umeng.Analytics.Event( eventId.ToString() , value );
        }
    }
}
