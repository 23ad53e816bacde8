/// <summary>
/// URL here hides the inherited RecommendInfo.URL field.
/// </summary>
public class VerUpInfo : RecommendInfo
{
    public string URL;      //接口地址
    public string Version;  //对应版本
    public bool Force;      //是否强制更新
    public string Intro;    //介绍
}
