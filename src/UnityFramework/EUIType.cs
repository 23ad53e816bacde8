namespace UnityFramework
{
    public enum EUITYPE : int
    {
        /// <summary>
        /// None is zero, the default; the screens follow in order, so new screens go at the end to
        /// keep the numbers of saved or sent values.
        /// </summary>
        None = 0,
        /// <summary>
        /// 主界面
        /// </summary>
        MainMenu,

        /// <summary>
        /// 等待画面
        /// </summary>
        Waiting,
        /// <summary>
        /// 加载黑屏画面
        /// </summary>
        Loading,

        /// <summary>
        /// 保龄球
        /// </summary>
        LaunchBall,
        /// <summary>
        /// 打扫房间
        /// </summary>
        CleanUp,
        /// <summary>
        /// 涂色图片界面
        /// </summary>
        ColorPicture,

        /// <summary>
        /// 弹出窗口
        /// </summary>
        TipWindow,
        /// <summary>
        /// 设置
        /// </summary>
        Setting,
        /// <summary>
        /// 家长锁
        /// </summary>
        ParentLock,
        /// <summary>
        /// 家长锁与界面切换
        /// </summary>
        Rest,
        /// <summary>
        /// 画作记录
        /// </summary>
        ColorAlbum,
        /// <summary>
        /// 分享界面
        /// </summary>
        SharePanel,
        /// <summary>
        /// 动画界面，我的城市
        /// </summary>
        AnimaCity,
        /// <summary>
        /// 发现界面
        /// </summary>
        Discovery,

        /// <summary>
        /// 过场直接放图片
        /// </summary>
        Transition,

        /// <summary>
        /// 开始广告页
        /// </summary>
        StartAd,

        /// <summary>
        /// 下载应用
        /// </summary>
        DownloadApk,

        /// <summary>
        /// 提示广告登陆
        /// </summary>
        TipAd,

        /// <summary>
        /// 绘图步骤解锁
        /// </summary>
        UnLock,

        /// <summary>
        ///更多应用
        /// </summary>
        MoreApp,

        /// <summary>
        /// 动感--抠蛋
        /// </summary>
        Characteristic,
    }
}
