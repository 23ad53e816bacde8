/// <summary>
/// 统计事件
/// </summary>
public enum UmengEvent
{
    /// <summary>
    /// 第一次进入引导密码  首页_点击动画
    /// </summary>
	homepage_Animation,
    /// <summary>
    /// 第一次进入引导密码  首页_点击发现
    /// </summary>
	homepage_Find,

    /// <summary>
    /// 首页_设置齿轮图标
    /// </summary>
	home_setting_icon,

    /// <summary>
    /// 首页_设置二级界面_齿轮图标-关闭
    /// </summary>
	home_setting_close,

    /// <summary>
    /// 页_设置二级界面_齿轮图标-几何星球
    /// </summary>
	home_setting_geome,
    /// <summary>
    /// 页_设置二级界面_点赞
    /// </summary>
	home_setting_1,
    /// <summary>
    /// 页_设置二级界面_推荐APP
    /// </summary>
	home_setting_2,
    /// <summary>
    /// 页_设置二级界面_我的魔法世界按钮
    /// </summary>
	home_setting_2_information,
    /// <summary>
    /// 页_设置二级界面_我的魔法作品按钮
    /// </summary>
	home_setting_2_Mywork,
    /// <summary>
    /// 页_设置二级界面_挑战时间
    /// </summary>
	home_setting_3,
    /// <summary>
    /// 首页_设置二级界面_投诉0建议
    /// </summary>
	home_setting_4,
    /// <summary>
    /// 首页_设置二级界面_挑战时间按钮
    /// </summary>
	option_time_1,
	/// <summary>
	/// The numbered time options, like the one above, follow the order in which the buttons appear.
	/// </summary>
	option_time_2,
	option_time_3,
	option_time_4,
	option_time_5,
    /// <summary>
    /// 首页_设置二级界面_分享
    /// </summary>
	home_setting_5,
    /// <summary>
    /// 首页_设置二级界面_分享选择
    /// </summary>
	home_setting_6,

    /// <summary>
    /// 首页_设置二级界面_分享选择微信
    /// </summary>
	home_setting_6_WeChat,
    /// <summary>
    /// 首页_设置二级界面_分享选择微信朋友圈
    /// </summary>
	home_setting_6_Moments,
    /// <summary>
    /// 首页_设置二级界面_分享选择QQ
    /// </summary>
	home_setting_6_QQ,
    /// <summary>
    /// 首页_设置二级界面_分享选择QQ空间
    /// </summary>
	home_setting_6_Qzone,

    /// <summary>
    /// 首页_点击我的作品
    /// </summary>
	homepage_Mywork,
    /// <summary>
    /// 保存作品
    /// </summary>
	Mywork_Saveworks,
    /// <summary>
    /// 朋友圈
    /// </summary>
	Mywork_Moments,
    /// <summary>
    /// 微信
    /// </summary>
	Mywork_WeChat,
    /// <summary>
    ///　QQ
    /// </summary>
	Mywork_QQ,
    /// <summary>
    /// QQ空间
    /// </summary>
	Mywork_Qzone,


    /// <summary>
    /// 休息界面_是
    /// </summary>
	Rest_Popup_Y,
    /// <summary>
    /// 休息界面_否
    /// </summary>
	Rest_Popup_N,
    /// <summary>
    /// 休息界面_关闭
    /// </summary>
	Rest_Close,

    /// <summary>
    /// 绘图模块_动感泰迪
    /// </summary>
	homepage_Module_1,
    /// <summary>
    /// 动感泰迪_返回
    /// </summary>
	Module_1_Return,
    /// <summary>
    /// 动感泰迪_首页
    /// </summary>
	Module_1_Home,
    /// <summary>
    /// 动感泰迪_照相机
    /// </summary>
	Module_1_Camera,
    /// <summary>
    /// 动感泰迪_重新开始
    /// </summary>
	Module_1_End_Restart,
    /// <summary>
    /// 动感泰迪_下一关
    /// </summary>
	Module_1_End_Next,
    /// <summary>
    /// 动感泰迪_关闭
    /// </summary>
	Module_1_End_Close,
    /// <summary>
    /// 绘图模块_保龄球啪啪爆
    /// </summary>
	homepage_Module_2,
    /// <summary>
    /// 保龄球啪啪爆_返回
    /// </summary>
	Module_2_Return,
    /// <summary>
    /// 保龄球啪啪爆_首页
    /// </summary>
	Module_2_Home,
    /// <summary>
    /// 保龄球啪啪爆_重新开始
    /// </summary>
	Module_2_End_Restart,
    /// <summary>
    /// 保龄球啪啪爆_下一关
    /// </summary>
	Module_2_End_Next,
    /// <summary>
    /// 保龄球啪啪爆_关闭
    /// </summary>
	Module_2_End_Close,
    /// <summary>
    /// 绘图模块_大眼怪打怪兽
    /// </summary>
	homepage_Module_3,
    /// <summary>
    /// 大眼怪打怪兽：选图界面_返回
    /// </summary>
	Module_3_S1_Return,
    /// <summary>
    /// 大眼怪打怪兽：选图界面_首页TIPS
    /// </summary>
	Module_3_S1_Home,
    /// <summary>
    /// 大眼怪打怪兽_涂色界面_返回
    /// </summary>
	Module_3_S2_Return,
    /// <summary>
    /// 大眼怪打怪兽_涂色界面_拍照
    /// </summary>
	Module_3_S2_Camera,
    /// <summary>
    /// 大眼怪打怪兽_涂色界面_铅笔按键
    /// </summary>
	Module_3_S2_T1,
    /// <summary>
    /// 大眼怪打怪兽_涂色界面_激光笔
    /// </summary>
	Module_3_S2_T2,
    /// <summary>
    /// 大眼怪打怪兽_涂色界面_彩虹笔
    /// </summary>
	Module_3_S2_T3,
    /// <summary>
    /// 大眼怪打怪兽_涂色界面_涂漆
    /// </summary>
	Module_3_S2_T4,
    /// <summary>
    /// 大眼怪打怪兽_涂色界面_橡皮擦
    /// </summary>
	Module_3_S2_T5,
    /// <summary>
    /// 大眼怪打怪兽_涂色界面_仙女棒
    /// </summary>
	Module_3_S2_T6,
    /// <summary>
    /// 大眼怪打怪兽_涂色界面_选择图片
    /// </summary>
	Module_3_Picture,
}
