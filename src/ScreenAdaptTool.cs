/*
 * Converts layout values between the 16:9 design aspect, written as 1.7777778, and the real screen
 * aspect. Ratios are computed lazily and cached, and zero means not yet computed.
 * SetCurrentScreenSize clears the real and scale ratios so they follow a new size.
 */
using System;
using UnityEngine;
using UnityFramework;

public class ScreenAdaptTool
{
	public static float BuildRatio
	{
		get
		{
			if (Math.Abs(ScreenAdaptTool._buildRatio) < 1E-06)
			{
				ScreenAdaptTool._buildRatio = ScreenAdaptTool.BuildScreenVector2.x / ScreenAdaptTool.BuildScreenVector2.y;
			}
			return ScreenAdaptTool._buildRatio;
		}
	}

	public static float RealRatio
	{
		get
		{
			if (Math.Abs(ScreenAdaptTool._realRatio) < 1E-06)
			{
				ScreenAdaptTool._realRatio = ScreenAdaptTool.RealScreenVector2.x / ScreenAdaptTool.RealScreenVector2.y;
			}
			return ScreenAdaptTool._realRatio;
		}
	}

	public static float ScaleRatio
	{
		get
		{
			if (Math.Abs(ScreenAdaptTool._scaleRatio) < 1E-06)
			{
				// Equals 16:9 times height over width, so a 1920×1080 screen gives 1.
				ScreenAdaptTool._scaleRatio = ScreenAdaptTool.RealScreenVector2.y / ScreenAdaptTool.RealScreenVector2.x * 1.7777778f;
			}
			return ScreenAdaptTool._scaleRatio;
		}
	}

	public static Vector3 AdaptUIPos(Vector3 pos)
	{
		// Only x is adapted, and z is forced to 1.
		pos = new Vector3(pos.x / 1.7777778f * ScreenAdaptTool.RealRatio, pos.y, 1f);
		return pos;
	}

	public static Vector3 AdaptPos(Vector3 pos)
	{
		pos = new Vector3(pos.x / 1.7777778f * ScreenAdaptTool.RealRatio, pos.y / 1.7777778f * ScreenAdaptTool.RealRatio, 1f);
		return pos;
	}

	public static float UnAdapt(float val)
	{
		// Undoes Adapt: on 2436×1125, an aspect of about 2.165, UnAdapt(100) is about 82.1 and
		// Adapt(82.1) about 100.
		val = val / ScreenAdaptTool.RealRatio * 1.7777778f;
		return val;
	}

	public static float Adapt(float val)
	{
		val = val / 1.7777778f * ScreenAdaptTool.RealRatio;
		return val;
	}

	public static void SetCurrentScreenSize(float w, float h)
	{
		// _buildRatio is left cached.
		ScreenAdaptTool._realRatio = 0f;
		ScreenAdaptTool._scaleRatio = 0f;
		ScreenAdaptTool.RealScreenVector2 = new Vector2(w, h);
	}

	/// <summary>
	/// Read from DeviceManager when the type is first initialized.
	/// </summary>
	public static Vector2 BuildScreenVector2 = new Vector2(DeviceManager.Instance.ScreenWidth, DeviceManager.Instance.ScreenHeight);

	public static Vector2 RealScreenVector2 = new Vector2(Screen.width, Screen.height);

	private static float _buildRatio = 0f;

	private static float _realRatio = 0f;

	private static float _scaleRatio = 0f;
}
