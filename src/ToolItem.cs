/*
 * A toggle-driven tool button. When switched on, it passes its tool kind and one of its textures
 * to a single registered callback and shows its selection graphic. Paint tools also re-pick a
 * texture on each ChangePaintTexture broadcast between RegisterAction and RemoveAction. UnLock
 * compares expendCount with the player's coins, then either shakes the lock icon or unlocks and
 * selects the tool.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;
using System;
using DG.Tweening;

public class ToolItem : MonoBehaviour 
{
	[SerializeField]
	private ETOOLNAME _toolName;

	[SerializeField]
	private Texture[] _toolTex;

	public GameObject backGround;

	[SerializeField]
	private int expendCount;
	[SerializeField]
	private GameObject LockObj;
	[SerializeField]
	private GameObject LockIcon;

	private Toggle _tge;
	private Action<ETOOLNAME, Texture> _toolAction;

	private bool _initState;		//组件默认状态

	[SerializeField]
	private GameObject _graphic;

	public GameObject Lock
	{
		get { return LockObj; }
	}

	private void Awake()
	{
		_tge = GetComponent<Toggle>();
		// Cached so OnInit can later reset the graphic to the toggle's inspector state.
		_initState = _tge.isOn;
	}

	void Start() 
	{
		if (_toolName == ETOOLNAME.Rainbow)
		{
			bool isLock = ProxyPlayer.Instance.ToolLock;
			if (isLock)
				LockObj.SetActive(true);
			else
				LockObj.SetActive(false);
		}
	}

	public void OnInit()
	{
		if (_initState)
		{
			_graphic.SetActive(true);
		}
		else
		{
			_graphic.SetActive(false);
		}
	}

	public void RegisterAction(Action<ETOOLNAME, Texture> action)
	{
		_toolAction = action;
		if(_toolName == ETOOLNAME.Paint)
		{
			// RemoveAction detaches under the same condition, so the tool name must not change
			// between the two calls.
			BroadcastManager.AddListener((ushort)EBROADCASTEVENT_GAME.ChangePaintTexture, ChangePaintTexture);
		}
	}

	public void RemoveAction()
	{
		_toolAction = null;
		if(_toolName == ETOOLNAME.Paint)
		{
			BroadcastManager.RemoveListener((ushort)EBROADCASTEVENT_GAME.ChangePaintTexture, ChangePaintTexture);
		}
	}

	//事件处理函数
	public void OnTgeValueChanged(bool isOn)
	{
		// Switching off, or switching on with no callback registered, only hides the graphic.
		if (isOn && _toolAction != null)
		{
			int texCount = _toolTex.Length;
			if (texCount > 1)
			{
				// Range with int bounds excludes the max, so the index is always 0..texCount-1 and each
				// texture is equally likely.
				int randomIndex = UnityEngine.Random.Range(0, texCount);
				_toolAction(_toolName, _toolTex[randomIndex]);
			}
			else if (texCount < 1)
			{
				_toolAction(_toolName, null);
			}
			else
			{
				_toolAction(_toolName, _toolTex[0]);
			}
			
			_graphic.SetActive(true);
		}
		else
		{
			_graphic.SetActive(false);
		}
	}

	private void ChangePaintTexture()
	{
		if (_toolAction != null)
		{
			// Same texture choice as OnTgeValueChanged, but the graphic is left untouched.
			int texCount = _toolTex.Length;
			if (texCount > 1)
			{
				int randomIndex = UnityEngine.Random.Range(0, texCount);
				_toolAction(_toolName, _toolTex[randomIndex]);
			}
			else if (texCount < 1)
			{
				_toolAction(_toolName, null);
			}
			else
			{
				_toolAction(_toolName, _toolTex[0]);
			}
		}
	}

	/// <summary>
	/// 解锁工具
	/// </summary>
	public bool UnLock()
	{
		// Equal is enough: with cost 10 and 10 coins the unlock branch runs.
		if (expendCount > ProxyPlayer.Instance.CoinCount)
		{
			Sequence s = DOTween.Sequence();
			// The shake lasts 0.1+0.2+0.2+0.1 = 0.6 seconds and ends at local x 0.
			s.Append(LockIcon.transform.DOLocalMoveX(-5f, 0.1f));
			s.Append(LockIcon.transform.DOLocalMoveX(5f, 0.2f));
			s.Append(LockIcon.transform.DOLocalMoveX(-5f, 0.2f));
			s.Append(LockIcon.transform.DOLocalMoveX(0f, 0.1f));
			s.Play();
			BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_UI.PictureStep_PlayAudio, "lack", false);
			return false;
		}
		else
		{
			ProxyPlayer.Instance.UnlockTool();
			_tge.isOn = true;
			OnTgeValueChanged(true);
			Sequence s = DOTween.Sequence();
			// The pulse waits half a second, then runs 0.5 seconds more.
			s.AppendInterval(0.5f);
			s.Append(LockIcon.transform.DOScale(1.2f, 0.3f));
			s.Append(LockIcon.transform.DOScale(1.0f, 0.2f));
			s.Play();
			BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_UI.PictureStep_UnLock, LockObj.transform, expendCount);
			return true;
		}
		
	}
}
