//网络模块的显示类型
public enum NETWORKSTATE
{
	/// <summary>
	/// None is the default value, meaning no marker is shown.
	/// </summary>
	None,
	New,
	Hot,
	Rec,
}

public enum NETWORKSAVEKEY : int
{
	/// <summary>
	/// Used as indexes for saved network data; keep the order so existing saved keys still line up.
	/// </summary>
	startAd = 0,        //开始广告页
	discoveryAd,        //发现广告页
	discovery,          //发现网络信息
	parentCenterAd,     //家长中心广告页
	parentCenter,       //家长中心网络信息
	share,              //分享信息
}
