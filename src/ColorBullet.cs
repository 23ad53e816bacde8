/*
 * Plays a balloon's fly-out: BulletGoOff places the image at a start point, shows it, moves it to
 * an end point while it grows, tints it, and hands the balloon back to the caller when the move
 * finishes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Title:气球脚本
/// </summary>
public class ColorBullet : MonoBehaviour
{
    //气球图片
    public Image _img;
    //点击动画播完回调
    private Callback<ColorBullet> _callBack;

    /// <summary>
    /// 气球弹出动画
    /// </summary>
    /// <param name="fromPos">起始位置</param>
    /// <param name="toPos">终点位置</param>
    /// <param name="color">颜色</param>
    /// <param name="callBack">点击动画播完回调</param>
    public void BulletGoOff(Vector3 fromPos, Vector3 toPos, Color color, Callback<ColorBullet> callBack)
    {
        // A null callback keeps the one stored from an earlier call, so a reused balloon still
        // reports to its previous owner.
        if (callBack != null)
        {
            _callBack = callBack;
        }
        transform.position = fromPos;
        gameObject.SetActive(true);
        // Starting from zero scale, the balloon grows to 0.1 over the same 0.5 seconds as the
        // move. Only the move tween triggers GoOffOver.
        transform.localScale = Vector3.zero;
        transform.DOMove(toPos, 0.5f).OnComplete(GoOffOver);
        transform.DOScale(0.1f, 0.5f);
        _img.color = color;
    }

    /// <summary>
    /// 动画播完回调
    /// </summary>
    private void GoOffOver()
    {
        if (_callBack != null)
        {
            _callBack(this);
        }
    }

}
