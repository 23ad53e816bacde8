/*
 * A colour swatch driven by its Toggle: the selected look shows the graphic at scale 1.1, and the
 * plain look hides it at scale 1. Awake reads the Toggle's starting state and the icon colour
 * once. OnInit restores the look for that starting state, and OnTgeValueChanged sets the look and,
 * when turned on, passes the captured colour and id to the registered action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ColorItem:MonoBehaviour
{
	[SerializeField]
	private int _colorId;
	[SerializeField]
	private GameObject _graphic;
	public Image _icon;
	private Color _color;
	/// <summary>
	/// Holds a single listener; RegisterAction replaces any earlier one and RemoveAction clears it.
	/// </summary>
	private Action<Color, int> _colorAction;
	private Toggle _tge;
	private bool _initState;
	private RectTransform _rectTrans;

	void Awake()
	{
		_rectTrans = GetComponent<RectTransform>();
		_tge = GetComponent<Toggle>();
		_initState = _tge.isOn;
		_rectTrans.localScale = _initState?new Vector3(1.1f,1.1f,1):Vector3.one;
		_color = _icon.color;
	}

	public void OnInit()
	{
		if(_initState)
		{
			_graphic.SetActive(true);
			_rectTrans.localScale = new Vector3(1.1f,1.1f,1);
		}
		else
		{
			_graphic.SetActive(false);
			_rectTrans.localScale = Vector3.one;
		}
	}

	void Start () {		
	}
	
	public void RegisterAction(Action<Color,int> action)
	{
		_colorAction=action;
	}

	public void RemoveAction()
	{
		_colorAction=null;
	}

	public void OnTgeValueChanged(bool isOn)
	{
		if(isOn)
		{
			_graphic.SetActive(true);
			_rectTrans.localScale = new Vector3(1.1f,1.1f,1);
			if(_colorAction!=null)
				_colorAction(_color,_colorId);
		}
		else
		{
			_graphic.SetActive(false);
			_rectTrans.localScale = Vector3.one;
		}
	}
}
