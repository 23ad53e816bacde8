/*
 * Uses the BtnScrollView tap rule on a row of ColorItems: a tap on a swatch's icon turns that
 * swatch on, turns the previously tracked one off and tracks the new one. InitItem turns off the
 * tracked swatch, tracks the default one and makes the view visible.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class ColorScrollView : BtnScrollView
{
	/// <summary>
	/// 默认物体
	/// </summary>
	[SerializeField]
	private ColorItem defaultItem;
	
	/// <summary>
	/// 筛选容器里的物体
	/// </summary>
	private ColorItem lastItem;
    
	[SerializeField]
    private GameObject [] Items;

	[SerializeField]
	private ColorColliderObj colliderObj;

	public Transform GuideTran()
	{
		GameObject triggerItem =  colliderObj.TriggerObj;
		int id = 0;
		for(int i=0;i<Items.Length;i++)
		{
			if(triggerItem==Items[i])
			{
				id = i;
			}
		}
		// Integer Random.Range excludes the upper bound, so the offset is 1 to 5. Items needs five
		// entries after the trigger's index, which is the last match, or 0 when the trigger is
		// absent.
		int offset = UnityEngine.Random.Range(1,6); 
		return Items[id+offset].transform;
	}

	public void InitItem()
	{
		if(lastItem!=null)
		{
			lastItem.OnTgeValueChanged(false);
		}
        lastItem = defaultItem;
		GetComponent<CanvasGroup>().alpha = 1;
	}

	public override void ClickHandler()
	{
		Debug.Log("ColorScrollView ClickHandler active = "+gameObject.activeSelf);
        base.ClickHandler();

		ColorItem itemT = SelectedGameObject.GetComponent<ColorItem>();
	    if (itemT != null && BtnScrollView.IsPointerInGameObject(itemT._icon.gameObject))
	    {			
			itemT.OnTgeValueChanged(true);
			itemT.GetComponent<Toggle>().isOn = true;
			// Skipping the tapped item itself keeps a repeat tap on the current swatch from
			// turning it off.
			if(lastItem!=null && lastItem!=itemT)
			{
				lastItem.OnTgeValueChanged(false);
			}
			lastItem = itemT;
	    } 
	}	
}
