/*
 * Holds the current paint brush settings: texture, tag sprite, colour, colour mode, drag flag and
 * tool. It copies the shader-facing values onto the paint material. The Texture, ToolName, Color
 * and ColType setters write to the material as soon as they are assigned, while TagSprite and
 * CanDrag are only stored. OnInit resets everything from the inspector defaults.
 * ChangeRainbowColor steps the material colour through the rainbow palette and wraps back to the
 * start.
 */
using System;
using UnityEngine;

[Serializable]
public class Brush
{
    [SerializeField]
    private Texture _defaultTex;
    [SerializeField]
    private Color _defaultColor;
    [SerializeField]
    private Sprite _defaultTag;
    [SerializeField]
    private Material _paintBrushMat;
    [SerializeField]
    private Material _clearBrushMat;
    [SerializeField]
    private EBRUSHCOLORTYPE _defaultColType;
    [SerializeField]
    private bool _defaultCanDrag = false; //笔刷是否可拖动
    [SerializeField]
    private Color[] _rainbowColor;
    /// <summary>
    /// Index into _rainbowColor of the colour now on the material; assigning Color or ColType
    /// resets it to 0.
    /// </summary>
    private int _rainbowIndex = 0;
    private Texture _texture;

    private Sprite _tagSprite;

    private Color _color;

    private EBRUSHCOLORTYPE _colType;

    private bool _canDrag;

    private ETOOLNAME _toolName;

    public Texture Texture
    {
        get { return _texture; }
        set
        {
            _texture = value;
            // The shader reads the brush shape from its _BrushTex property.
            _paintBrushMat.SetTexture("_BrushTex", _texture);
        }
    }

    public Sprite TagSprite
    {
        get { return _tagSprite; }
        set
        {
            _tagSprite = value;
        }
    }

    public ETOOLNAME ToolName
    {
        get { return _toolName; }
        set { 
            _toolName = value;
            // DazzlePen sets _Noise to 1; every other tool sets it to 0.
            _paintBrushMat.SetFloat("_Noise", _toolName == ETOOLNAME.DazzlePen ? 1f : 0f);
        }
    }

    public Color Color 
    {
        get { return _color; }
        set { 
            _color = value;
            // Only OneColor mode sends the new colour to the material. Rainbown restarts the
            // palette at its first entry, and White forces white, but the value is still kept for
            // a later switch back.
            switch (ColType)
            {
                case EBRUSHCOLORTYPE.OneColor:
                    _paintBrushMat.SetColor("_Color", _color);
                    break;
                case EBRUSHCOLORTYPE.Rainbown:
                    _rainbowIndex = 0;
                    if (_rainbowColor != null && _rainbowColor.Length > 0)
                    {
                        _paintBrushMat.SetColor("_Color", _rainbowColor[0]);
                    }
                    break;
                case EBRUSHCOLORTYPE.White:
                    _paintBrushMat.SetColor("_Color", Color.white);
                    break;
            }
            
        }
    }

    public EBRUSHCOLORTYPE ColType 
    {
        get { return _colType; }
        set { 
            _colType = value;
            // Repeats the Color switch so that changing mode reapplies colour at once; switching
            // back to OneColor restores the stored _color.
            switch (ColType)
            {
                case EBRUSHCOLORTYPE.OneColor:
                    _paintBrushMat.SetColor("_Color", _color);
                    break;
                case EBRUSHCOLORTYPE.Rainbown:
                    _rainbowIndex = 0;
                    if (_rainbowColor != null && _rainbowColor.Length > 0)
                    {
                        _paintBrushMat.SetColor("_Color", _rainbowColor[0]);
                    }
                    break;
                case EBRUSHCOLORTYPE.White:
                    _paintBrushMat.SetColor("_Color", Color.white);
                    break;
            }
        }
    }

    public bool CanDrag
    {
        get { return _canDrag; }
        set { _canDrag = value; }
    }

    /// <summary>
    /// Writes the fields directly instead of going through the setters, then sets the material
    /// once. Rainbown mode starts from _defaultColor rather than a palette entry, and _rainbowIndex
    /// is left as it was.
    /// </summary>
    public void OnInit()
    {
        _color = _defaultColor;
        _texture = _defaultTex;
        _canDrag = _defaultCanDrag;
        _colType = _defaultColType;
        _toolName = ETOOLNAME.ThickPen;
        _tagSprite = _defaultTag;
        _paintBrushMat.SetTexture("_BrushTex", _defaultTex);
        if (_defaultColType == EBRUSHCOLORTYPE.OneColor || _defaultColType == EBRUSHCOLORTYPE.Rainbown)
        {
            _paintBrushMat.SetColor("_Color", _defaultColor);
        }
        else
        {
            _paintBrushMat.SetColor("_Color", Color.white);
        }
        _paintBrushMat.SetFloat("_Noise", 0f);
    }

    public Material PaintBrushMat
    {
        get { return _paintBrushMat; }
    }

    public Material ClearBrushMat
    {
        get { return _clearBrushMat; }
    }

    /// <summary>
    /// Advances and wraps the index: with three colours, index 2 becomes 3 and then 0. It expects
    /// _rainbowColor to be non-null and non-empty.
    /// </summary>
    public void ChangeRainbowColor()
    {
        _rainbowIndex++;
        if (_rainbowIndex >= _rainbowColor.Length)
        {
            _rainbowIndex = 0;
        }
        PaintBrushMat.SetColor("_Color", _rainbowColor[_rainbowIndex]);


    }
}
