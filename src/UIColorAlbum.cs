using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

/// <summary>
/// My works: one cell per saved work of MyWorkFile, newest first; tapping a work opens the share
/// screen with it. Back returns to the screen below; home goes to the main menu, closing the
/// settings screen first when the album was opened from there.
/// </summary>
public class UIColorAlbum : UIBase
{
    [SerializeField]
    private Button BackBtn;
    [SerializeField]
    private Button HomeBtn;
    [SerializeField]
    private Transform Content;
    // Cell template: an Image that is copied once per work and clicked through its Button.
    [SerializeField]
    private Image WorkTemp;
    [SerializeField]
    private GameObject EmptyTip;

    private List<GameObject> _cells = new List<GameObject>();
    private Callback _entranceCallback;
    private string _entrance;

    #region 重写方法

    public override void OnCreate()
    {
        base.OnCreate();
        WorkTemp.gameObject.SetActive(false);
        BackBtn.onClick.AddListener(OnBackClick);
        HomeBtn.onClick.AddListener(OnHomeClick);
    }

    public override void OnVisible()
    {
        base.OnVisible();
        Refresh();
    }

    public override void OnStop()
    {
        base.OnStop();
        _entranceCallback = null;
        _entrance = null;
    }

    public override void OnBackPressed()
    {
        OnBackClick();
    }

    #endregion

    #region 外部方法

    /// <summary>
    /// Set by the screen that opens the album. From "FromSetting", home runs callback (closing the
    /// settings screen) and opens the main menu.
    /// </summary>
    public void SetEntrance(Callback callback, string entrance)
    {
        _entranceCallback = callback;
        _entrance = entrance;
    }

    #endregion

    #region 私有方法

    private void Refresh()
    {
        for (int i = 0; i < _cells.Count; i++)
        {
            Destroy(_cells[i]);
        }
        _cells.Clear();
        List<string> works = MyWorkFile.Instance.WorkList;
        for (int i = 0; i < works.Count; i++)
        {
            // A work whose file is gone is left out.
            Texture2D tex = FileTool.LoadTextureFile(MyWorkFile.SavePath, works[i]);
            if (tex == null)
                continue;
            string path = FileTool.GetFullPath(MyWorkFile.SavePath, works[i]);
            Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            GameObject cell = Instantiate(WorkTemp.gameObject, Content);
            cell.SetActive(true);
            cell.GetComponent<Image>().sprite = sprite;
            cell.GetOrAddComponent<Button>().onClick.AddListener(() => OnWorkClick(path, sprite));
            _cells.Add(cell);
        }
        EmptyTip.SetActive(_cells.Count == 0);
    }

    private void OnWorkClick(string path, Sprite sprite)
    {
        if (_handelAble)
        {
            UIManager.Instance.PlayCommonSound("icon");
            UIManager.Instance.OpenUI(EUITYPE.SharePanel, (ui) =>
            {
                ((UISharePanel)ui).Init(path, sprite);
            });
        }
    }

    private void OnBackClick()
    {
        if (_handelAble)
        {
            UIManager.Instance.PlayCommonSound("icon");
            UIManager.Instance.CloseUI(this);
        }
    }

    private void OnHomeClick()
    {
        if (_handelAble)
        {
            UIManager.Instance.PlayCommonSound("icon");
            Callback entranceCallback = _entranceCallback;
            string entrance = _entrance;
            UIManager.Instance.CloseUI(this);
            if (entrance == "FromSetting")
            {
                entranceCallback();
                UIManager.Instance.OpenUI(EUITYPE.MainMenu);
            }
        }
    }

    #endregion
}
