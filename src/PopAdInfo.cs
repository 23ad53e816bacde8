/// <summary>
/// Pop-up ad with its time and count.
/// </summary>
public class PopAdInfo : RecommendInfo
{
    public string imagetype; //图片类型
    public float time;  //弹出时间
    public int number;  //弹出次数
}
