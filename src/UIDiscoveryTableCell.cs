/*
 * Displays one discovery entry and sends that entry's URL and title to a click callback. Init
 * fills each assigned text and loads the picture through GetPic's callback. The Button hooked up
 * in Awake forwards clicks only once an entry has been set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class UIDiscoveryTableCell : MonoBehaviour
{
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text info;
    [SerializeField]
    private Text readCount;
    [SerializeField]
    private RawImage image;

    private DiscoveryInfo _info;
    private string url;

    private Callback<string, string>  _onClickCallback;

    private void Awake()
    {
        Button button = GetComponent<Button>();
        if(button != null)
        {
            button.onClick.AddListener(OnCellClick);
        }
    }

    public void Init(DiscoveryInfo disInfo, Callback<string, string> clickCb)
    {
        // A null entry keeps the previous content and _info but still replaces the callback.
        if (disInfo != null)
        {
            _info = disInfo;
            if (title != null)
                title.text = disInfo.Title;

            if (info != null)
                info.text = disInfo.Info;

            if (readCount != null)
                readCount.text = disInfo.ReadCount + " 人阅读";

            if (image != null)
            {
                // The texture is applied when GetPic calls back, and a null texture keeps the old
                // one, so a reused pooled cell can show its previous picture until then.
                disInfo.GetPic((Texture2D getTex) =>
                {
                    if (getTex != null)
                    {
                        image.texture = getTex;
                    }
                });
            }
            url = disInfo.URL;
        }

        _onClickCallback = clickCb;
    }

    private void OnCellClick()
    {
        if(_onClickCallback != null && _info != null)
        {
            _onClickCallback(_info.URL, _info.Title);
        }
    }
}
