/*
 * Uses the BtnScrollView tap rule on ToolItems, tracking one selected tool in lastItem. A tap on a
 * tool's background selects it, and a tap on an object named Lock tries to unlock the matching
 * tool. needChangeLast decides whether the old tool is turned off and the new one tracked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class ToolScrollView : BtnScrollView
{
	[SerializeField]
    private ToolItem [] toolGroup;

	/// <summary>
	/// 筛选容器里的物体
	/// </summary>
	private ToolItem lastItem;

	private bool needChangeLast;

	/// <summary>
	/// 默认物体
	/// </summary>
	[SerializeField]
	private ToolItem defaultItem;

	public void InitItem()
	{
        lastItem = defaultItem;
	}

	public override void ClickHandler()
	{
        base.ClickHandler();

		ToolItem itemT = SelectedGameObject.GetComponent<ToolItem>();
	    if (itemT != null && BtnScrollView.IsPointerInGameObject(itemT.backGround))
	    {			
			itemT.OnTgeValueChanged(true);
			itemT.GetComponent<Toggle>().isOn = true;
			needChangeLast = true;
	    } 
		//解锁
		else if(itemT == null && SelectedGameObject.name == "Lock")
		{			
			for(int i =0;i<toolGroup.Length;i++)
			{
				if(SelectedGameObject == toolGroup[i].Lock)
				{
					// Only a successful unlock makes the tool the one to track; a failed unlock
					// leaves lastItem as it was.
					needChangeLast = toolGroup[i].UnLock();
					if(needChangeLast)
						itemT = toolGroup[i];
				}
			}
		}

		if(needChangeLast)
		{
			if(lastItem!=null && lastItem!=itemT)
			{
				lastItem.OnTgeValueChanged(false);
			}
			lastItem = itemT;
			// Reset so the next tap starts with no pending change.
			needChangeLast=false;
		}
	}	
}
