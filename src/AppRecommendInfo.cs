/*
 * Data holders for recommended apps: AppRecommend groups a subtitle, a show count and its entries,
 * while App adds a network state and package name.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppRecommend : RecommendInfo
{
    public string SubTitle;
    public int ShowNumber;
    public List<RecommendInfo> Apps;

    public AppRecommend(string subTit, int showNum)
    {
        SubTitle = subTit;
        ShowNumber = showNum;
        Apps = new List<RecommendInfo>();
    }
}


public class App : RecommendInfo
{
    public NETWORKSTATE state;  //状态

    public string packageName;
}
