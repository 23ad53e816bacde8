/// <summary>
/// 绘图工具类型
/// </summary>
public enum ETOOLNAME : int
{
    /// <summary>
    /// Numbered from zero in toolbar order; stored or sent values change if a tool is inserted.
    /// </summary>
    ThickPen=0, //粗笔
    ThinPen,    //细笔
    Paint,      //涂漆
    DazzlePen,  //炫彩笔
    Eraser,     //橡皮擦
    Rainbow,    //彩虹
    Seal       //印章
};
