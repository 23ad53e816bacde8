/*
 * Game code calls native features by name through CallFunction. Native replies arrive as string
 * messages to the On methods, which convert them and send framework or UI broadcasts, so listeners
 * never deal with the native layer directly.
 */
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 与手机原生层的接口。调用原生功能用 CallFunction；原生层的回复按名字发给物体 "DeviceEventHandle" 上的公有方法，由它们广播。
    /// 这里不是手机：调用只记日志，CallFunction&lt;T&gt; 返回 default(T)。
    /// </summary>
    public class DeviceEventHandle : MonoSingleton<DeviceEventHandle>
    {
        public void CallFunction(string functionName, params object[] args)
        {
            // string.Join formats each argument with ToString, and a null element appears as empty
            // text.
            Debug.Log("DeviceEventHandle.CallFunction " + functionName + "(" + string.Join(", ", args) + ")");
        }

        public T CallFunction<T>(string functionName, params object[] args)
        {
            CallFunction(functionName, args);
            // Callers of the typed form always get the type's default, e.g. null for string or 0
            // for int.
            return default(T);
        }

        /// <summary>
        /// 网页关闭
        /// </summary>
        public void OnWebViewClosed(string msg)
        {
            // The message text is ignored; only the event is broadcast.
            BroadcastManager.Broadcast((ushort)BroadcastCmd.WebViewClosed);
        }

        /// <summary>
        /// 欢迎视频播放完成
        /// </summary>
        public void OnWelcomeVideoFinished(string msg)
        {
            BroadcastManager.Broadcast((ushort)BroadcastCmd.AppDidFinish);
        }

        /// <summary>
        /// 分享结果，"true" 为成功
        /// </summary>
        public void OnShareResult(string result)
        {
            // Only the exact text "true" counts as success; "True" or any other text broadcasts
            // false.
            BroadcastManager.Broadcast<bool>((ushort)EBROADCASTEVENT_UI.ShareBackKey, result == "true");
        }

        /// <summary>
        /// 设置头像的结果（BabyDataPanel 调 SettingAvaterFormMobile 时指定的回复方法）
        /// </summary>
        public void OnAvaterCallBack(string result)
        {
            BroadcastManager.Broadcast<string>((ushort)BroadcastCmd.AvatarResult, result);
        }

        /// <summary>
        /// 权限申请结果
        /// </summary>
        public void OnRequestPermission(string result)
        {
            BroadcastManager.Broadcast<string>((ushort)BroadcastCmd.RequestPermission, result);
        }
    }
}
