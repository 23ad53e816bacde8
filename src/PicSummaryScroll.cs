/*
 * Builds a horizontal pager of picture pages and snaps it to whole pages. Init works out the page
 * count, then SetPic fills pages of up to six pictures from templates. SetPagePositions places the
 * pages one cell apart and records each page's snap x in listPageValue. While no drag is active,
 * Update eases the container toward targetPos. A drag end or a paging call picks a page through
 * LerpToPage, which sets the target and reports the index. Picture clicks are forwarded to the
 * click callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityFramework;

public class PicSummaryScroll : MonoBehaviour, IBeginDragHandler,IEndDragHandler
{
	[SerializeField]
	private GridLayoutGroup _container;

	[SerializeField]
	private Transform PageTemp;

	[SerializeField]
	private GameObject ImageTemp;

	private int _pageCount;	

	private List<float> listPageValue = new List<float>();

	private bool isDrag;

	private float targetPos;

	private float nowindex;

	private int _eachPageCount = 6;

	//平滑插值的倍数
	public float smooting = 10;

	private Callback<int> _callback;

	private Callback<GameObject> _clickCallback;


	public int PageCount
	{
		get {return _pageCount;}
	}

	void OnEnable()
	{	
	}	

	public void Init(Texture[] pictureTexture,Callback<int> callback,Callback<GameObject> clickCallback)
	{
		_callback = callback;
		_clickCallback = clickCallback;
		
		// Rounds up: 13 textures give 13/6 = 2 with a remainder, so 3 pages, with the last holding
		// one picture.
		if(pictureTexture.Length%_eachPageCount==0)
		{
			_pageCount = pictureTexture.Length/_eachPageCount;
		}
		else
		{
        	_pageCount = pictureTexture.Length/_eachPageCount+1;
		}
		SetPic(pictureTexture);        				
	}

	void Update()
	{
		// During a drag the drag itself moves the container. Otherwise each frame closes a share
		// of the gap to targetPos, about 0.17 at 60 fps with smooting 10, so the motion eases in.
		if(!isDrag)
		{
			/*
				核心插值代码（当前坐标，目标位置，平滑系数*时间）
			*/
			_container.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp
			(_container.GetComponent<RectTransform>().anchoredPosition, new Vector2(targetPos,0), Time.deltaTime * smooting);
		}
	}

	private float beginDragPosX;

	/*
		拖动开始时执行的方法
		参数：数据实体类
	*/
	public void OnBeginDrag(PointerEventData eventData)
	{
		isDrag = true;
		beginDragPosX = _container.GetComponent<RectTransform>().anchoredPosition.x;
	}

	/*
		拖动结束时执行的方法
		参数：数据实体类
	*/
	public void OnEndDrag(PointerEventData eventData)
	{
        isDrag = false;
		float tempPosX = _container.GetComponent<RectTransform>().anchoredPosition.x;

		int index = System.Convert.ToInt32(nowindex);
		// How far the container sits from the current page's snap point; a positive value means it
		// was dragged left, toward later pages.
		float offset = listPageValue[index] - tempPosX;
        float posOffset = _container.cellSize.x+_container.spacing.x;

		if(Mathf.Abs(offset)>0.01f)
		{
			float tempOffset = Mathf.Abs(offset)/posOffset;
			if(Mathf.Abs(offset)%posOffset>0)
			{
				// Any part of a page counts as a whole page: with pages 800 apart, a 300 drag
				// gives 0.375+1, so one page, and a drag of exactly 800 also gives one.
				tempOffset+=1;
			}
			if(offset<0)
			{
				index -= (int)tempOffset;

			}
			else if(offset>0)
			{
				index += (int)tempOffset;
			}
		}
		// Clamp here to the pages that exist; LerpToPage clamps the same way.
		if(index>=_pageCount)
		{
			index=_pageCount-1;
		}
		else if(index<0)
		{
			index = 0;
		}
        LerpToPage(index);
	}

	
	/*
		向前翻页
	*/
	public void PreviousScreen()
	{
		LerpToPage(System.Convert.ToInt32(nowindex) - 1);
	}

	/*
		向后翻页
	*/
	public void NextScreen()
	{
		LerpToPage(System.Convert.ToInt32(nowindex) + 1);
	}

	/*
		直接跳转到指定页
		参数：目标页引索，从0开始
	*/
	public void
	LerpToPage(int aPageIndex)
	{
		// Kept between the first page and the last, so paging past either end stays there.
		nowindex = Mathf.Clamp(aPageIndex, 0, _pageCount - 1);
		// Page i's target is -(cellSize.x+spacing.x)*i, as recorded by SetPagePositions.
		targetPos = listPageValue[System.Convert.ToInt32(nowindex)];

		if(_callback!=null)
			_callback(System.Convert.ToInt32(nowindex));
	}

	private void SetPic(Texture[] pictureTexture)
	{

		Rect _contentRect = _container.GetComponent<RectTransform>().rect;

		var pictureList = new List<Picturedata>(XmlManager.Instance.PictureData.List);
		var textList = new List<Texture>(pictureTexture);
		// Both lists are reversed together so each texture stays paired by index with its picture
		// data; pictureList must be at least as long as textList.
		textList.Reverse();
		pictureList.Reverse();

		for(int i=0;i<_pageCount;i++)
		{
			GameObject page = GameObject.Instantiate(PageTemp.gameObject);	

			page.SetActive(true);
			page.name = i.ToString();
			page.transform.SetParent(_container.transform);
			page.transform.localScale = Vector3.one;
			page.transform.localPosition = Vector3.zero;

			for(int j=0;j<_eachPageCount;j++)
			{				
				// Example: page 1, slot 2 takes index 8. The loop stops at the texture count, so
				// the last page may be partly filled.
				int index = i * _eachPageCount+j;
                if(index>=textList.Count)
					break;
				GameObject pic = GameObject.Instantiate(ImageTemp);				
				pic.SetActive(true);
				pic.name = pictureList[index].Shape;
                pic.transform.SetParent(page.transform);				
				pic.transform.localScale = Vector3.one;
				pic.GetComponent<ChoosePicObj>().InitPicture(CallBack, textList[index],pictureList[index].Version);
			}
		}  

		// The width spans every page and the gaps between them: 3 pages with cell 800 and spacing
		// 20 give 3*820-20 = 2440.
		_container.GetComponent<RectTransform>().sizeDelta = new Vector2((_container.cellSize.x+_container.spacing.x) * _pageCount-_container.spacing.x,_contentRect.height);
		
		SetPagePositions();
	}
	
	private void
	SetPagePositions()
	{
		for(int i = 0; i < _pageCount; i++)
		{   
			// Relies on the pages being the container's first children in creation order, since
			// SetParent appends each new page last.
			RectTransform child =_container.GetComponent<RectTransform>().GetChild(i).GetComponent<RectTransform>();
			Vector2 childPosition = new Vector2((_container.cellSize.x+_container.spacing.x) * i,0);		
			child.anchoredPosition = childPosition;

			//添加子物体的锚定坐标到 "每页坐标的集合中"
			listPageValue.Add(-childPosition.x);
		}
	}

	private void CallBack(GameObject obj)
	{
		if(_clickCallback!=null)
			_clickCallback(obj);
	}
}
