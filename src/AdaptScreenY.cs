/// <summary>
/// On Awake, scales the y position and, when SizeY is set, the RectTransform height by
/// ScreenAdaptTool.UnAdapt, that is 16:9 divided by the real aspect.
/// </summary>
public class AdaptScreenY : UnityEngine.MonoBehaviour
{
	public bool SizeY;

	private void Awake()
	{
		UnityEngine.Vector3 position = base.transform.position;
		base.transform.position = new UnityEngine.Vector3(position.x, ScreenAdaptTool.UnAdapt(position.y), position.z);
		if (this.SizeY)
		{
			UnityEngine.RectTransform rectTransform = base.GetComponent<UnityEngine.RectTransform>();
			rectTransform.sizeDelta = new UnityEngine.Vector2(rectTransform.sizeDelta.x, ScreenAdaptTool.UnAdapt(rectTransform.sizeDelta.y));
		}
	}
}
