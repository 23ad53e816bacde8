using UnityEngine;

internal enum RestState
{
	/// <summary>
	/// UnCount, the default, means the rest timer has not been started.
	/// </summary>
	UnCount,							//未开启
	StateNormal,						//正常状态
	StateWait,							//警告（有页面在使用而未完成使用）
	StateRest,							//已超过时间，休息状态 
}

internal enum SendState
{
	/// <summary>
	/// None means nothing has been sent yet; it is different from Failed.
	/// </summary>
	None,
	Failed,							//发送失败
	Success,							//发送成功
}
