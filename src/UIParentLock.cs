/*
 * Runs a shape-picking check. Init fills a pool with every shape id from XmlManager's ShapeData.
 * Refresh draws one id per image slot, shows each slot's sprite and picks one drawn id, whose
 * Shape text becomes the question. Ids listed in ShapeData.LastID are held out of the pool during
 * the draw and put back afterwards. OnClick compares the tapped object's name, which LoadImage
 * sets to its shape id, with the chosen answer and broadcasts ParentLockResult true or false;
 * closing always broadcasts false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityFramework;
using Random = UnityEngine.Random;

public class UIParentLock : UIBase
{
	public  Text  QuestionT;
	public List<Image > ImageList;
	public List<GameObject > SpriteList;

	private List<int> _shapeList = new List<int>();
	private List<Shapedata> _shapedata;
	/// <summary>
	/// Zero-based index into _shapedata of the correct shape, i.e. the answer id minus one; id 4
	/// gives 3. Lookups here assume id N sits at list position N-1.
	/// </summary>
	private int _right;

	public override void OnBackPressed()
	{
	}

	public override void OnCreate()
	{
		base.OnCreate();
		Init();
		Refresh("init");
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if (ImageList != null)
		{
			ImageList.Clear();
		}
	}

	public override void OnVisible()
	{
		base.OnVisible();
		UIManager.Instance.PlayCommonSound("lock");
	}

	public override void OnStop()
	{
		base.OnStop();
		AudioManager.Instance.StopSound();
	}

	public override void OnResume()
	{
		base.OnResume();
	}

	public override void OnPause()
	{
		base.OnPause();
	}
	private void Refresh(string init)
	{
		var xml = XmlManager.Instance.ShapeData;
		if (init == "init")
		{
			xml.ResetCount();
		}
		var shapeIds = new List<int>();
		var oldlist = xml.LastID;
		if (oldlist != null)
		{
			for (var i = 0; i < oldlist.Count; i++)
			{
				_shapeList.Remove(oldlist[i]);
			}
		}
		// Each draw takes a random index and then removes that value, so a later slot cannot reuse
		// the entry; e.g. pool {1,2,3,4}, index 2 yields id 3 and leaves {1,2,4}.
		for (var i = 0; i < ImageList.Count; i++)
		{
			var random = UnityEngine.Random.Range(0, _shapeList.Count);
			shapeIds.Add(_shapeList[random]);
			_shapeList.Remove(_shapeList[random]);
		}
		xml.SetList(shapeIds);
		LoadImage(shapeIds);
		var right = UnityEngine.Random.Range(0, shapeIds.Count);
		_right = shapeIds[right] - 1;
		SetQusText(shapeIds, right);
		// Returning the drawn ids and the held-out LastID ids refills the pool for the next
		// Refresh; order in the pool changes, which is harmless because draws are random.
		_shapeList.AddRange(shapeIds);
		if (oldlist != null)
		{
			for (var i = 0; i < oldlist.Count; i++)
			{
				_shapeList.Add(oldlist[i]);
			}
		}
	}
	
	public void OnClick(GameObject ob)
	{
		int shapeId;
		// A non-numeric name leaves shapeId at 0, so shapeId - 1 is -1 and cannot equal _right.
		int.TryParse(ob.name, out shapeId);
		if (_handelAble)
		{
			if ((shapeId - 1) == _right)
			{
				BroadcastManager.Broadcast<bool>((ushort)EBROADCASTEVENT_UI.ParentLockResult, true);
			}
			else
			{
				BroadcastManager.Broadcast<bool>((ushort)EBROADCASTEVENT_UI.ParentLockResult, false);
			}		
		}
	}

	public void OnCloseClick()
	{
		BroadcastManager.Broadcast<bool>((ushort)EBROADCASTEVENT_UI.ParentLockResult, false);
	}
	private void Init()
	{
		var xml = XmlManager.Instance.ShapeData;
		if (xml != null && xml.List.Count>0)
		{
			_shapedata = xml.List;
			for (var i = 0; i < _shapedata.Count; i++)
			{
				_shapeList.Add(_shapedata[i].Id);
			}
		}
	}
	
	private void SetQusText(List<int> qus,int right )
	{
		var data = _shapedata[qus[right]-1];
		this.QuestionT.text = data.Shape;
	}

	private void LoadImage(List<int> qus)
	{
		for (var i = 0; i < this.ImageList.Count; i++)
		{
			var data = _shapedata[qus[i]-1];
			this.ImageList[i].name = data.Id.ToString();
			ChangePic(this.ImageList[i], data.Path);

		}
	}
	/// <summary>
	/// Uses the last SpriteList entry whose name equals the path and copies its SpriteRenderer
	/// sprite; with no match id stays 0 and the first entry's sprite is used.
	/// </summary>
	private void ChangePic(Image image, string namePic)
	{
		var id = 0;
		if (SpriteList != null)
		{
			for (var i = 0; i < SpriteList.Count; i++)
			{
				if (namePic==SpriteList[i].name)
				{
					id = i;
				}
			}
		}
		image.sprite = SpriteList[id].GetComponent<SpriteRenderer>().sprite;
	}
}
