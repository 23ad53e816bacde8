using UnityEngine;

/// <summary>
/// 表现层事件
/// </summary>
public enum EBROADCASTEVENT_UI : ushort
{
    /// <summary>
    /// UI events start at 1000 and game events at 2000 so the two ranges do not share a ushort id;
    /// about 30 UI entries are used, leaving room below 2000.
    /// </summary>
    DisplayPlayGameBtnKey = 1000,//是否显示游戏开始按钮
    UILoading_SetProgress,
    UILoading_CloseWhenProgressFilled,
    OpenBigImgPanelKey,//打开大图面板

    ShareBackKey,//分享截图完成

    ParentLockResult,//家长锁的结果
    UIRestPanelClosed,//休息界面关闭 

    ColorAlbum_ReceiveSavedPicKey,//接收本地涂色作品的保存图

    /// <summary>
    /// Members take the next number in order, so inserting one in the middle shifts every id after
    /// it; new events go at the end.
    /// </summary>
    LaunchBallStep_HomeBtnClick,//保龄球啪啪爆-返回按钮

    CleanUpStep_HomeBtnClick,//动感泰迪-返回按钮

    PictureStep_HomeBtnClick,//大眼怪打怪兽-返回按钮
    PictureStep_ChoosePicture,//大眼怪选择图片
    PictureStep_ReturnBtnClick,//返回按钮事件，使函数在选图界面和创作界面之间切换。
    PictureStep_TakePhotoBtnClick,//拍摄按钮事件，使函数调用相机拍摄。
    PictureStep_ColorChange,//选择颜色。
    PictureStep_ToolChange,//选择工具。
    PictureStep_TagChange,//选择贴图。
    PictureStep_PopWin,//十秒钟解锁弹窗
    PictureStep_GetTime,//获取剩余解锁时间
    PictureStep_UnLock,//解锁十秒钟
    PictureStep_PlayAudio,//播放音效。
    PictureStep_UIAble,//保存按钮在截屏过程中不可用。
    PictureUnlock,//解锁大眼怪资源。
    ScreenShotKey,//截屏

    Discovery_TablePage,//发现界面 切换页面

    DownLoadApkCheckDone,//下载另一款apk
}

/// <summary>
/// 游戏逻辑层事件
/// </summary>
public enum EBROADCASTEVENT_GAME : ushort
{
    /// <summary>
    /// Game events count up from 2000; keep them below 65535, the ushort limit.
    /// </summary>
    LaunchBallScheduleKey = 2000,//保龄球啪啪爆进度条
    LaunchBallScreenShotKey,//保龄球截屏
    LaunchBallStep_ScreenShotOver,//保龄球截屏完成

    ColorPictureScreenShotKey,//涂色截屏
    ColorPicture_ScreenShotOver,//涂色截屏完成
    ColorPictureMask,//涂色遮罩
    ColorPictureCoinCount,//显示涂色金币上的数字
    ColorPictureShowCoin,//显示金币需要提示
    ColorPictureMoveCoin,//金币飞到左上角
    ColorPictureTime,//涂色计时
    ColorPictureGuideFirst,//涂色教程，第一步
    ColorPictureResetGuideTime,//重置涂色界面的引导时间，增大时间，减少干扰。
    ColorPictureHideUI,//涂色界面隐藏UI

    CleanUpOver,//清理打扫完成
    CleanUpScheduleKey,//清理打扫的进度控制

    RequestAdData,//请求广告资源

    /// <summary>
    /// GoStep moves on in order, while JumpToStep goes straight to a given step.
    /// </summary>
    GoStep,//走步骤
    JumpToStep,//跳转步骤
    RestartOrNextStep,//重新开始或下一个

    ChangePaintTexture,//更换涂鸦贴图

    SpawnTag,//喷射各种贴图
}

/// <summary>
/// 测试
/// </summary>
public enum EBROADCASTEVENT_Test : ushort
{
    /// <summary>
    /// Test events start at zero, so their ids overlap the other event ranges numerically and are
    /// only kept apart by the enum type.
    /// </summary>
    GuestApper = 0,
    ReplayWelcomeTalk,
}
