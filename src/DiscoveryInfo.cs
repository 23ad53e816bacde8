/// <summary>
/// Discovery-page entry: the base record plus an InsideUrl string.
/// </summary>
public class DiscoveryInfo : RecommendInfo
{
    //点击跳转的图片
    public string InsideUrl;
}
