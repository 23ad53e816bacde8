/// <summary>
/// UI - 笔刷类型
/// </summary>
public enum EBRUSHCOLORTYPE:int
{
     /// <summary>
     /// Zero is the default, so an unset brush type reads as the rainbow colour.
     /// </summary>
     Rainbown = 0,              //彩虹色
     White,                 //白色
     OneColor,              //任意颜色
}
