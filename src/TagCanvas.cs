/*
 * A stamp tag placed on the drawing shape. Painter positions it through one of two OnInit
 * overloads. Pressing it with the stamp tool stamps another tag at that point, and pressing it
 * with the eraser hides it, which returns it to Painter's reuse pool.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityFramework;

public class TagCanvas : CanvasBase, IPointerDownHandler, IPointerUpHandler
{
    private Painter _painter;

    private void Start()
    {
        // The Painter is looked up in Start, so pointer handlers need Start to have run first.
        _painter = Object.FindObjectOfType<Painter>();
    }

    /// <summary>
    /// 不会触发rectTransform.SetParent（Canvas）
    /// </summary>
    /// <param name="s"></param>
    /// <param name="pos"></param>
    public void OnInit(Sprite s, Vector2 pos)
    {
        _canvasBase.sprite = s;
        // Last sibling order puts the newest stamp above earlier ones.
        _canvasBase.rectTransform.SetAsLastSibling(); //显示在最上
        _canvasBase.rectTransform.localPosition = new Vector3(pos.x, pos.y, 0);
    }

    /// <summary>
    /// 有rectTransform.SetParent
    /// </summary>
    /// <param name="s"></param>
    /// <param name="pos"></param>
    /// <param name="parent"></param>
    public void OnInit(Sprite s, Vector2 pos, RectTransform parent)
    {
        _canvasBase.sprite = s;
        _canvasBase.rectTransform.SetParent(parent);
        _canvasBase.rectTransform.SetAsLastSibling(); //显示在最上
        _canvasBase.rectTransform.localPosition = new Vector3(pos.x, pos.y, 0);
        _canvasBase.rectTransform.localScale = Vector3.one;
        // New tags get unit scale and a fixed 72x72 size.
        _canvasBase.rectTransform.sizeDelta = new Vector2(72, 72);
    }

    /// <summary>
    /// 鼠标按下
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData)
    {
        // Stamping over an existing tag places a new tag on top.
        if(_painter.Brush.ToolName == ETOOLNAME.Seal)
        {
            BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_GAME.SpawnTag, eventData.position);
        }
        else if(_painter.Brush.ToolName == ETOOLNAME.Eraser)
        {
            // Hiding rather than destroying lets Painter.SpawnTag reuse the tag.
            gameObject.SetActive(false);
        }
        
        // Any press on a tag resets the guide timer, whatever the tool.
        BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_GAME.ColorPictureResetGuideTime, false);
    }

    /// <summary>
    /// 鼠标抬起
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerUp(PointerEventData eventData)
    {
        
    }
}
