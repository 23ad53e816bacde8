/*
 * Drives a settings screen made of child panels switched by toggles. Init pairs the parallel
 * inspector lists TypeList, ToggleList, UIPanelList, MenuBtnImgList and TitleList by index into
 * dictionaries keyed by panel type. OnCreate then hooks every toggle to ToggleChanged and calls it
 * once so the toggle that starts on opens its panel. ToggleChanged asks ChangedPanel to open the
 * new panel first, closes the old one only if that succeeds, and otherwise flips the toggles back.
 * While visible, the screen shows sprites sent on OpenBigImgPanelKey in ImgPanel; the home button
 * and back key close it and open the main menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityFramework;


public class UISetting : UIBase 
{    
	public Button HomeBtn;//-->导航条
	public List<SettingChildPanelType> TypeList;
	public List<Toggle> ToggleList;
	public List<SettingChildPanelBase> UIPanelList;
    public List<Image> MenuBtnImgList;
    public List<Text> TitleList;
    public BigImgPanel ImgPanel;


    private Dictionary<SettingChildPanelType, Toggle> _toggleList;
	private Dictionary<SettingChildPanelType, SettingChildPanelBase> _uIPanelList;
    private Dictionary<SettingChildPanelType, Image> _menuBtnImgList;
    private Dictionary<SettingChildPanelType, Text> _titleList;
    /// <summary>
    /// Panel type currently open; it holds the enum's default value until ToggleChanged makes its
    /// first successful switch.
    /// </summary>
    private SettingChildPanelType _currentType; 
	
 
	public override void OnCreate()
	{
		base.OnCreate();
		this.HomeBtn.onClick.AddListener(OnHomeClick);
        Init();
        if (_toggleList != null)
        {
            var keys = new List<SettingChildPanelType>(_toggleList.Keys);
            for (var i = 0; i < keys.Count; i++)
            {               
                 _toggleList[keys[i]].onValueChanged.AddListener(ToggleChanged);
            }
        }
        // The bool argument is ignored; ToggleChanged reads every toggle's isOn itself, so this
        // call just syncs the panels with the toggles' starting state.
        ToggleChanged(true);
		if (DeviceManager.Instance.NetworkStage == ENETWORKTYPE.None|| !ProxyNetData.Instance.ParentCenterAppShow)
		{
			// Index 5 is the sixth toggle in the inspector list; it is hidden when there is no
			// network or the ParentCenterAppShow flag is off.
			ToggleList[5].gameObject.SetActive(false);
		}
		else
		{
			ToggleList[5].gameObject.SetActive(true);
		}
	}
	
	#region supermethod
	public override void OnDestroy()
	{
		base.OnDestroy();
		if (this._toggleList!=null)
		{
			_toggleList.Clear();
			_toggleList = null;
		}
		if (this._uIPanelList != null)
		{
			_uIPanelList.Clear();
			_uIPanelList = null;
		}
        if (this._menuBtnImgList != null)
        {
            _menuBtnImgList.Clear();
            _menuBtnImgList = null;
        }
        if (this._titleList != null)
        {
            _titleList.Clear();
            _titleList = null;
        }
	}

	public override void OnVisible()
	{
		base.OnVisible();
		// Added here and removed in OnStop, so big-image requests are handled only while the
		// screen is visible.
		BroadcastManager.AddListener<Sprite>((ushort)EBROADCASTEVENT_UI.OpenBigImgPanelKey, OpenBigImgPanel);
	}

	public override void OnStop()
	{
		base.OnStop();
		BroadcastManager.RemoveListener<Sprite>((ushort)EBROADCASTEVENT_UI.OpenBigImgPanelKey, OpenBigImgPanel);
	}

	public override void OnResume()
	{
		base.OnResume();
	}

	public override void OnPause()
	{
		base.OnPause();
	}

	public override void OnBackPressed()
	{
		if(_handelAble)
			this.OnHomeClick();
	}
	#endregion
	private void OnHomeClick()//返回至上一个App画面
	{
		if (_handelAble)
		{
			UIManager.Instance.PlayCommonSound("icon");
			UIManager.Instance.CloseUI(this);
			UIManager.Instance.OpenUI(EUITYPE.MainMenu);
		}
           
	    
	}

    /// <summary>
    /// Runs for each toggle change, including the toggle turning off. It scans all toggles and the
    /// last one found on, in key order, wins; when none is on, the type falls back to AboutUs.
    /// </summary>
    private void ToggleChanged(bool isOn)
    {
        var type = SettingChildPanelType.AboutUs;
        var keys = new List<SettingChildPanelType>(_toggleList.Keys);
        for (var i = 0; i < keys.Count; i++)
        {
            if (_toggleList[keys[i]].isOn)
                type = keys[i];
        }
        if (_currentType!=type)
        {
            if (ChangedPanel(type, true))
            {
                ChangedPanel(_currentType, false);
                _currentType = type;
            }
            else
            {
                // The switch was refused, so the toggles are put back to match the panel that is
                // still open.
                _toggleList[_currentType].isOn = true;
                _toggleList[type].isOn = false;
                return;
            }
           
            // Reports the panel just opened; a refused switch returned above and reports nothing.
            if (_currentType == SettingChildPanelType.AboutUs)
            {
                UmengHandle.Instance.Event(UmengEvent.home_setting_1);
            }
            else if (_currentType == SettingChildPanelType.PersonCenter)
            {
                UmengHandle.Instance.Event(UmengEvent.home_setting_2);
            }
            else if (_currentType == SettingChildPanelType.FeedBack)
            {
                UmengHandle.Instance.Event(UmengEvent.home_setting_3);
            }
            else if (_currentType == SettingChildPanelType.Setting)
            {
                UmengHandle.Instance.Event(UmengEvent.home_setting_4);
            }
            else if (_currentType == SettingChildPanelType.RecApp)
            {
                UmengHandle.Instance.Event(UmengEvent.home_setting_5);
            }
            else if (_currentType == SettingChildPanelType.RecFriend)
            {
                UmengHandle.Instance.Event(UmengEvent.home_setting_6);
            }
        }
    }        

    /// <summary>
    /// 打开图片大图显示面板
    /// </summary>
    /// <param name="sprite"></param>
    private void OpenBigImgPanel(Sprite sprite)
    {
        if (ImgPanel != null)
        {
            ImgPanel.Open(sprite);
        }
    }

    private void Init()
    {
        this._toggleList = new Dictionary<SettingChildPanelType, Toggle>();
		this._uIPanelList = new Dictionary<SettingChildPanelType, SettingChildPanelBase>();
        this._menuBtnImgList = new Dictionary<SettingChildPanelType, Image>();
        this._titleList = new Dictionary<SettingChildPanelType, Text>();
        // All five lists must be assigned. The loop indexes them by TypeList's count, so each list
        // needs at least that many entries, and a repeated type makes Dictionary.Add throw.
        if (TypeList != null && ToggleList != null && UIPanelList != null && MenuBtnImgList != null && TitleList != null)
        {
            for (var i = 0; i < TypeList.Count; i++)
            {
                this._toggleList.Add(TypeList[i], ToggleList[i]);
                this._uIPanelList.Add(TypeList[i], UIPanelList[i]);
                this._menuBtnImgList.Add(TypeList[i], MenuBtnImgList[i]);
                this._titleList.Add(TypeList[i], TitleList[i]);
            }
        }
    }
    /// <summary>
    /// Returns false and changes nothing for None, or when opening a panel whose title text
    /// contains "Rec" while offline. Otherwise it opens or closes the panel, marks or unmarks the
    /// title and plays the click sound. The check reads the title text rather than the type.
    /// </summary>
    private bool ChangedPanel(SettingChildPanelType type, bool open)
    {
        if (type==SettingChildPanelType.None)
        {
            return false;
        }
        if (_titleList[type].text.Contains("Rec")&&open && DeviceManager.Instance.NetworkStage == ENETWORKTYPE.None)
        {
            return false;
        }
        var color = Color.white;
        if (open)
        {
            color = new Color(1f, 0.99215686f, 0.36862746f);
            // Opening prefixes the marker and tints the title yellow, e.g. "Rec Apps" becomes
            // "●Rec Apps"; closing removes every "●" and restores white.
            _titleList[type].text = "●" + _titleList[type].text;
            _uIPanelList[type].Open();
        }        
        else
        {
            _titleList[type].text = _titleList[type].text.Replace("●", string.Empty);
            _uIPanelList[type].Close();
        }
        _titleList[type].color = color;
        UIManager.Instance.PlayCommonSound("icon");
        return true;
    }
}
