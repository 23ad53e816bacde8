/*
 * Insets this RectTransform: sizeDelta becomes minus the summed insets, and the anchored position
 * shifts by half their difference, so left 44 and right 0 give width -44 and x +22. A separate
 * check matches a 2436×1125 real screen.
 */
using System;

public class SafeArea : UnityEngine.MonoBehaviour
{
	private void SetSafeArea(float left, float right, float top, float bottom)
	{
		UnityEngine.RectTransform rectTransform = base.GetComponent<UnityEngine.RectTransform>();
		float horizontal = left + right;
		float vertical = top + bottom;
		rectTransform.sizeDelta = new UnityEngine.Vector2(-horizontal, -vertical);
		rectTransform.anchoredPosition = new UnityEngine.Vector2(left - horizontal / 2f, bottom - vertical / 2f);
	}

	private bool CheckIsIphoneX()
	{
		return Math.Abs(ScreenAdaptTool.RealScreenVector2.x - 2436f) < 1E-06 && Math.Abs(ScreenAdaptTool.RealScreenVector2.y - 1125f) < 1E-06;
	}
}
