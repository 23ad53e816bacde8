using UnityEngine;

/// <summary>
/// 数据代理类型
/// </summary>
public enum EPROXYTYPE
{
    /// <summary>
    /// Values are implicit from zero, so a new proxy type goes at the end to keep the existing
    /// numbers.
    /// </summary>
    ProxyPlayer,//玩家基础数据代理
    ProxyGame,//游戏数据代理
    ProxyNetData,//玩家数据代理
}
