/*
 * A selectable tag that can sit behind a coin lock. Its Toggle state drives a 1.2 scale and sends
 * the tag sprite to the registered action. Start shows the lock object when the player data
 * reports this tag's lock index as locked. UnLock either shakes the lock icon when coins fall
 * short or unlocks and selects the tag, and reports the outcome through its callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityFramework;
using System;

public class TagItem : MonoBehaviour
{
	[SerializeField]
	private int LockIndex=-1;

	[SerializeField]
	private int expendCount;

	public GameObject TagBack;

	[SerializeField]
	private Sprite _tagSprite;

	[SerializeField]
	private GameObject LockObj;

	public GameObject Lock
	{
		get{return LockObj;}
	}
    
    [SerializeField]
    private GameObject LockIcon;

	private Toggle _tge;
	private Action<Sprite> _tagAction;
	private bool _initState;
	private RectTransform _rectTrans;

	void Awake()
	{
		_rectTrans = GetComponent<RectTransform>();
		_tge = GetComponent<Toggle>();
		_initState = _tge.isOn;
		_rectTrans.localScale = _initState?new Vector3(1.2f,1.2f,1):Vector3.one;
	}

	void Start()
    {
        // -1 marks a tag with no lock, and its lock object is left as the scene set it.
        if(LockIndex!=-1)
		{
			if(ProxyPlayer.Instance.TagIsLock(LockIndex))
			{
				LockObj.SetActive(true);
			}
			else
			{
                LockObj.SetActive(false);
			}
		}
    }

	public void OnInit()
	{
        _tge.isOn = _initState;
		_rectTrans.localScale = _initState?new Vector3(1.2f,1.2f,1):Vector3.one;
	}

	public void RegisterAction(Action<Sprite> action)
	{
		_tagAction=action;
	}

	public void RemoveAction()
	{
		_tagAction=null;
	}

	public void OnTgeValueChanged(bool isOn)
	{
		if(isOn)
		{
			_rectTrans.localScale = new Vector3(1.2f,1.2f,1);
			if(_tagAction!=null)
				_tagAction(_tagSprite);
		}
		else
		{
			_rectTrans.localScale = Vector3.one;
		}
	}

	public void UnLock(Callback<bool> callback)
	{
		// Example: a cost of 50 with 40 coins shakes the icon and reports false; with 50 coins the
		// tag unlocks, because only a cost above the coin count fails.
		if(expendCount>ProxyPlayer.Instance.CoinCount)
		{
			// Shakes the icon on local x: out to -5, over to 5, back to -5 and home to 0, taking
			// 0.6 seconds in all.
			Sequence sequence = DOTween.Sequence();
			sequence.Append(LockIcon.transform.DOLocalMoveX(-5f,0.1f));
			sequence.Append(LockIcon.transform.DOLocalMoveX(5f,0.2f));
			sequence.Append(LockIcon.transform.DOLocalMoveX(-5f,0.2f));
			sequence.Append(LockIcon.transform.DOLocalMoveX(0,0.1f));
			sequence.Play();
			BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_UI.PictureStep_PlayAudio,"lack",false);
			callback(false);
		}
		else
		{
			ProxyPlayer.Instance.UnlockTag(LockIndex);
			// Selects the unlocked tag at once; the callback then lets the scroll view make it the
			// tracked tag.
			_tge.isOn = true;
			OnTgeValueChanged(true);
			Sequence sequence = DOTween.Sequence();
			sequence.AppendInterval(0.5f);
            sequence.Append(LockIcon.transform.DOScale(1.2f,0.3f));
            sequence.Append(LockIcon.transform.DOScale(1.0f,0.2f));
            sequence.Play();

			BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_UI.PictureStep_UnLock,LockObj.transform,expendCount);
			callback(true);
		}
	}

}
