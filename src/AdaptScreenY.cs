public class AdaptScreenY : UnityEngine.MonoBehaviour
{
	public bool SizeY;

	private void Awake()
	{
		// Runs once on Awake, so a second call would divide the y value by the ratio again.
		UnityEngine.Vector3 position = base.transform.position;
		base.transform.position = new UnityEngine.Vector3(position.x, ScreenAdaptTool.UnAdapt(position.y), position.z);
		if (this.SizeY)
		{
			UnityEngine.RectTransform component = base.GetComponent<UnityEngine.RectTransform>();
			component.sizeDelta = new UnityEngine.Vector2(component.sizeDelta.x, ScreenAdaptTool.UnAdapt(component.sizeDelta.y));
		}
	}
}
