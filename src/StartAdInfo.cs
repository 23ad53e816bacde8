/// <summary>
/// Start-page ad with picture URLs in small, middle and big sizes.
/// </summary>
public class StartAdInfo : RecommendInfo
{
    public string SmallPicURL;      //启动，小图URL
    public string MiddlePicURL;     //启动，中图URL
    public string BigPicURL;        //启动，大图URL
}
