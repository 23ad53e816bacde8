/*
 * Uses the BtnScrollView tap rule on TagItems. A tap on a tag's back area selects that tag and
 * turns the previous one off. A tap on an object named Lock finds the matching tag and asks it to
 * unlock; isChooseTag then makes that tag the tracked one if the unlock succeeded.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class TagScrollView : BtnScrollView
{
	[SerializeField]
	private TagItem[] tagGroup;
	private int chooseIndex = -1;

	/// <summary>
	/// 默认物体
	/// </summary>
	[SerializeField]
	private TagItem defaultTag;

	/// <summary>
	/// 筛选容器里的物体
	/// </summary>
	private TagItem lastTag;
    
	public void InitItem()
	{
        lastTag = defaultTag;
		GetComponent<CanvasGroup>().alpha = 1;
	}

	public override void ClickHandler()
	{
        base.ClickHandler();

		TagItem itemT = SelectedGameObject.GetComponent<TagItem>();
	    if (itemT != null && BtnScrollView.IsPointerInGameObject(itemT.TagBack))
	    {			
			itemT.OnTgeValueChanged(true);
			itemT.GetComponent<Toggle>().isOn = true;
			if(lastTag!=null && lastTag!=itemT)
			{
				lastTag.OnTgeValueChanged(false);
			}
			lastTag = itemT;
	    } 
		else if(itemT == null && SelectedGameObject.name == "Lock")
		{
			chooseIndex = -1;
			for(int i=0;i<tagGroup.Length;i++)
			{
				if(SelectedGameObject == tagGroup[i].Lock)
				{
					// isChooseTag reads chooseIndex back, and UnLock calls it before returning, so
					// the index still names this tag.
					chooseIndex = i;
					tagGroup[i].UnLock(isChooseTag);
				}
			}
		}		
	}	

	private void isChooseTag(bool isChoose)
	{
		if(isChoose)
		{
			if(lastTag!=null && lastTag!=tagGroup[chooseIndex])
			{
				lastTag.OnTgeValueChanged(false);
			}
			lastTag = tagGroup[chooseIndex];
		}
	}
}
