using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Frame-by-frame animation: shows Frames on Img one after another, FrameTime seconds each, while
/// playing and active. Play resumes from the current frame; SetToBegin goes back to the first.
/// </summary>
public class FrameAnima : MonoBehaviour
{
    [SerializeField]
    private Image Img;
    [SerializeField]
    private Sprite[] Frames = new Sprite[0];
    [SerializeField]
    private float FrameTime = 0.1f;
    [SerializeField]
    private bool Loop = true;

    private int _index;
    private float _time;
    private bool _isPlaying;

    public bool IsPlaying
    {
        get { return _isPlaying; }
    }

    public void Play()
    {
        _isPlaying = true;
    }

    public void Stop()
    {
        _isPlaying = false;
    }

    public void SetToBegin()
    {
        _index = 0;
        _time = 0;
        ShowFrame();
    }

    private void Update()
    {
        if (!_isPlaying || Frames.Length == 0)
            return;
        _time += Time.deltaTime;
        while (_time >= FrameTime)
        {
            _time -= FrameTime;
            if (_index < Frames.Length - 1)
            {
                _index++;
            }
            else if (Loop)
            {
                _index = 0;
            }
            else
            {
                // A one-shot animation stops on its last frame.
                _isPlaying = false;
                break;
            }
        }
        ShowFrame();
    }

    private void ShowFrame()
    {
        if (_index < Frames.Length)
        {
            Img.sprite = Frames[_index];
        }
    }
}
