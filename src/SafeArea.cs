using System;

/// <summary>
/// Insets this RectTransform by the given edge margins, assuming its anchors stretch to fill the
/// parent.
/// </summary>
public class SafeArea : UnityEngine.MonoBehaviour
{
	private void SetSafeArea(float left, float right, float top, float bottom)
	{
		UnityEngine.RectTransform component = base.GetComponent<UnityEngine.RectTransform>();
		float num = left + right;
		float num2 = top + bottom;
		component.sizeDelta = new UnityEngine.Vector2(-num, -num2);
		// With left 40 and right 0, width shrinks by 40 and the centre shifts right by 20.
		component.anchoredPosition = new UnityEngine.Vector2(left - num / 2f, bottom - num2 / 2f);
	}

	private bool CheckIsIphoneX()
	{
		bool flag = Math.Abs(ScreenAdaptTool.RealScreenVector2.x - 2436f) < 1E-06 && Math.Abs(ScreenAdaptTool.RealScreenVector2.y - 1125f) < 1E-06;
		return flag;
	}
}
