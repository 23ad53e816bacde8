/// <summary>
/// 通用回调（全局，供没有 using UnityFramework 的脚本使用）
/// </summary>
public delegate void Callback();
public delegate void Callback<T>(T arg);
public delegate void Callback<T1, T2>(T1 arg1, T2 arg2);
