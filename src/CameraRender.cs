/*
 * Captures a screen rectangle into a new RGBA32 texture after raising anti-aliasing to 8.
 * TakeScreenshot arms the capture; the camera's post-render callback then reads the pixels, sets
 * anti-aliasing to 2 and hands the texture to the callback, which then owns it.
 */
using UnityEngine;
using UnityFramework;

public class CameraRender : MonoBehaviour
{
    private bool capturing = false;
    private Rect captureRect;
    private int noAACountdown = 0;
    private Callback<Texture2D> _callback;
    private int  _antiAliasingSettings = 2; 

    public void TakeScreenshot(float startX, float startY,float endX,float endY,Callback<Texture2D> callback)
    {
        _callback=callback;
        QualitySettings.antiAliasing = 8;
        captureRect = new Rect(startX, startY, endX-startX, endY-startY);
        noAACountdown = 2;
        capturing = true;
    }
    void OnPostRender()
    {
        if (capturing)
        {
            // The first post-render after TakeScreenshot only counts down from 2 to 1. The second
            // one reaches 0 and reads the pixels.
            noAACountdown--;
            if (noAACountdown > 0)
                return;
            Texture2D renderResult = new Texture2D(Mathf.RoundToInt(captureRect.width), Mathf.RoundToInt(captureRect.height), TextureFormat.RGBA32, false);
            renderResult.ReadPixels(captureRect, 0, 0, false);
            renderResult.Apply();

            capturing = false;
            QualitySettings.antiAliasing = _antiAliasingSettings;
            if(_callback!=null)
                _callback(renderResult);
        }
    }
}
