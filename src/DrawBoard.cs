/*
 * Collects balloons onto a drawing board and screenshots it. GetBullet reparents a balloon, gives
 * it a random shape sprite, scales it up by how long the click lasted, and records it.
 * CleanDrawBoard later destroys every recorded balloon. DrawBoardInit must run before GetBullet,
 * because the list is only created there.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class DrawBoard : MonoBehaviour
{
    //气球弹出开始左点
    public Transform TopLeft;
    //气球弹出结束左点
    public Transform BottomLeft;
    //气球弹出开始右点
    public Transform TopRight;
    //气球弹出结束右点
    public Transform BottomRight;
    //气球父节点
    public Transform BulletParent;
    //画画板弹出节点list
    private List<GameObject> _spriteList;
    public Sprite[] ShapeArr;
    private Callback _callback;

    /// <summary>
    /// 画板初始化
    /// </summary>
    public void DrawBoardInit()
    {
        _spriteList = new List<GameObject>();
    }

    /// <summary>
    /// 绘画板弹出动画
    /// </summary>
    /// <param name="bullet">气球</param>
    /// <param name="clickTime">母体界面弹出气球的时间</param>
    /// <param name="callback">绘画板弹出气球动画播完回调</param>
    public void GetBullet(ColorBullet bullet, float clickTime, Callback callback)
    {
        // Only the latest callback is kept. If two balloons are animating at once, both
        // completions call the newer callback.
        _callback = callback;
        bullet.transform.SetParent(BulletParent);
        // The int overload of Random.Range excludes the upper bound, so any index into ShapeArr
        // can be picked. ShapeArr needs at least one sprite.
        int randomType = Random.Range(0, ShapeArr.Length);
        bullet.transform.localScale = Vector3.zero;
        bullet._img.sprite = ShapeArr[randomType];
        bullet._img.SetNativeSize();

        // The grow size is picked by click time: 0.5 gives 0.4, 1.5 gives 0.6, and 3 gives 0.8. A
        // negative time matches no branch, so the balloon stays at zero scale and AniDone never
        // fires, but it is still recorded below.
        if (clickTime >= 0 && clickTime < 1)
        {
            bullet.transform.DOScale(0.4f, 0.3f).OnComplete(AniDone);
        }
        else if (clickTime >= 1 && clickTime < 2)
        {
            bullet.transform.DOScale(0.6f, 0.3f).OnComplete(AniDone);
        }
        else if (clickTime >= 2)
        {
            bullet.transform.DOScale(0.8f, 0.3f).OnComplete(AniDone);
        }
        _spriteList.Add(bullet.gameObject);
    }

    /// <summary>
    /// 动画结束回调
    /// </summary>
    private void AniDone()
    {
        if (_callback != null)
        {
            _callback();
        }
    }

    /// <summary>
    /// 绘画板截图
    /// </summary>
    /// <param name="stayTime">保持时间</param>
    public void ScreenShot(float stayTime)
    {
        // Listeners are told about the screenshot, with the board and hold time, before FixPNG
        // takes the photo.
        BroadcastManager.Broadcast<GameObject, float>((ushort)EBROADCASTEVENT_UI.ScreenShotKey, gameObject, stayTime);
        FixPNG.Instance.TakePhoto(gameObject);
    }

    /// <summary>
    /// 清除绘画板节点
    /// </summary>
    public void CleanDrawBoard()
    {
        // The list is null until DrawBoardInit has run, and cleaning does nothing then.
        if (_spriteList != null)
        {
            for (int i = 0; i < _spriteList.Count; i++)
            {
                Destroy(_spriteList[i]);
            }
            _spriteList.Clear();
        }
    }

}
