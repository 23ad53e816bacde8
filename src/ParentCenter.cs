/// <summary>
/// Parent-center entry: the base record plus an Icon image string.
/// </summary>
public class ParentCenter : RecommendInfo
{
    public string Icon; //头像
}
