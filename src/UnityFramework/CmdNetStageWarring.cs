/*
 * Player-facing network messages: a check of current reachability, a retry/cancel tip window, and
 * native toasts chosen by the new network type.
 */
using UnityFramework;

/// <summary>
/// 网络状态提示：无网络提示窗（UITipWindow）和手机 Toast
/// </summary>
public static class CmdNetStageWarring
{
    /// <summary>
    /// 有网络时为真
    /// </summary>
    public static bool CheckNetStage()
    {
        return DeviceManager.Instance.NetworkStage != ENETWORKTYPE.None;
    }

    /// <summary>
    /// 打开无网络提示窗；点 "重试" 或 "取消" 先关窗，再调用对应回调
    /// </summary>
    public static void ShowNoneNetWorkTipWindow(Callback retryCallback = null, Callback cancelCallback = null)
    {
        // The window is filled in through the OpenUI callback. Each button closes it through
        // CloseUI, passing the caller's callback, which may be null.
        UIManager.Instance.OpenUI(EUITYPE.TipWindow, delegate (UIBase ui)
        {
            ((UITipWindow)ui).SetData(BgType.Normal, "网络连接失败", "重试", "取消",
                delegate { UIManager.Instance.CloseUI(EUITYPE.TipWindow, retryCallback); },
                delegate { UIManager.Instance.CloseUI(EUITYPE.TipWindow, cancelCallback); },
                "请检查网络设置后重试");
        });
    }

    public static void ShowToast(string message)
    {
        DeviceEventHandle.Instance.CallFunction("MakeToast", message);
    }

    /// <summary>
    /// 网络类型改变时提示
    /// </summary>
    public static void NetworkStageChangedToast(ENETWORKTYPE lastStage, ENETWORKTYPE currentStage)
    {
        // Nothing is shown when the type has not changed, and a change to any value not listed in
        // the switch also shows nothing.
        if (lastStage == currentStage)
        {
            return;
        }
        switch (currentStage)
        {
            case ENETWORKTYPE.None:
                ShowToast("网络已断开");
                break;
            case ENETWORKTYPE.Mobile:
                ShowToast("当前为移动网络，请注意流量");
                break;
            case ENETWORKTYPE.WIFI:
                ShowToast("已连接WiFi");
                break;
        }
    }
}
