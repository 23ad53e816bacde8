/*
 * Wraps PicSummaryScroll with a close button, page up and page down buttons and a page label. Init
 * hands the scroll SetCurrentPage for page changes and CallBack for picture clicks, then reads its
 * page count. The paging buttons move the scroll and play a page sound; the scroll reports the new
 * index back, and DealButton then updates the buttons and the label. Closing hides the page and
 * broadcasts that the UI is usable again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class PicSummaryPage : MonoBehaviour
{
	[SerializeField]
	private PicSummaryScroll _picSummaryScroll;

	[SerializeField]
	private Button CloseBtn;

	[SerializeField]
    private Button PageDownBtn;

	[SerializeField]
    private Button PageUpBtn;

	[SerializeField]
	private Text PageText;

	private int _currentPage;

	private int _pageCount;

	private Callback<string> _callback;

	[SerializeField]
	private Sprite ableClick;
	[SerializeField]
	private Sprite unableClick;

	void Awake()
	{
		CloseBtn.onClick.AddListener(CloseOnClick);
		PageDownBtn.onClick.AddListener(PageDownOnClick);
		PageUpBtn.onClick.AddListener(PageUpOnClick);
	}

	public void Init(Texture[] pictureTexture,Callback<string> callback)
	{
		// PageCount is computed inside the scroll's Init, so it can only be read after this call.
		_picSummaryScroll.Init(pictureTexture,SetCurrentPage,CallBack);
		_pageCount = _picSummaryScroll.PageCount;
		DealButton();
		_callback = callback;
	}

	private void CloseOnClick()
	{
		gameObject.SetActive(false);
		BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_UI.PictureStep_UIAble,true);
	}

	private void PageDownOnClick()
	{
		_picSummaryScroll.NextScreen();
		BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_UI.PictureStep_PlayAudio,"page",true);
	}

	private void PageUpOnClick()
	{
		_picSummaryScroll.PreviousScreen();
		BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_UI.PictureStep_PlayAudio,"page",true);
	}

	private void SetCurrentPage(int index)
	{
		_currentPage= index;
		// The scroll reports every page change here, so the buttons and label follow drags as well
		// as button presses.
		DealButton();
	}

	private void DealButton()
	{
		if(_currentPage==0)
		{
			PageUpBtn.GetComponent<Image>().sprite = unableClick;
			PageUpBtn.interactable = false;
		}
        else
		{
			PageUpBtn.GetComponent<Image>().sprite = ableClick;
            PageUpBtn.interactable = true;
		}

		// Example: with 3 pages, index 2 disables page down and shows 3/3, and index 0 disables
		// page up.
		if(_currentPage==_pageCount-1)
		{
			PageDownBtn.GetComponent<Image>().sprite = unableClick;
            PageDownBtn.interactable = false;
		}
		else
		{
			PageDownBtn.GetComponent<Image>().sprite = ableClick;
			PageDownBtn.interactable = true;                           
		}

        PageText.text = "<color=#ffffff>"+(_currentPage + 1)+"/"+_pageCount+"</color>";
	}

	private void CallBack(GameObject obj)
	{
		if(_callback==null)
			return;
		// A null object is passed on as a null name, and the page stays open; a real pick also
		// closes the page and gives the screen its input back, as the close button does.
		if(obj==null)
		{
			_callback(null);	
		}
		else
		{
			Debug.Log("PicSummaryPage obj name = "+obj.name);
			_callback(obj.name);
			gameObject.SetActive(false);
			BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_UI.PictureStep_UIAble,true);
		}
	}
}
