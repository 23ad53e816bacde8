/*
 * Edits a three-entry baby record in place: the name at index 0, the birth date at index 1, and
 * the sex at index 2, where "1" means girl. It also manages a head picture kept as
 * userHeadImage.png under Application.persistentDataPath. Open binds the caller's list and save
 * callback, fills the view and subscribes to avatar results. The input, toggle and date handlers
 * then write straight into that list. Saving passes the list to ProxyPlayer, writes Head's texture
 * back to the file, runs the callback and closes.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class BabyDataPanel : MonoBehaviour
{
    public Button SaveBtn;
    public Button PortraitBtn;

    public InputField NameInput;
    public InputField DateInput;
    public Toggle TogglePrince;
    public Toggle TogglePrincess;

    public Image BoyTog;
    public Image GirlTog;

    public Image Head;

    public DatePanel DateP;

    public Button CancelBtn;

    public Button GetPicBtn;
    public Button ToCameraBtn;
    public GameObject TakePicChoose;

    private List<string> _babyDataList;
    private Callback _saveCallback;
    /// <summary>
    /// False until Open has run, so the sex toggles and Save do nothing before a list is bound.
    /// Close does not reset it.
    /// </summary>
    private bool _handleAble = false;

    // Use this for initialization
    void Start ()
    {
        EventListener();
    }

	/// <summary>
	/// The callback and list are stored before Refresh, because Refresh reads indices 0 to 2 of the
	/// list. Input is accepted only after that.
	/// </summary>
	public void Open(Callback callback, List<string> babyDataList)
    {
        _saveCallback  = callback;
        _babyDataList = babyDataList;
        Refresh();
        gameObject.SetActive(true);
        _handleAble = true;
        // Paired with the removal in Close, so avatar results reach this panel only while it is
        // open.
        BroadcastManager.AddListener<string>((ushort)BroadcastCmd.AvatarResult, OnAvaterCallBack);
    }

    public void Close()
    {
        BroadcastManager.RemoveListener<string>((ushort)BroadcastCmd.AvatarResult, OnAvaterCallBack);
        gameObject.SetActive(false);
    }

    public void ChooseDate()
    {
        DateP.gameObject.SetActive(true);
        DateP.Open(new DatePanel.DateResult(SetDate));
    }

    void EventListener()
    {
        PortraitBtn.onClick.AddListener(OnPortraitClick);
        CancelBtn.onClick.AddListener(OnCancelClick);
        GetPicBtn.onClick.AddListener(OnGetPicClick);
        ToCameraBtn.onClick.AddListener(OnToCameraClick);
        SaveBtn.onClick.AddListener(OnSaveClick);
        NameInput.onValueChanged.AddListener(OnNameChanged);
        TogglePrince.onValueChanged.AddListener(OnTogPriceChanged);
        TogglePrincess.onValueChanged.AddListener(OnTogPricessChanged);
    }

    void Refresh()
    {
        // Expects the list to hold at least three entries. The boy marker is the default, and only
        // the exact string "1" at index 2 switches to the girl marker.
        NameInput.text = _babyDataList[0];
        DateInput.text = _babyDataList[1];
        GirlTog.gameObject.SetActive(false);
        BoyTog.gameObject.SetActive(true);
        if ("1".Equals(_babyDataList[2]))
        {
            GirlTog.gameObject.SetActive(true);
            BoyTog.gameObject.SetActive(false);
        }
        // If no saved picture file exists, Head keeps the sprite it already has.
        SetPortrait();
    }

    void OnPortraitClick()
    {
        TakePicChoose.gameObject.SetActive(true);
        SaveBtn.gameObject.SetActive(false);
    }

    void OnCancelClick()
    {
        TakePicChoose.gameObject.SetActive(false);
        SaveBtn.gameObject.SetActive(true);
    }

    void OnGetPicClick()
    {
        OnCancelClick();
        // Both source buttons make the same device request, naming the result handler and the file
        // userHeadImage.png. They differ only in the last argument: "2" here and "1" for the
        // camera button. The outcome comes back through the AvatarResult broadcast.
        DeviceEventHandle.Instance.CallFunction("SettingAvaterFormMobile", new object[] { "DeviceEventHandle", "OnAvaterCallBack", "userHeadImage.png", "2" });
    }

    void OnToCameraClick()
    {
        OnCancelClick();
        DeviceEventHandle.Instance.CallFunction("SettingAvaterFormMobile", new object[] { "DeviceEventHandle", "OnAvaterCallBack", "userHeadImage.png", "1" });
    }

    /// <summary>
    /// 保存
    /// </summary>
    void OnSaveClick()
    {

        if (_handleAble)
        {
            //****初始化完成前不给保存

            ProxyPlayer.Instance.SaveDatas(_babyDataList);
            // The picture file is written before the callback runs, so a caller that reloads, such
            // as PersonCenterPanel.ReLoadData, reads the new picture.
            SavePortraitPic();

            if (_saveCallback != null)
            {
                _saveCallback();
            }

            Close();
        }
    }

    void OnNameChanged(string text)
    {
        Regex reg = new Regex(@"\p{Cs}");
        // Clears the name only when it contains a surrogate code unit and is exactly three UTF-16
        // units long. For example, one two-unit emoji plus one letter becomes empty. One emoji
        // plus two letters (length 4) is stored unchanged.
        if (reg.IsMatch(text) && text.Length == 3)
        {
            text = string.Empty;
        }

        _babyDataList[0] = text;
    }

    void OnTogPriceChanged (bool isOn)
    {
        if (_handleAble)
        {
            // Only the switch-on event acts. An off event leaves the markers and index 2
            // unchanged.
            if (isOn)
            {
                GirlTog.gameObject.SetActive(false);
                BoyTog.gameObject.SetActive(true);
                _babyDataList[2] = "0";
            }
        }
    }

    void OnTogPricessChanged(bool isOn)
    {
        if (_handleAble)
        {
            if (isOn)
            {
                GirlTog.gameObject.SetActive(true);
                BoyTog.gameObject.SetActive(false);
                _babyDataList[2] = "1";
            }
        }
    }

    void OnAvaterCallBack(string strResult)
    {
        if (strResult != null)
        {
            Debug.Log("OnAvaterCallBack strResult = " + strResult);
        }
        else
        {
            Debug.Log("OnAvaterCallBack strResult = null");
            return;
        }

        // The result is compared with the enum member names as strings. Only success reloads the
        // picture; any other result leaves Head as it is.
        if (strResult.Equals(ENUM_AVATAR_RESULT.eResult_Success.ToString()))
        {
            StartCoroutine(LoadTexture("userHeadImage.png"));
        }
        else if ((strResult.Equals(ENUM_AVATAR_RESULT.eResult_Cancel.ToString()) ||
               strResult.Equals(ENUM_AVATAR_RESULT.eResult_Failed.ToString())))
        {

        }
    }

    void SetPortrait()
    {
        Texture2D headImage = null;
        string dataPath = string.Empty;
        dataPath = Application.persistentDataPath;
        if (System.IO.File.Exists(dataPath + "/userHeadImage.png"))
        {
            headImage = FileTool.LoadTextureFile(dataPath, "userHeadImage.png");
            if (headImage != null)
            {
                Debug.Log("img.width = " + headImage.width + "  img.height = " + headImage.height);

                Head.sprite = Sprite.Create(headImage, new Rect(0, 0, headImage.width, headImage.height), new Vector2(0.5f, 0.5f));
            }
        }
    }

    /// <summary>
    /// 保存头像
    /// </summary>
    void SavePortraitPic()
    {
        Sprite sp = Head.sprite;

        // Skips the write when there is no sprite, or when Head still shows the sprite named
        // UI_Setting_BI_ChooseHeadBg.
        if (sp != null && sp.name != "UI_Setting_BI_ChooseHeadBg")
        {
            byte[] bytes = sp.texture.EncodeToPNG();

            string dataPath = string.Empty;
            dataPath = Application.persistentDataPath;
            System.IO.File.WriteAllBytes(dataPath + "/userHeadImage.png", bytes);
        }
    }

    /// <summary>
    /// Called back by DatePanel once a date is picked. The text field and index 1 receive the same
    /// string.
    /// </summary>
    void SetDate(string year, string month, string day)
    {
        DateInput.text = year + "-" + month + "-" + day;
        // Stored as the three parts joined in the order given, as "year-month-day".
        _babyDataList[1] = year + "-" + month + "-" + day;
    }
    IEnumerator LoadTexture(string name)
    {
        string dataPath = string.Empty;
        dataPath = Application.persistentDataPath;
        Texture2D headImage = FileTool.LoadTextureFile(dataPath, name);

        if (headImage != null)
        {
            Debug.Log("texture.width = " + headImage.width + "  texture.height = " + headImage.height);

            Head.sprite = Sprite.Create(headImage, new Rect(0, 0, headImage.width, headImage.height), new Vector2(0.5f, 0.5f));
        }
        // All loading happens before this yield, so Head changes in the same frame that
        // StartCoroutine is called.
        yield return null;
    }
}
