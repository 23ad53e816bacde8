/*
 * Runs a timed rest screen that counts down RestTime minutes (5.0 means 300 seconds) while game
 * time is frozen and rest music plays. The countdown uses unscaled time, and the spinning disc
 * tween uses SetUpdate(true), so both keep going with Time.timeScale at 0. The pause and focus
 * handlers add time spent in the background, so leaving the app does not stop the break. The
 * screen closes when the time runs out or when the parent lock is passed after CloseRest. OnStop
 * restores time scale 1 and either the game or the main music.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;
using System.Collections;
using DG.Tweening;

public class UIRest : UIBase
{
    public Text timeText;
	public Image Disc;
	public Button CloseRest;
    Tween _tween;
    /// <summary>
    /// Measured in minutes; LateUpdate multiplies it by 60.
    /// </summary>
    private float RestTime = 5.0f;
	
	private bool _audioInit;
	private AssetItem _soundAsset;
	private AudioClip _restAudio;

    /// <summary>
    /// Total seconds of rest counted so far, in real time.
    /// </summary>
    private float _passedTime;
    private float _pauseTime;

    public UIRest()
	{
	}

	public override void OnCreate()
	{
		base.OnCreate();
        StartCoroutine(LoadAsset());
    }

	IEnumerator LoadAsset()
	{
        if (_soundAsset == null)
        {
            Debug.Log("加载休息界面资源");
            _soundAsset = new AssetItem("sound/rest", new string[] { "rest_bgm" });
            _soundAsset.SetHotUpdate(true);
            _soundAsset.SetFinishCallBack(LoadAssetDone);
        }

        ResourcesManager.Instance.Load(_soundAsset);

		// The check comes after the yield, so the frame in which LoadAssetDone provides the clip
		// still starts the music and freezes game time before the loop ends.
		while(!_audioInit)
		{
			yield return new WaitForFixedUpdate();
            if (_restAudio != null)
            {
                Time.timeScale = 0;
                AudioManager.Instance.PlayMusic(_restAudio);

            }
            else
            {
                Debug.Log("未加载休息界面背景音");
            }
        }

		yield return null;
	}

    public override void OnVisible()
	{
		base.OnVisible();

        isHandleParentLock = false;
        // These subscriptions and the listeners below are removed again in OnStop, so repeated
        // visits do not add duplicates.
        CoroutineManager.Instance.onApplicationFocus += onApplicationFocus;
        CoroutineManager.Instance.onApplicationPause += onApplicationPause;

        // Spins a full turn every 2s forever. SetUpdate(true) keeps it turning while
        // Time.timeScale is 0.
        _tween = Disc.transform.DORotate(new Vector3(0, 0, -360), 2f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1).SetUpdate(true);
        
        AudioManager.Instance.PushMusic();
        CloseRest.onClick.AddListener(StopRest);

        BroadcastManager.AddListener<bool>((ushort)EBROADCASTEVENT_UI.ParentLockResult, ParentLockResult);
    }

	public override void OnStop()
	{
		base.OnStop();
		_tween.Kill(false);
        CoroutineManager.Instance.onApplicationFocus -= onApplicationFocus;
        CoroutineManager.Instance.onApplicationPause -= onApplicationPause;
        CloseRest.onClick.RemoveListener(StopRest);

        //取消杀死动物消息
        BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_UI.UIRestPanelClosed);
        //播放主菜单背景音
        BroadcastManager.RemoveListener<bool>((ushort)EBROADCASTEVENT_UI.ParentLockResult, ParentLockResult);
        // Restores the track that was playing before the rest screen: the game music if it was
        // last, otherwise the main menu music.
        if (UIManager.Instance.LastMusic == "bgm_game")
        {
            UIManager.Instance.PlayCommonSound("bgm_game");
        }
        else
        {
            UIManager.Instance.PlayCommonSound("bgm_main");
        }

        // Unfreezes game time on every close path: timeout, a passed parent lock, or any other
        // CloseUI.
        Time.timeScale = 1;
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
		
	}

    private void LateUpdate()
    {
        // Unscaled delta is used because timeScale is 0 during the rest, which would leave
        // Time.deltaTime at zero.
        _passedTime += Time.unscaledDeltaTime;
        if (_passedTime > RestTime * 60)
        {
            //关闭家长锁
            if (isHandleParentLock)
            {
                // Closes a parent lock that is still open, so it does not stay behind once the
                // rest ends on its own.
                UIManager.Instance.CloseUI(EUITYPE.ParentLock);
            }
            UIManager.Instance.CloseUI(this);
        }
        else
        {
            // Worked example: 125.7s left gives minutes "2" → "02" and seconds "5" → "05", shown as
            // "02:05". Minutes wrap at 60 because of % 3600.
            float time = RestTime * 60 - _passedTime;
            string minutes = ((int)(time % 3600 / 60)).ToString();
            string seconds = ((int)(time % 60)).ToString();
            if (minutes.Length < 2)
            {
                minutes = "0" + minutes;
            }
            if (seconds.Length < 2)
            {
                seconds = "0" + seconds;
            }
            timeText.text = minutes + ":" + seconds;
        }
    }

    private void onApplicationPause(bool isPauses)
    {
        if (isPauses)
        {
            _pauseTime = Time.realtimeSinceStartup;
        }
        else
        {
            // Adds time spent in the background so the break keeps counting while the app is away.
            // Pause and focus can both fire; each moves _pauseTime up to now, so the second adds
            // only the moment between them.
            _passedTime += Time.realtimeSinceStartup - _pauseTime;
            _pauseTime = Time.realtimeSinceStartup;
        }
    }
	
    private void onApplicationFocus(bool isFocus)
    {
        if (!isFocus)
        {
            _pauseTime = Time.realtimeSinceStartup;
        }
        else
        {
            // For example, losing focus at 100s of real time and regaining it at 160s adds 60s, so
            // the displayed countdown drops by one minute.
            _passedTime += Time.realtimeSinceStartup - _pauseTime;
            _pauseTime = Time.realtimeSinceStartup;
        }
    }

    #region private function

    /// <summary>
    /// 停止休息
    /// </summary>
    private void StopRest()
    {
        if(_handelAble)
        {
            // Game time runs while the lock window opens; CallBackHandle freezes it again once the
            // window is up.
            Time.timeScale = 1;
            UIManager.Instance.OpenUI(EUITYPE.ParentLock, CallBackHandle);
        }
    }

    private bool isHandleParentLock;
    private void CallBackHandle(UIBase ui)
    {
        isHandleParentLock = true;
        Time.timeScale = 0;
    }

    private void ParentLockResult(bool passed)
    {
        if(isHandleParentLock)
        {
            isHandleParentLock = false;
            UIManager.Instance.CloseUI(EUITYPE.ParentLock);
            if (!passed)
            {
                // A failed lock leaves the rest running and makes CloseRest clickable again.
                _handelAble = true;
            }
            else
            {
                UIManager.Instance.CloseUI(this);

                UmengHandle.Instance.Event(UmengEvent.Rest_Close);
            }
            
        }
    }

    private	void PlayBgm()
    {
        if(_restAudio != null)
        {
            AudioManager.Instance.PlayMusic(_restAudio);
        }
        else
        {
            Debug.Log("未加载休息界面背景音");
        }
    }

	private void LoadAssetDone(AssetItem item)
	{
		Debug.Log("rest LoadAssetDone");
		if(item.AssetStage == EASSETSTAGE.RESOURCES_OBJECT_LOADED)
		{
			if(_restAudio == null)
			{
				// Only the first loaded clip is kept. The error branch leaves _audioInit false.
				_restAudio = item.AssetObjectDic["rest_bgm"] as AudioClip;
			}
			_audioInit = true;
		}
		else
		{
			Debug.LogError("MainMenu 加载音频资源失败");
		}
	}
    #endregion
}
