/*
 * Declares the background type enum, with one Normal value, and the main character state enum.
 */
using UnityEngine;
using UnityFramework;
using DG.Tweening;
using Umeng;

//背景类型
public enum BgType
{
    Normal = 0,//普通背景
}

//主角状态
public enum CharState
{
    WalkFront = 0,
    Expect,
    Wait,
    Happy,
    WalkBack,
}
