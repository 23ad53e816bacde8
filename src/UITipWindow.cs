/*
 * Shows a confirmation dialog whose text, buttons, background and callbacks all come from SetData.
 * Refresh lays it out: empty texts hide their labels, and an empty cancel text hides the cancel
 * button and moves OK to the middle anchor. Button listeners are added on each OnVisible and
 * removed on OnStop. Resuming the screen acts like a cancel.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class UITipWindow : UIBase
{
	public Text Title;
	public Text LittleTitle;
	public Button BtnCancel;
	public Button BtnOK;
	public Text BtnCancelText;
	public Text BtnOKText;
	/// <summary>
	/// Indexed by the integer value of BgType. Only the image at that index is shown.
	/// </summary>
	public Image[] BackImage;
	public Transform ArchorMiddle;
	public Transform ArchorLeft;
	public Transform ArchorRight;

	private Callback OKCallbackFunc;
	private Callback CancelCallbackFunc;

	private BgType Bgtype;
	private string Content = string.Empty;
	private string SmallContent = string.Empty;
	private string CancelText = string.Empty;
	private string OKText = string.Empty;

	public UITipWindow()
	{
	}

	public override void OnCreate()
	{
		base.OnCreate();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

    public override void OnVisible()
	{
		base.OnVisible();

		EventListener();
	}

	public override void OnStop()
	{
		base.OnStop();
		BtnOK.onClick.RemoveListener(OnOKClick);
		BtnCancel.onClick.RemoveListener(OnCancelClick);
	}

	public override void OnResume()
	{
        // When the screen resumes and can take input, the cancel callback runs, so the dialog is
        // treated as dismissed.
        if(_handelAble)
        {
            OnCloseClick();
        }
		base.OnResume();
	}

	public override void OnPause()
	{
		base.OnPause();
	}

	/// <summary>
	/// Left empty, so the back key does nothing while the dialog is open.
	/// </summary>
	public override void OnBackPressed()
	{
	}

	private void OnCloseClick()
	{
		if(_handelAble && CancelCallbackFunc != null)
		{
			CancelCallbackFunc();
		}
	}

	private void OnCancelClick()
	{
        if (_handelAble && CancelCallbackFunc != null)
		{
			CancelCallbackFunc();
		}
	}

	private void OnOKClick()
	{
        if (_handelAble && OKCallbackFunc != null)
		{
			OKCallbackFunc();
		}
	}

	/// <summary>
	/// It touches the window's Text and Button fields directly, so it has to be called on an
	/// instance that already exists, such as from an OpenUI callback. Empty strings hide the
	/// matching parts.
	/// </summary>
	public void SetData(BgType bgtype, string content = "", string okText = "",
		string cancelText = "", Callback okCallbackFunc = null, Callback cancelCallbackFunc = null, string smallContent = "")
	{
		Bgtype = bgtype;
		Content = content;
		OKText = okText;
		CancelText = cancelText;
		OKCallbackFunc = okCallbackFunc;
		CancelCallbackFunc = cancelCallbackFunc;
		// Replaces the literal text "/r/n" (forward slashes) with a real newline. Actual "\r\n"
		// sequences are not changed.
		SmallContent = smallContent.Replace("/r/n", "\n");
        Refresh();
	}

	private void Refresh()
	{
        Title.text = Content;
        LittleTitle.text = SmallContent;

		if(Content == string.Empty)
		{
			Title.gameObject.SetActive(false);
		}
		else
		{
			Title.gameObject.SetActive(true);
		}

		if(SmallContent == string.Empty)
		{
			LittleTitle.gameObject.SetActive(false);
		}
		else
		{
			LittleTitle.gameObject.SetActive(true);
			LittleTitle.text = SmallContent;
		}

		if(CancelText == string.Empty)
		{
			BtnCancel.gameObject.SetActive(false);
			// With a single button, OK sits at ArchorMiddle; with two, OK goes to ArchorRight.
			// BtnCancel's position is never set here.
			BtnOK.transform.position = ArchorMiddle.position;
		}
		else
		{
			BtnCancel.gameObject.SetActive(true);
			BtnCancelText.text = CancelText;
			BtnOK.transform.position = ArchorRight.position;
		}

		// An empty OK text leaves the button's existing label as it is.
		if(OKText != string.Empty)
		{
			BtnOKText.text = OKText;
		}

		if(BackImage != null)
		{
			for (int i = 0; i < BackImage.Length; i++)
			{
				// If Bgtype is outside the array's range, every background image is hidden.
				if((int)Bgtype == i)
				{
					BackImage[i].gameObject.SetActive(true);
                }
				else
				{
					BackImage[i].gameObject.SetActive(false);
                }
			}
		}
	}

	/// <summary>
	/// Called on every OnVisible; OnStop removes the listeners again.
	/// </summary>
	private void EventListener()
	{
		BtnOK.onClick.AddListener(OnOKClick);
		BtnCancel.onClick.AddListener(OnCancelClick);
	}
}
