namespace UnityFramework
{
    /// <summary>
    /// 框架与设备事件（游戏事件见 EBROADCASTEVENT，从1000开始）
    /// </summary>
    public enum BroadcastCmd : ushort
    {
        /// <summary>
        /// These ids share one dictionary with game events from 1000, so values here must stay
        /// below 1000.
        /// </summary>
        NetWorkTypeChanged = 2,//网络状态改变 (ENETWORKTYPE 旧, ENETWORKTYPE 新)
        WebViewClosed = 3,//网页关闭
        AppFocusOrPause = 4,//应用获得/失去焦点 (bool)
        AppDidFinish = 5,//启动完成/欢迎视频播放完成
        AvatarResult = 6,//头像结果 (string)
        RequestPermission = 7,//权限请求结果 (string)
        RestTimeSaved = 8,//保存的休息时间 (int 秒)
        PlayMosquitoMusic = 9,//(bool)
        PaintTimerSwitch = 10,//作画计时开关 (bool)
    }
}
