/*
 * A lazily created singleton that forwards share requests to the native side. Each method passes
 * its own name and its arguments, unchanged and in order, to DeviceEventHandle.CallFunction, so
 * the argument order must match what the native function of that name expects. No method returns a
 * result: the outcome arrives later through DeviceEventHandle.OnShareResult as a ShareBackKey
 * broadcast.
 */
using UnityFramework;

/// <summary>
/// Sharing to WeChat, WeChat Moments, QQ and QZone is done by the phone; each call goes to the
/// phone function of the same name. The result comes back through DeviceEventHandle.
/// </summary>
public class ShareTool
{
    private static ShareTool _instance;

    public static ShareTool Instance
    {
        get
        {
            // The instance is created on the first read of Instance and reused after that.
            if (_instance == null)
                _instance = new ShareTool();
            return _instance;
        }
    }

    public void ShareWebToWeChat(string text, string imageUrl, string url)
    {
        DeviceEventHandle.Instance.CallFunction("ShareWebToWeChat", text, imageUrl, url);
    }

    public void ShareWebToWeChatMoments(string text, string imageUrl, string url)
    {
        DeviceEventHandle.Instance.CallFunction("ShareWebToWeChatMoments", text, imageUrl, url);
    }

    public void ShareWebToQQ(string text, string title, string imageUrl, string url)
    {
        DeviceEventHandle.Instance.CallFunction("ShareWebToQQ", text, title, imageUrl, url);
    }

    public void ShareWebToQZone(string text, string title, string imageUrl, string url)
    {
        DeviceEventHandle.Instance.CallFunction("ShareWebToQZone", text, title, imageUrl, url);
    }

    public void ShareImageToWeChat(string text, string imagePath)
    {
        DeviceEventHandle.Instance.CallFunction("ShareImageToWeChat", text, imagePath);
    }

    public void ShareImageToWeChatMoments(string text, string imagePath)
    {
        DeviceEventHandle.Instance.CallFunction("ShareImageToWeChatMoments", text, imagePath);
    }

    /// <summary>
    /// Unlike the web variants, the title comes last here, after the image path.
    /// </summary>
    public void ShareImageToQQ(string text, string imagePath, string title)
    {
        DeviceEventHandle.Instance.CallFunction("ShareImageToQQ", text, imagePath, title);
    }

    public void ShareImageToQZone(string text, string imagePath, string title)
    {
        DeviceEventHandle.Instance.CallFunction("ShareImageToQZone", text, imagePath, title);
    }
}
