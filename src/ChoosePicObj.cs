/*
 * Drives a picture-choice button that marks pictures newer than the player's PicVersion with a tag
 * and reports clicks through a callback. InitPicture stores the callback and version, hooks up the
 * Button, optionally shows a texture, and then ChackTag sets _isNew. While the object is enabled
 * it listens for broadcast 1022. When that event arrives, a tagged picture loses its tag, so later
 * clicks pass the GameObject instead of null.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

[RequireComponent(typeof(Button))]
public class ChoosePicObj : MonoBehaviour
{
    private const ushort EVENT_SHARE_UNLOCK = 1022;

    // 底图
    public GameObject PicBack;
    // 空白底图
    public Transform BlankPicture;
    // 图片
    public GameObject PictureObj;

    private Callback<GameObject> _callBack;

    [SerializeField]
    private RawImage rawImage;
    [SerializeField]
    private GameObject newTag;

    private bool _isNew;
    private int _version;

    private void OnEnable()
    {
        BroadcastManager.AddListener(EVENT_SHARE_UNLOCK, ShareUnlock);
        ChackTag();
    }

    private void OnDisable()
    {
        BroadcastManager.RemoveListener(EVENT_SHARE_UNLOCK, ShareUnlock);
    }


    public void InitPicture(Callback<GameObject> callBack, Texture img = null, int version = 0)
    {
        _version = version;
        _callBack = callBack;
        // Each call adds another listener, so calling InitPicture twice makes one click invoke the
        // callback twice.
        GetComponent<Button>().onClick.AddListener(OnClick);
        if(img != null)
        {
            rawImage.texture = img;
            rawImage.SetNativeSize();
        }
        ChackTag();
    }

    public void OnClick()
    {
        if(_callBack != null)
        {
            // A still-tagged picture passes null rather than its GameObject.
            if (_isNew)
            {
                _callBack(null);
            }
            else
            {
                _callBack(gameObject);
            }
        }
    }

    private void ShareUnlock()
    {
        if (_isNew)
        {
            _isNew = false;
            newTag.SetActive(false);

            if(_version >= 9999)
            {
                _version = 0;
            }
        }
    }

    private void ChackTag()
    {
        if(newTag != null)
        {
            _isNew = false;
            newTag.SetActive(false);

            // Example: with PicVersion 3, a _version of 5 shows the tag, while a _version of 3 or
            // lower leaves it hidden.
            if(ProxyPlayer.Instance.PicVersion < _version)
            {
                _isNew = true;
                newTag.SetActive(true);
            }
        }    
    }
}
