/// <summary>
/// Share data: two QR picture URLs plus the inherited title, link and picture.
/// </summary>
public class ShareInfo : RecommendInfo
{
    public string DownLoadQRURL;  //下载二维码URL
    public string WechatQRURL;    //微信二维码URL
}
