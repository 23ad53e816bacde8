//设置的效果类型
public enum SettingChildPanelType
{
	/// <summary>
	/// None is the default, meaning no child panel is open.
	/// </summary>
	None,							//空
	PersonCenter,               //个人中心
	AboutUs,						//关于我们
	FeedBack,						//意见反馈
	Setting,                     //设置
	RecFriend,					//推荐给朋友
	RecApp,						//推荐小伙伴一起玩
}
