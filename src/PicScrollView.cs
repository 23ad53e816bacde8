using System.Collections.Generic;
using UnityEngine;
using UnityFramework;

/// <summary>
/// Shows two distinct random pictures, preferring ones newer than the player's picture version.
/// </summary>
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
		var cortureList = new List<Picturedata>(XmlManager.Instance.PictureData.List);
		var List = new List<Picturedata>();
        foreach(var item in cortureList)
		{
			// Pictures whose version is above the player's count as new.
			if(ProxyPlayer.Instance.PicVersion<item.Version)
			{
				List.Add(item);
			}
		}
        
		if(List.Count>0)
		{

			int index = UnityEngine.Random.Range(0,List.Count);
			PicObj_1.name = List[index].Shape;
			// Texture lookup assumes picture ids start at 1 and match texture order.
			PicObj_1.InitPicture(PicOnClick,pictureTexture[List[index].Id-1],9999);
			List.RemoveAt(index);
			// With exactly one new picture, the second one is one the player already has.
			if(List.Count==0)
			{
				List = cortureList.FindAll(p => p.Version <= ProxyPlayer.Instance.PicVersion);
			}
			index = UnityEngine.Random.Range(0,List.Count);
			PicObj_2.name = List[index].Shape;
			PicObj_2.InitPicture(PicOnClick,pictureTexture[List[index].Id-1],List[index].Version > ProxyPlayer.Instance.PicVersion ? 9999 : 0);
		}
		else
		{
			// No new pictures: fall back to any two from the full list, passing version 0.
			int index = UnityEngine.Random.Range(0,cortureList.Count);
			PicObj_1.name = cortureList[index].Shape;
			PicObj_1.InitPicture(PicOnClick,pictureTexture[cortureList[index].Id-1],0);
			cortureList.RemoveAt(index);
			index = UnityEngine.Random.Range(0,cortureList.Count);
			PicObj_2.name = cortureList[index].Shape;
			PicObj_2.InitPicture(PicOnClick,pictureTexture[cortureList[index].Id-1],0);
		}		
	}
}
