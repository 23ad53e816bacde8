using UnityEngine;
using System.Collections;

/// <summary>
/// 游戏步骤接口
/// </summary>
public interface IGameStep
{
    /// <summary>
    /// 初始化
    /// </summary>
    void Init();

    /// <summary>
    /// 准备工作，加载资源Prefab、音频、预置物件
    /// 客户端需要运行的主体游戏加载时间等，需要IEnumerator，手机端真机测试可跳过该函数过场，直接运行完成，由显示本身决定时间长短。
    /// </summary>
    IEnumerator Prepare(object customPar = null);

    /// <summary>
    /// 资源的释放
    /// </summary>
    void ReleaseAsset();

    /// <summary>
    /// 开始步骤
    /// </summary>
    void BeginStep();

    /// <summary>
    /// 退出步骤
    /// </summary>
    void QuitStep(bool isRestart = false);

    /// <summary>
    /// 完成时逻辑
    /// </summary>
    void Finish();

    /// <summary>
    /// 点击时触发该函数
    /// </summary>
    /// <param name="clickPos"></param>
    void OnClick(Vector2 clickPos);

    /// <summary>
    /// 按下时触发该函数
    /// </summary>
    /// <param name="clickPos"></param>
    void OnPress(Vector2 clickPos);

    /// <summary>
    /// 弹起时触发该函数
    /// </summary>
    /// <param name="clickPos"></param>
    void OnTouchUp(Vector2 clickPos);
}
