/*
 * Shared brush state for all paint canvases and the stamp tool. Canvases read Brush and the
 * Pressed flag, and register themselves as current for the length of a stroke, so only one stroke
 * runs at a time. UI code sets the tool, colour, texture and stamp sprite through the setters.
 * SpawnTag places stamp tags inside the shape rect, reusing hidden tags before creating new ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityFramework;


/// <summary>
/// 作画
/// </summary>
public class Painter : MonoBehaviour
{
    public Brush Brush;
    /// <summary>
    /// All canvases share this flag, so a press on a second canvas is ignored until release.
    /// </summary>
    public bool Pressed { get; set; }

    private PaintCanvas _curCanvas;
    private readonly List<TagCanvas> _tagList = new List<TagCanvas>();
    private RectTransform _shapeTrans;
    private Camera _camera;

    private void Awake()
    {
        _camera = GameManager.Instance.GameCamera();
    }

    private void OnEnable()
    {
        Brush.OnInit();
    }

    /// <summary>
    /// 比较画布
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    public bool CompareCanvas(GameObject go)
    {
        // A null object, one without a PaintCanvas, or no current canvas all give false.
        if(!go){ return false; }

        PaintCanvas canvas = go.GetComponent<PaintCanvas>();
        if (!canvas) { return false; }

        return canvas == _curCanvas;
    }

    /// <summary>
    /// 设置图形画布transform
    /// </summary>
    /// <param name="shape"></param>
    public void SetShapeTrans(RectTransform shape)
    {
        _shapeTrans = shape;
    }

    /// <summary>
    /// 设置画布
    /// </summary>
    /// <param name="canvas"></param>
    public void SetCurCanvas(PaintCanvas canvas)
    {
        _curCanvas = canvas;
    }

    /// <summary>
    /// 设置笔刷颜色
    /// </summary>
    /// <param name="col"></param>
    public void SetBrushColor(Color col)
    {
        Brush.Color = col;
    }

    /// <summary>
    /// 彩虹笔更换颜色
    /// </summary>
    public void ChangeRainbowColor()
    {
        Brush.ChangeRainbowColor();
    }

    /// <summary>
    /// 设置笔刷工具
    /// </summary>
    /// <param name="toolName"></param>
    public void SetBrushToolName(ETOOLNAME toolName)
    {
        // The tool sound and an analytics event are sent only when the tool actually changes.
        // DazzlePen sends no event.
        if (Brush.ToolName != toolName)
        {
            BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_UI.PictureStep_PlayAudio, "tool", true);
            switch (toolName)
            {
                case ETOOLNAME.ThickPen:
                    UmengHandle.Instance.Event(UmengEvent.Module_3_S2_T1, null);
                    break;
                case ETOOLNAME.ThinPen:
                    UmengHandle.Instance.Event(UmengEvent.Module_3_S2_T2, null);
                    break;
                case ETOOLNAME.Eraser:
                    UmengHandle.Instance.Event(UmengEvent.Module_3_S2_T3, null);
                    break;
                case ETOOLNAME.Paint:
                    UmengHandle.Instance.Event(UmengEvent.Module_3_S2_T4, null);
                    break;
                case ETOOLNAME.DazzlePen:
                    break;
                case ETOOLNAME.Rainbow:
                    UmengHandle.Instance.Event(UmengEvent.Module_3_S2_T5, null);
                    break;
                case ETOOLNAME.Seal:
                    UmengHandle.Instance.Event(UmengEvent.Module_3_S2_T6, null);
                    break;
            }
        }
        // The tool is assigned even when unchanged.
        Brush.ToolName = toolName;
    }

    /// <summary>
    /// 设置笔刷贴图
    /// </summary>
    /// <param name="tex"></param>
    public void SetBrushTexture(Texture tex)
    {
        Brush.Texture = tex;
    }

    /// <summary>
    /// 设置笔刷颜色类型
    /// </summary>
    /// <param name="type"></param>
    public void SetBrushColorType(EBRUSHCOLORTYPE type)
    {
        Brush.ColType = type;
    }

    /// <summary>
    /// 设置笔刷是否可拖动
    /// </summary>
    /// <param name="isOn"></param>
    public void SetBrushCanDrag(bool isOn)
    {
        Brush.CanDrag = isOn;
    }

    /// <summary>
    /// 盖章功能设置贴纸
    /// </summary>
    /// <param name="sprite"></param>
    public void SetBrushTagSprite(Sprite sprite)
    {
        Brush.TagSprite = sprite;
    }

    /// <summary>
    /// 贴纸生成
    /// </summary>
    /// <param name="screenPos"></param>
    public void SpawnTag(Vector2 screenPos)
    {
        // SpawnTag needs both a stamp sprite and a shape rect set earlier through
        // SetBrushTagSprite and SetShapeTrans.
        if(Brush.TagSprite == null)
        {
            Debug.LogError("贴纸不存在，请检查");
            return;
        }
        if(_shapeTrans == null)
        {
            Debug.LogError("图形节点画布不存在，请检查");
            return;
        }

        Vector2 pos;
        // The screen point is converted to the shape rect's local space with the game camera,
        // matching the localPosition the tag uses.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_shapeTrans, screenPos, _camera, out pos);

        //没有符合条件的贴纸
        bool reused = false;
        // Destroyed tags compare equal to null and are dropped. The first hidden tag, for example
        // one hidden by the eraser, is reused.
        for(int i = 0; i < _tagList.Count; ++i)
        {
            //销毁
            if(null == _tagList[i])
            {
                _tagList.RemoveAt(i);
            }
            //这个在场景中 未激活 以供使用
            else if(!_tagList[i].gameObject.activeSelf)
            {
                _tagList[i].gameObject.SetActive(true);
                // The reused tag keeps its parent, scale and size, and only gets the sprite,
                // position and top sibling order.
                _tagList[i].OnInit(Brush.TagSprite, pos);
                reused = true;
                break;
            }
        }

        //无贴纸，创建
        if (!reused)
        {
            // With no hidden tag available, a new one is created under the shape rect and added to
            // the pool.
            GameObject go = new GameObject("Tag");
            TagCanvas tag = go.AddComponent<TagCanvas>();
            tag.OnInit(Brush.TagSprite, pos, _shapeTrans);
            _tagList.Add(tag);
        }
    }
}
