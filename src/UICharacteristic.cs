/*
 * Shows a one-time tip panel. Becoming visible stores a PlayerPrefs key, and
 * ShouldShowCharacteristicTip returns false once that key exists. The close button and the back
 * press both close the panel, but only while _handelAble is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class UICharacteristic : UIBase
{
    [SerializeField] private Button CharacteristicCloseBtn;
    
    private const string characteristicSaveKey = "CharacteristicSaveKey";
    
    public override void OnCreate()
    {
        base.OnCreate();
        RegisterButton();
    }
    
    public override void OnVisible()
    {
        base.OnVisible();
        SaveCharacteristicShowed();
    }
    
    public override void OnBackPressed()
    {
        CloseBtnClick();
    }
    
    public static bool ShouldShowCharacteristicTip()
    {
        var should = true;
        // Only the key's presence matters; the stored "1" is never read.
        if (PlayerPrefs.HasKey(characteristicSaveKey))
        {
            should = false;
        }
        return should;
    }
    
    private void SaveCharacteristicShowed()
    {
        PlayerPrefs.SetString(characteristicSaveKey, "1");
        PlayerPrefs.Save();
    }
    
    private void RegisterButton()
    {
        CharacteristicCloseBtn.onClick.AddListener(CloseBtnClick);
    }
    
    private void CloseBtnClick()
    {
        if (_handelAble)
        {
            UIManager.Instance.CloseUI(this);
        }
    }
    
}
