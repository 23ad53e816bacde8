/*
 * Finger painting into a render texture shown by a RawImage. OnInit sizes the texture to the
 * canvas in screen pixels and clears it. Press, drag and release events fill the line between
 * successive pointer positions with evenly spaced brush dabs. Each dab blits the brush material at
 * the point's UV. The shared Painter holds the brush, the pressed flag and which canvas owns the
 * current stroke.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityFramework;

/// <summary>
/// 画布类
/// </summary>
public class PaintCanvas : CanvasBase, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    private RawImage _canvasPaint;
    private RenderTexture _renderTex;
    private Painter _painter;
    private Camera _uiCamera;

    /// <summary>
    /// Vector2.zero marks "no previous point", so the next LerpPaint only stamps and anchors.
    /// </summary>
    private Vector2 _lastPoint;
    private float _canvasWidth;
    private float _canvasHeight;

    //每次笔刷运动最小值 （与笔刷大小挂钩）
    private float _brushLerpSize;
    //每次笔刷运动最小值（彩虹笔专用）
    private float _rainbowLerpSize;
    //每次彩虹笔画笔刷大于最小值时保存上一次笔刷点
    private Vector2 _colFirstPoint;

    /// <summary>
    /// True while the stroke is inside this canvas. It lets OnDrag paint one final dab at the exit
    /// point.
    /// </summary>
    private bool _in;
    //Canvas左侧UGUI坐标偏移值
    private float _leftWidth;
    //Canvas底部UGUI坐标偏移值
    private float _bottomHeight;

    [SerializeField] private Material _picMask;

    protected override void Awake()
    {
        base.Awake();

        _uiCamera = GameManager.Instance.GameCamera();
        // Including inactive children, the RawImage is searched for. When none is found, OnInit
        // builds one.
        _canvasPaint = GetComponentInChildren<RawImage>(true);
    }

    private void OnEnable()
    {
        OnInit();
    }

    private void OnDisable()
    {
        // Only the reference is dropped, so the next OnInit gets a fresh temporary texture.
        _renderTex = null;
    }

    /// <summary>
    /// Runs on every enable. It returns early when a RawImage child was found in Awake on a canvas
    /// that was never set up: a copy of a painted canvas (the photo copies) keeps showing the
    /// original's texture. A canvas enabled again after its set-up gets its sizes, offsets and a
    /// new render texture.
    /// </summary>
    private void OnInit()
    {
        if (_canvasPaint == null)
        {
            // A full-stretch RawImage named after the base object is built and set as first
            // sibling, so it renders behind the canvas's other children.
            GameObject paint = new GameObject(_canvasBase.gameObject.name);
            _canvasPaint = paint.AddComponent<RawImage>();
            _canvasPaint.raycastTarget = false;
            _canvasPaint.rectTransform.SetParent(transform);

            _canvasPaint.rectTransform.anchoredPosition3D = Vector3.zero;
            _canvasPaint.rectTransform.anchorMax = Vector2.one;
            _canvasPaint.rectTransform.anchorMin = Vector2.zero;
            _canvasPaint.rectTransform.anchoredPosition = Vector2.zero;
            _canvasPaint.rectTransform.offsetMax = Vector2.zero;
            _canvasPaint.rectTransform.offsetMin = Vector2.zero;
            _canvasPaint.rectTransform.localScale = Vector3.one;
            _canvasPaint.rectTransform.SetAsFirstSibling();
        }
        else if (_painter == null) { return; }

        if (_painter == null)
        {
            _painter = Object.FindObjectOfType<Painter>();
        }

        // Dab spacing is 10% of brush height, and the rainbow colour step is 25%: a 64 px brush
        // gives 6.4 and 16.
        _brushLerpSize = _painter.Brush.Texture.height * 0.1f;
        _rainbowLerpSize = _painter.Brush.Texture.height * 0.25f;

        _lastPoint = Vector2.zero;
        // Rect sizes are scaled from a 1280x720 reference to screen pixels. A 640-wide rect on a
        // 1920-wide screen gives 960.
        _canvasWidth = _canvasPaint.rectTransform.rect.width * Screen.width / 1280f;
        _canvasHeight = _canvasPaint.rectTransform.rect.height * Screen.height / 720f;
        Vector2 canvasPos = _uiCamera.WorldToScreenPoint(_canvasPaint.rectTransform.position);
        // Taking the rect's world position as its centre, this finds its bottom-left corner in
        // screen pixels, which GetUVPos subtracts.
        _leftWidth = canvasPos.x - 0.5f * _canvasWidth;
        _bottomHeight = canvasPos.y - 0.5f * _canvasHeight;

        if (_renderTex == null)
        {
            // The render texture is created only when none is held, at the canvas's pixel size
            // with a 32-bit depth buffer.
            _renderTex = RenderTexture.GetTemporary((int)_canvasWidth, (int)_canvasHeight, 32);
            _canvasPaint.texture = _renderTex;
        }

        // The texture is blitted through the clear material, giving each enable an empty canvas.
        Graphics.Blit(_canvasPaint.texture, _renderTex, _painter.Brush.ClearBrushMat);
    }

    /// <summary>
    /// 鼠标按下
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData)
    {
        // While another stroke is active, presses are ignored.
        if(_painter.Pressed) { return; }

        _painter.Pressed = true;
        BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_GAME.ColorPictureHideUI, false);
        _painter.SetCurCanvas(this);

        _in = true;
        // During a stroke, dab spacing becomes 20% of brush height, double the OnInit value.
        _brushLerpSize = _painter.Brush.Texture.height * 0.2f; //半径*0.2
        _rainbowLerpSize = _painter.Brush.Texture.height * 0.25f;

        // Rainbow colour type is checked before the tool, so a rainbow brush always paints, even
        // with the Paint or Seal tool selected.
        if (_painter.Brush.ColType == EBRUSHCOLORTYPE.Rainbown)
        {
            _colFirstPoint = eventData.position;
        }
        else if (_painter.Brush.ToolName == ETOOLNAME.Paint)
        {
            BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_GAME.ChangePaintTexture);
        }
        else if (_painter.Brush.ToolName == ETOOLNAME.Seal)
        {
            //判断贴纸是否存在
            BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_GAME.SpawnTag, eventData.position);
            BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_GAME.ColorPictureHideUI, true);
            // The stamp tool only spawns a tag. No dab is painted, and the stroke stays marked
            // pressed until release.
            return; //敲完章就直接返回
        }

        // The shader gets the brush size as a fraction of the canvas: 960 px canvas / 64 px brush
        // gives 15.
        _painter.Brush.PaintBrushMat.SetFloat("_BrushWidth", _canvasWidth / _painter.Brush.Texture.width);
        _painter.Brush.PaintBrushMat.SetFloat("_BrushHeight", _canvasHeight / _painter.Brush.Texture.height);
        // When the texture or material is missing, the first dab is skipped.
        if(_renderTex && _painter.Brush.PaintBrushMat)
        {
            LerpPaint(eventData.position);
        }
    }

    /// <summary>
    /// 鼠标抬起
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerUp(PointerEventData eventData)
    {
        _painter.SetCurCanvas(null);
        _painter.Pressed = false;
        BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_GAME.ColorPictureHideUI, true);
        _in = false;
        _lastPoint = Vector2.zero;
        _colFirstPoint = Vector2.zero;
    }

    /// <summary>
    /// 鼠标滑动
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrag(PointerEventData eventData)
    {
        // For brushes that cannot drag, only the press dab is drawn.
        if(!_painter.Brush.CanDrag) { return; }

        // This checks whether the pointer is still over the canvas that owns the stroke.
        if (_painter.CompareCanvas(eventData.pointerCurrentRaycast.gameObject))
        {
            _in = true;
            LerpPaint(eventData.position);
        }
        else
        {
            // Leaving the canvas paints once at the exit point. While the pointer is outside,
            // _lastPoint follows it, so re-entry interpolates from the last outside position.
            if (_in)
            {
                LerpPaint(eventData.position);
                _in = false;
            }
            _lastPoint = eventData.position;
        }
    }

    /// <summary>
    /// 笔刷绘制 每绘制一个笔刷点都进行判断 判断本帧笔刷点和上一次笔刷点的距离
    /// 每个距离乘以分段后（笔刷点更细腻）
    /// 与_brushLerpSize笔刷大小 挂钩
    /// </summary>
    /// <param name="point"></param>
    private void LerpPaint(Vector2 point)
    {
        Paint(point);

        // The first point of a stroke is stamped but has nothing to join to.
        if(_lastPoint == Vector2.zero) { _lastPoint = point; return; }

        float dis = Vector2.Distance(point, _lastPoint);
        if(dis > _brushLerpSize)
        {
            Vector2 dir = (point - _lastPoint).normalized;
            // Example: a distance of 50 with spacing 12.8 gives 3 dabs, at 12.8, 25.6 and 38.4
            // from the previous point, plus the endpoint already painted above.
            int dabCount = (int)(dis / _brushLerpSize);
            for(int i = 0; i < dabCount; ++i)
            {
                Vector2 p = _lastPoint + dir * (i + 1) * _brushLerpSize;
                Paint(p);
            }
        }
        _lastPoint = point;
    }

    /// <summary>
    /// 绘制
    /// </summary>
    /// <param name="point"></param>
    private void Paint(Vector2 point)
    {
        Vector2 uv = GetUVPos(point);
        if(_painter.Brush.ColType == EBRUSHCOLORTYPE.Rainbown)
        {
            // Each time dabs move the rainbow step away from the anchor point, the colour advances
            // and the anchor moves.
            float dis = Vector2.Distance(point, _colFirstPoint);
            if(dis >= _rainbowLerpSize)
            {
                _colFirstPoint = point;
                _painter.ChangeRainbowColor();
            }
        }
        _painter.Brush.PaintBrushMat.SetVector("_UV", uv);
        // Stamps one dab at _UV, reading a copy of the texture so it is not read and written at once.
        RenderTexture temp = RenderTexture.GetTemporary(_renderTex.width, _renderTex.height, 0);
        Graphics.Blit(_renderTex, temp);
        Graphics.Blit(temp, _renderTex, _painter.Brush.PaintBrushMat);
        RenderTexture.ReleaseTemporary(temp);
        // Every dab resets the guide timer.
        BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_GAME.ColorPictureResetGuideTime, false);
    }

    private Vector2 GetUVPos(Vector2 screenPoint)
    {
        // Screen pixels are mapped to 0–1 canvas UV. With left 160 and width 960, x = 640 gives u
        // = 0.5. Points outside the canvas go beyond 0–1.
        return new Vector2((screenPoint.x - _leftWidth) / _canvasWidth, (screenPoint.y - _bottomHeight) / _canvasHeight);
    }
}
