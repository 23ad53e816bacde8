/*
 * Multiplies this object's local scale by ScreenAdaptTool.ScaleRatio once in Awake, unless the
 * ratios match or Ignore is set and the real ratio is smaller.
 */
using UnityEngine;

/// <summary>
/// 适配屏幕，必须在awake时调用完，所以与ScreenAdaptTool.Init();搭配
/// </summary>
public class AdaptScreenScale : MonoBehaviour {
    public bool Ignore = true;

	void Awake () {
        if (Ignore && ScreenAdaptTool.RealRatio < ScreenAdaptTool.BuildRatio)
            return;
        if(Mathf.Abs(ScreenAdaptTool.BuildRatio - ScreenAdaptTool.RealRatio) < 0.000001f)
            return;
        Vector3 scale = transform.localScale;
        transform.localScale = scale * ScreenAdaptTool.ScaleRatio;
	}
}
