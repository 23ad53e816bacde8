/// <summary>
/// Navigation entry; isshow comes from "1".
/// </summary>
public class NavInfo : RecommendInfo
{
    public bool isshow;  //是否显示  只显示一个
}
