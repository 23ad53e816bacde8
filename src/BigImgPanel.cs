using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one picture (a QR code) full size over the settings screen until it is tapped closed.
/// </summary>
public class BigImgPanel : MonoBehaviour
{
    [SerializeField]
    private Image Img;
    [SerializeField]
    private Button CloseBtn;

    private void Awake()
    {
        CloseBtn.onClick.AddListener(Close);
    }

    public void Open(Sprite sprite)
    {
        Img.sprite = sprite;
        gameObject.SetActive(true);
    }

    private void Close()
    {
        gameObject.SetActive(false);
    }
}
