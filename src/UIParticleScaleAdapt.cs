/*
 * On Awake, multiplies the local scale of each particle system on this object or its children by
 * the real aspect over the build aspect, so a 16:9 build on a 2:1 screen gives 1.125.
 */
using UnityEngine;

public class UIParticleScaleAdapt : MonoBehaviour
{
	private void Awake()
	{
		float scale = ScreenAdaptTool.RealRatio / ScreenAdaptTool.BuildRatio;
		ParticleSystem[] componentsInChildren = base.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem particleSystem in componentsInChildren)
		{
			Vector3 localScale = particleSystem.gameObject.transform.localScale;
			particleSystem.gameObject.transform.localScale = localScale * scale;
		}
	}
}
