public class FullScreenBgAdapter : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject Child;

	private UnityEngine.UI.RawImage _bg;

	private void Awake()
	{
		if (this._bg == null)
		{
			this._bg = base.GetComponent<UnityEngine.UI.RawImage>();
		}
		// Height and y offset are divided by the device ratio over 16:9, so the background keeps
		// covering the screen on narrower or wider displays.
		UnityEngine.Vector2 sizeDelta = ((UnityEngine.UI.Graphic)this._bg).rectTransform.sizeDelta;
		float num = ScreenAdaptTool.UnAdapt(sizeDelta.y);
		((UnityEngine.UI.Graphic)this._bg).rectTransform.sizeDelta = new UnityEngine.Vector2(sizeDelta.x, num);
		UnityEngine.Vector2 anchoredPosition = ((UnityEngine.UI.Graphic)this._bg).rectTransform.anchoredPosition;
		float num2 = ScreenAdaptTool.UnAdapt(anchoredPosition.y);
		((UnityEngine.UI.Graphic)this._bg).rectTransform.anchoredPosition = new UnityEngine.Vector2(anchoredPosition.x, num2);
		if (this.Child != null)
		{
			// Reparenting happens after the resize so the child is not stretched by it.
			this.Child.transform.SetParent(base.transform);
		}
	}
}
