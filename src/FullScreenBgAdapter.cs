/// <summary>
/// On Awake, stretches the RawImage's height and anchored y by ScreenAdaptTool.UnAdapt, then
/// reparents Child under this object if one is assigned.
/// </summary>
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
		UnityEngine.Vector2 sizeDelta = this._bg.rectTransform.sizeDelta;
		this._bg.rectTransform.sizeDelta = new UnityEngine.Vector2(sizeDelta.x, ScreenAdaptTool.UnAdapt(sizeDelta.y));
		UnityEngine.Vector2 anchoredPosition = this._bg.rectTransform.anchoredPosition;
		this._bg.rectTransform.anchoredPosition = new UnityEngine.Vector2(anchoredPosition.x, ScreenAdaptTool.UnAdapt(anchoredPosition.y));
		if (this.Child != null)
		{
			// SetParent keeps Child's world position, so Child is not shifted along with the
			// background.
			this.Child.transform.SetParent(base.transform);
		}
	}
}
