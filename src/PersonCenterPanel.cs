/*
 * Shows the stored baby name, sex and head picture in the settings area, and opens BabyDataPanel
 * to edit them. Open registers the button handlers, pulls the list from ProxyPlayer, fills the
 * view and only then enables handling. Editing passes the list and ReLoadData to the child panel,
 * which calls ReLoadData after a save so this view reloads and redraws. The work button opens the
 * colour album and gives it a way to close the settings UI.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class PersonCenterPanel : SettingChildPanelBase
{
    public Button WorkBtn;

    public Button PortraitBtn;
    public Button NameBtn;

    public GameObject BoyFrame;
    public GameObject GirlFrame;

    public Sprite BoyDefaultHead;
    public Sprite GirlDefaultHead;

    public GameObject DefaultPanel;
    public BabyDataPanel BabyPanel;

    public Image PortraitImg;

    private List<string> _babyDataList;

    /// <summary>
    /// Set only at the end of Open, so clicks before the first Open are ignored.
    /// </summary>
    private bool _handleAble = false;

    public override void Open(Callback callback = null)
    {
        EventListener();
        Init();
        Refresh();
        _handleAble = true;
        base.Open();
    }

    void EventListener()
    {
        // Removed first, so opening the panel again does not add them twice.
        WorkBtn.onClick.RemoveListener(OnWorkClick);
        PortraitBtn.onClick.RemoveListener(OnPortraitClick);
        NameBtn.onClick.RemoveListener(OnPortraitClick);
        WorkBtn.onClick.AddListener(OnWorkClick);
        PortraitBtn.onClick.AddListener(OnPortraitClick);
        // The name button opens the same edit panel as the portrait button.
        NameBtn.onClick.AddListener(OnPortraitClick);
    }

    void Init()
    {
        ProxyPlayer.Instance.InitBabyDataList();
        _babyDataList = ProxyPlayer.Instance.BabyDataList;
    }

    void Refresh()
    {
        if (_babyDataList != null)
        {
            SetName(_babyDataList[0]);
            SetAge(_babyDataList[1]);
            SetSex(_babyDataList[2]);
            // SetSex must run before SetPortrait, because SetPortrait picks the default head from
            // GirlFrame's active state.
            SetPortrait();
        }
        // Always returns to the summary view, closing the edit panel if it is still open, as it is
        // when ReLoadData runs from a save.
        DefaultPanel.gameObject.SetActive(true);
        if (BabyPanel.gameObject.activeSelf)
        {
            BabyPanel.Close();
        }
    }

    void OnWorkClick()
    {
        if (_handleAble)
        {
            UIManager.Instance.OpenUI(EUITYPE.ColorAlbum, SetColorAlbumCallback);
            UmengHandle.Instance.Event(UmengEvent.home_setting_2_Mywork);
        }
    }

    void OnPortraitClick()
    {
        if (_handleAble && BabyPanel != null)
        {
            DefaultPanel.gameObject.SetActive(false);
            // ReLoadData becomes the save callback, and the child panel edits _babyDataList
            // directly.
            BabyPanel.Open(ReLoadData, _babyDataList);
            UmengHandle.Instance.Event(UmengEvent.home_setting_2_information);
        }
    }

    private void ReLoadData()
    {
        Init();
        Refresh();
    }

    private void SetName(string name)
    {
        Text nameText = NameBtn.GetComponentInChildren<Text>(true);
        Regex reg = new Regex(@"\p{Cs}");
        // Shows a fixed placeholder when the name is empty, or is the three-unit surrogate case
        // that BabyDataPanel clears. Otherwise surrogate code units are stripped, so "Ann"
        // followed by one emoji (five units) shows as "Ann".
        if (name == string.Empty || (reg.IsMatch(name) && name.Length == 3))
        {
            nameText.text = "宝宝的名字";
        }
        else if (name != string.Empty)
        {
            name = Regex.Replace(name, @"\p{Cs}", string.Empty);
            nameText.text = name;
        }

    }

    private void SetAge(string birth)
    {

    }
    private void SetSex(string sex)
    {
        BoyFrame.gameObject.SetActive(true);
        GirlFrame.gameObject.SetActive(false);
        if ("1".Equals(sex))
        {
            BoyFrame.gameObject.SetActive(false);
            GirlFrame.gameObject.SetActive(true);
        }
    }

    private void SetPortrait()
    {
        Texture2D headImage = null;
        string dataPath = string.Empty;
        dataPath = Application.persistentDataPath;

        string headImagePath = string.Empty;
        if (System.IO.File.Exists(dataPath + "/userHeadImage.png"))
        {
            headImagePath = dataPath + "/userHeadImage.png";
        }

        if (headImagePath != string.Empty)
        {
            headImage = FileTool.LoadTextureFile(dataPath, "userHeadImage.png");

            if (headImage != null)
            {
                Debug.Log(" SetPortrait  img.width = " + headImage.width + "  img.height = " + headImage.height);

                PortraitImg.sprite = Sprite.Create(headImage, new Rect(0, 0, headImage.width, headImage.height), new Vector2(0.5f, 0.5f));
            }
        }


        // Falls back to the sex-matched default head when the file is missing or fails to load.
        if (headImage == null)
        {
            if (GirlFrame.activeSelf)
            {
                PortraitImg.sprite = GirlDefaultHead;
            }
            else
            {
                PortraitImg.sprite = BoyDefaultHead;
            }
        }
    }

    private void SetColorAlbumCallback(UIBase uI)
    {
        var colorAlum = (UIColorAlbum)uI;

        // Gives the album CloseSetting, which closes the Setting UI, together with the FromSetting
        // entrance tag.
        colorAlum.SetEntrance(CloseSetting, "FromSetting");
    }

    private void CloseSetting()
    {
        UIManager.Instance.CloseUI(EUITYPE.Setting);
    }

}
