/*
 * Tells a tap from a drag inside a scrolling list of buttons or toggles. On press, Update records
 * the pointer position and, when the pointer is over UI, the selected object if it carries a
 * Button or Toggle. On release it measures the movement along the enabled axis or axes; if that
 * stays within a screen-scaled errorDis, it calls the virtual ClickHandler that subclasses
 * override. The recorded position and object carry from the press frame to the release frame and
 * are cleared after each release.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityFramework;

public class BtnScrollView : MonoBehaviour
{
	public bool isHorizontal; //横向可用 
    public bool isVertical; //纵向可用 
    protected Vector2 _touchDownPos;
	protected GameObject SelectedGameObject;
	/// <summary>
	/// Allowed movement, in design-screen pixels, for a release to still count as a tap; it is
	/// scaled on release by the real-to-design screen ratio.
	/// </summary>
	public float errorDis = 100f;

	public static bool IsPointerOverGameObject()
	{
		PointerEventData eventData = new PointerEventData(EventSystem.current);
		eventData.pressPosition = Input.mousePosition;
		eventData.position = Input.mousePosition;

		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventData, results);
		// True when anything at all is hit at the pointer, not one particular object.
		return results.Count > 0;
	}

	public static bool IsPointerInGameObject(GameObject needClickObj)
	{
		PointerEventData eventData = new PointerEventData(EventSystem.current);
		eventData.pressPosition = Input.mousePosition;
		eventData.position = Input.mousePosition;

		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventData, results);
		List<GameObject> tempList =  new List<GameObject>();
		for(int i=0;i<results.Count;i++)
		{
			tempList.Add(results[i].gameObject);
		}

		// Only the exact object counts: a hit on one of its children or parents does not make this
		// true.
		return tempList.Contains(needClickObj);
	}

	protected void Update()
	{
		//在游戏中触摸点下去时，获取坐标
		if (Input.GetMouseButtonDown(0))
		{
			_touchDownPos = Input.mousePosition;	
			if (IsPointerOverGameObject())
			{
				if(EventSystem.current.currentSelectedGameObject!=null)
				{
					if (EventSystem.current.currentSelectedGameObject.GetComponent<Button>()!=null || EventSystem.current.currentSelectedGameObject.GetComponent<Toggle>()!=null)
					{
						//记录触摸点下去时的UI
						SelectedGameObject = EventSystem.current.currentSelectedGameObject;	
					}
				}				
			}
		}
		if (Input.GetMouseButtonUp(0))
		{
			Vector2 _touchUpPos = Input.mousePosition;

			float xError,ratio;
            //计算误差值和误差偏移量
            if (isHorizontal && !isVertical)
            {
                // Signed, so dragging right gives a negative value and left a positive one; the
                // tap test bounds it on both sides.
                xError = _touchDownPos.x - _touchUpPos.x;
                // Scales the threshold from the design screen size to the real screen.
                ratio = (float)Screen.width / DeviceManager.Instance.ScreenWidth;
            }
            else if (!isHorizontal && isVertical)
            {
                xError = _touchDownPos.y - _touchUpPos.y;
                ratio = (float)Screen.height / DeviceManager.Instance.ScreenHeight;
            }
            else if (isHorizontal && isVertical)
            {
                // With both axes on, the straight-line distance is used, and the ratio compares
                // the real screen's height-to-width shape with the design screen's; a screen
                // shaped like the design gives 1.
                xError = (_touchDownPos - _touchUpPos).magnitude;
                //纵横向
                ratio = (float)Screen.height / Screen.width / ((float)DeviceManager.Instance.ScreenHeight / DeviceManager.Instance.ScreenWidth);
            }
            else
            {
                Debug.Log("未确定滑动方向");
                return;
            }	

			//判定是否是点击(或微小拖拽），当误差绝对值大于某一个值时，再滚动页面 
			if(xError>-errorDis*ratio&&xError<errorDis*ratio) 
			{
                // Example: errorDis 100, real width 1080 and design width 720 give a ratio of 1.5,
                // so a horizontal move of 120 pixels is a tap and 160 is a scroll; a press that
                // picked up no Button or Toggle leaves this null and nothing fires.
                if (SelectedGameObject != null)
                {
					ClickHandler();									
                }					
			}			
			SelectedGameObject = null;
            _touchDownPos = Vector2.zero;
		}
	}	

	public virtual void ClickHandler()
	{	
	}
}
