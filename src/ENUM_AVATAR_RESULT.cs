/// <summary>
/// 截图类型
/// </summary>
public enum ENUM_AVATAR_RESULT : int
{
    /// <summary>
    /// Values are explicit, so they can be matched against result codes from outside; zero, the
    /// default, means failure.
    /// </summary>
    eResult_Failed = 0,                  //截图失败
    eResult_Camera = 1,                  //相机
    eResult_Picture = 2,                 //图片
    eResult_Cancel = 3,                  //取消
    eResult_Success = 4,                 //成功
    eResult_Finish = 5,                  //完成
};
