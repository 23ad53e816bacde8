/*
 * Saves a picture of the screen as a PNG. TakePhoto shows a canvas, optionally clones a board
 * under an anchor, and attaches a CameraRender to renderCamera. The capture callback removes that
 * component, writes a half-size file named from the current time, and records it with MyWorkFile.
 * It then destroys the clone and hides the canvas again.
 */
using System;
using UnityEngine;
using UnityFramework;

public class FixPNG : MonoBehaviour
{
    public GameObject _Canvas;
    public Camera renderCamera;
    public Transform BoardArchor;
    private GameObject _boardCopy;
    /// <summary>
    /// Each Awake sets this, so Instance returns the most recently awakened FixPNG, or null before
    /// any has awakened.
    /// </summary>
    private static FixPNG _instance;

    public void Awake()
    {
        _instance = this;
    }
    public static FixPNG Instance
    {
        get
        {
            return _instance;
        }
    }

    public void TakePhoto(GameObject board)
    {
        _Canvas.SetActive(true);
        if (board != null)
        {
            // The clone's local position and scale are reset and its world rotation cleared, so it
            // sits on the anchor regardless of the source board's transform.
            var go = Instantiate(board, BoardArchor);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.transform.rotation = Quaternion.identity;
            _boardCopy = go;
        }

        // The whole screen is captured. For example, 1920x1080 becomes a capture from (0,0) to
        // (1920,1080), since the end point is width plus x and height plus y.
        var rect = new Rect(0, 0, Screen.width, Screen.height);
        var cameraRender = renderCamera.gameObject.AddComponent<CameraRender>();
        cameraRender.TakeScreenshot(rect.x, rect.y, rect.width + rect.x, rect.height + rect.y, ShotScreenCallback);
    }

    public void ShotScreenCallback(Texture2D texture)
    {
        Destroy(renderCamera.GetComponent<CameraRender>());
        string time = System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
        string path = string.Format("mxsxys{0}.png", time);
        // Saved at half width and height, e.g. 2048x1536 becomes 1024x768; both textures are
        // freed once the file is written.
        Texture2D captured = texture;
        texture = MyWorkTextureAlats.ScaleTexture(texture, texture.width / 2,texture.height/2);
        FileTool.WriteTextureFile(MyWorkFile.SavePath, path, texture);
        Destroy(captured);
        Destroy(texture);
        MyWorkFile.Instance.SaveMyWork(path);
        if (_boardCopy != null)
        {
            Destroy(_boardCopy);
        }
        GC.Collect();
        _Canvas.SetActive(false);
    }
}
