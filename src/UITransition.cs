/*
 * Shows the screen after a game step ends and awards 3 coins. The old total is displayed first,
 * the new total is saved at once, and an AddNum pop animation reveals the saved value. Close sends
 * the player back to step 0, while Restart and Next broadcast RestartOrNextStep with false or
 * true, then close.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class UITransition : UIBase
{
	public Button CloseBtn;
	public Button RestartBtn;
	public Button NextBtn;
	public Text CoinCount;
	public Text AddNum;

	public UITransition()
	{
    }

    public override void OnCreate()
	{
		base.OnCreate();
		// The close button uses OnBackPressed, so the back key and the button behave the same.
		// These listeners are added once, in OnCreate.
		CloseBtn.onClick.AddListener(OnBackPressed);
		RestartBtn.onClick.AddListener(OnRestart);
        NextBtn.onClick.AddListener(OnNext);
    }

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	public override void OnVisible()
	{
		base.OnVisible();
		CoinCount.text = ProxyPlayer.Instance.CoinCount.ToString();
        // Saves before the animation, so the coins are kept even if the screen closes early. For
        // example, 10 is shown while 13 is stored.
        ProxyPlayer.Instance.SaveCount(ProxyPlayer.Instance.CoinCount + 3);
        Invoke("ShowNum", 0.5f);
    }

	public override void OnStop()
	{
		base.OnStop();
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
		BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_GAME.JumpToStep, 0);
        UIManager.Instance.CloseUI(this);

        if (GameManager.Instance.CurrentStep.StepName == "LaunchBall")
        {
            UmengHandle.Instance.Event(UmengEvent.Module_1_End_Close);
        }
    }

    //重玩
    void OnRestart()
    {
        BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_GAME.RestartOrNextStep, false);
        UIManager.Instance.CloseUI(this);
    }

    //下一个
    void OnNext()
    {
        BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_GAME.RestartOrNextStep, true);
        UIManager.Instance.CloseUI(this);
    }

    /// <summary>
    /// The +3 label waits 0.3s, grows to 1.5x in 0.5s, then shrinks back in 0.8s. Together with the
    /// 0.5s Invoke, the new total shows about 2.1s after the screen opens.
    /// </summary>
    void ShowNum()
    {
        AddNum.gameObject.SetActive(true);
        Sequence sec = DOTween.Sequence();
        sec.AppendInterval(0.3f);
        sec.Append(AddNum.transform.DOScale(Vector3.one * 1.5f, 0.5f));
        sec.Append(AddNum.transform.DOScale(Vector3.one, 0.8f)).OnComplete(() => {
            AddNum.gameObject.SetActive(false);
            CoinCount.text = ProxyPlayer.Instance.CoinCount.ToString();

        });
    }
}
