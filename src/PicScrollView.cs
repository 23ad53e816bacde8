/*
 * Shows a choice of two pictures and reports the one picked. Open stores the callbacks, shows the
 * object and fills both ChoosePicObj slots from the picture list in XmlManager. Pictures newer
 * than the player's PicVersion are offered first. PicOnClick passes the picked object's name, or
 * null, to the stored callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityFramework;

public class PicScrollView : MonoBehaviour
{
	[SerializeField]
	private ChoosePicObj PicObj_1;

	[SerializeField]
    private ChoosePicObj PicObj_2;

	private Callback<string> _callBack;

	private Callback _action;

	private Vector2 _touchDownPos;

	private List<RectTransform> picRectList;
	
    public void Open(Texture[] pictureTexture,Callback<string> callBack,Callback action)
	{
		_callBack = callBack;
		_action = action;
		gameObject.SetActive(true);
		ShowPic(pictureTexture);
	}

	private void PicOnClick(GameObject obj)
	{
		if(_callBack!=null)
		{

			// The extra action runs before the callback, and neither runs unless a callback was
			// given.
			if(_action!=null)
			{
				_action();
			}
			if(obj==null)
			{
				_callBack(null);
			}
			else
			{	
				_callBack(obj.name);		
			}
		}
	}

	private void ShowPic(Texture[] pictureTexture)
	{
		// This is a copy, so the removals below leave the shared list untouched.
		var allPictures = new List<Picturedata>(XmlManager.Instance.PictureData.List);
		var candidates = new List<Picturedata>();
        foreach(var item in allPictures)
		{
			if(ProxyPlayer.Instance.PicVersion<item.Version)
			{
				candidates.Add(item);
			}
		}
        
		if(candidates.Count>0)
		{

			int index = UnityEngine.Random.Range(0,candidates.Count);
			PicObj_1.name = candidates[index].Shape;
			// Ids are 1-based positions in pictureTexture. New pictures pass 9999 as the last
			// argument, and owned ones pass 0.
			PicObj_1.InitPicture(PicOnClick,pictureTexture[candidates[index].Id-1],9999);
			candidates.RemoveAt(index);
			// With exactly one new picture, the second one is one the player already has.
			if(candidates.Count==0)
			{
				candidates = allPictures.FindAll(p => p.Version <= ProxyPlayer.Instance.PicVersion);
			}
			// Example: three new pictures give two distinct new picks; with only one new picture,
			// the second pick is an owned one and gets 0.
			index = UnityEngine.Random.Range(0,candidates.Count);
			PicObj_2.name = candidates[index].Shape;
			PicObj_2.InitPicture(PicOnClick,pictureTexture[candidates[index].Id-1],candidates[index].Version > ProxyPlayer.Instance.PicVersion ? 9999 : 0);
		}
		else
		{
			// With nothing new, two distinct pictures come from the whole list, which needs at
			// least two entries.
			int index = UnityEngine.Random.Range(0,allPictures.Count);
			PicObj_1.name = allPictures[index].Shape;
			PicObj_1.InitPicture(PicOnClick,pictureTexture[allPictures[index].Id-1],0);
			allPictures.RemoveAt(index);
			index = UnityEngine.Random.Range(0,allPictures.Count);
			PicObj_2.name = allPictures[index].Shape;
			PicObj_2.InitPicture(PicOnClick,pictureTexture[allPictures[index].Id-1],0);
		}		
	}
}
