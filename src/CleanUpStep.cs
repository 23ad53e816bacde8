/*
 * Runs a sorting round in which the player picks, from three articles, the one whose color matches
 * a box, along a path of 20 articles. Init groups article data by color, and Prepare loads step
 * sounds, article textures and color sounds. BeginStep builds the random path and fills two
 * ArticaleQuestion panels, one shown and one waiting. Each click reaches OnClickCallback, which
 * chains Invoke delays: a right pick plays a color sound, a praise, then slides and swaps the
 * panels, while a wrong pick plays a sound and reopens input. _schedule indexes the shown
 * question, and Mask blocks clicks during feedback.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityFramework;

public class CleanUpStep : GameStepBase, IGameStep
{
	public List<Articledata> ArticalePath
	{
		get
		{
			return this._articalePath;
		}
	}

	public Dictionary<int, List<Articledata>> ColorArticleDic
	{
		get
		{
			return this._colorArticleDic;
		}
	}

	private void Update()
	{
		if (this._isGuide)
		{
			this.guideTime += Time.deltaTime;
			// Replays the guide clip with a five-second gap, so a 3-second clip starts again every
			// 8 seconds until the first click clears _isGuide.
			if (this.guideTime >= this._stepClicp["guide"].length + 5f)
			{
				this.guideTime = 0f;
				AudioManager.Instance.PlaySound(this._stepClicp["guide"], false, 1, null);
			}
		}
	}

	public override void Init()
	{
		base.Init();
		ArticleXToData articleData = XmlManager.Instance.ArticleData;
		this._articaleDataList = articleData.List;
		this._articalePath = new List<Articledata>();
		this._colorArticleDic = new Dictionary<int, List<Articledata>>();
		// _colorArticleDic keeps every article of each of the five colors; RandomPath copies from
		// it, so it is never used up.
		for (int i = 0; i < this._colorArr.Length; i++)
		{
			this.ClassifyByColor(this._colorArr[i]);
		}
		// Both panels share one callback and one color dictionary, so a click on either panel
		// reaches OnClickCallback.
		this.ArticaleQus_1.Init(new Callback<ArticaleOption>(this.OnClickCallback), this._colorArticleDic);
		this.ArticaleQus_2.Init(new Callback<ArticaleOption>(this.OnClickCallback), this._colorArticleDic);
	}

	public override IEnumerator Prepare(object customPar = null)
	{
		UIManager.Instance.OpenUI(EUITYPE.Waiting, new Callback<UIBase>(this.UIWaitingAppeared));
		// Each AssetItem is built once and kept, and later Prepare calls pass the same item to
		// LoadAssetIfNeed.
		if (this._stepSoundAsset == null)
		{
			List<string> assetObjectNameList = new List<string>();
			for (int i = 0; i < this._clipName.Length; i++)
			{
				assetObjectNameList.Add(this._stepSoundHead + this._clipName[i]);
			}
			for (int i = 0; i < 3; i++)
			{
				// Praise clips carry a 1-based suffix, from s2_praise_1 to s2_praise_3.
				assetObjectNameList.Add(this._praiseHead + (i + 1));
			}
			this._stepSoundAsset = new AssetItem("sound/step2", assetObjectNameList.ToArray()).SetHotUpdate(true).SetFinishCallBack(new Callback<AssetItem>(this.LoadStepSoundAssetDone), null, null);
		}
		this.LoadAssetIfNeed(this._stepSoundAsset);
		if (this._articaleAsset == null)
		{
			List<string> articleNames = new List<string>();
			for (int i = 0; i < this._articaleDataList.Count; i++)
			{
				// Texture names use each article's Id in data-list order, and LoadArticleAssetDone
				// relies on that order to fill _articaleSprite by position.
				articleNames.Add(this._articaleHead + this._articaleDataList[i].Id);
			}
			this._articaleAsset = new AssetItem("uitexture/step2", articleNames.ToArray()).SetHotUpdate(true).SetFinishCallBack(new Callback<AssetItem>(this.LoadArticleAssetDone), null, null);
		}
		this.LoadAssetIfNeed(this._articaleAsset);
		if (this._colorSoundAsset == null)
		{
			List<string> colorSoundNames = new List<string>();
			for (int i = 0; i < this._colorId.Length; i++)
			{
				colorSoundNames.Add(this._colorSoundHead + this._colorId[i]);
			}
			this._colorSoundAsset = new AssetItem("sound/color", colorSoundNames.ToArray()).SetHotUpdate(true).SetFinishCallBack(new Callback<AssetItem>(this.LoadColorSoundAssetDone), null, null);
		}
		this.LoadAssetIfNeed(this._colorSoundAsset);
		// Each finished load lowers the counter, a failed one too (its error is logged), so this
		// loop ends once all three are done.
		while (this._needLoadResCount > 0)
		{
			yield return new WaitForFixedUpdate();
		}
		yield return null;
		yield break;
	}

	public override void ReleaseAsset()
	{
	}

	public override void BeginStep()
	{
		UIManager.Instance.OpenUI(EUITYPE.Waiting, new Callback<UIBase>(this.UIWaitingAppeared));
		BroadcastManager.AddListener((ushort)EBROADCASTEVENT_UI.CleanUpStep_HomeBtnClick, new Callback(this.OnHomeClick));
		this.Mask.SetActive(false);
		// The path is built before GetOneQuestion reads it at indexes 0 and 1.
		this.RandomPath();
		this.MxsAniHandle(0);
		// Panel 1 starts in the shown slot QuestionPos[1] and panel 2 in the waiting slot
		// QuestionPos[2].
		this.ArticaleQus_1.transform.localPosition = this.QuestionPos[1].localPosition;
		this.ArticaleQus_2.transform.localPosition = this.QuestionPos[2].localPosition;
		this.ArticaleQus_1.Refresh(this._articalePath, this._articaleSprite);
		this.ArticaleQus_2.Refresh(this._articalePath, this._articaleSprite);
		this._currentQus = this.ArticaleQus_1;
		this._tempQus = this.ArticaleQus_2;
		this._currentQus.GetOneQuestion(this._schedule);
		// The next question is prepared ahead on the waiting panel, so it is ready when the panels
		// slide.
		this._tempQus.GetOneQuestion(this._schedule + 1);
		if (ProxyPlayer.Instance.Part2Guide)
		{
			// The guide is placed on the option with the right color for the first question.
			this.Guide.transform.position = this._currentQus.GetRightPos(this._schedule).position;
			this.Guide.gameObject.SetActive(true);
			this.Guide.Play();
		}
		else
		{
			this.Guide.gameObject.SetActive(false);
		}
	}

	public override void QuitStep(bool isRestart = false)
	{
		// Cancels any pending Invoke chain, such as praise, slide or welcome, so none fires after
		// the step is left.
		base.CancelInvoke();
		BroadcastManager.RemoveListener((ushort)EBROADCASTEVENT_UI.CleanUpStep_HomeBtnClick, new Callback(this.OnHomeClick));
		this._articalePath.Clear();
		this._schedule = 0;
		this.guideTime = 0f;
		this._isGuide = false;
		this.welcomeAudio = false;
		this.MxsAniHandle(-1);
		UIManager.Instance.CloseUI(EUITYPE.CleanUp, null);
		// On restart, textures and clips are kept. Otherwise audio data is unloaded and the caches
		// are nulled, and the load callbacks, which fill a cache only while it is null, fill them
		// again on the next load.
		if (!isRestart)
		{
			this._articaleSprite = null;
			if (this._stepClicp != null)
			{
				for (int i = 0; i < this._clipName.Length; i++)
				{
					if (this._stepClicp.ContainsKey(this._clipName[i]))
					{
						this._stepClicp[this._clipName[i]].UnloadAudioData();
					}
				}
				this._stepClicp = null;
			}
			if (this._colorClip != null)
			{
				for (int j = 0; j < this._colorId.Length; j++)
				{
					if (this._colorClip.ContainsKey(this._colorId[j]))
					{
						this._colorClip[this._colorId[j]].UnloadAudioData();
					}
				}
				this._colorClip = null;
			}
			if (this._praiseClip != null)
			{
				for (int i = 0; i < 3; i++)
				{
					this._praiseClip[i].UnloadAudioData();
				}
				this._praiseClip = null;
			}
		}
	}

	public override void Finish()
	{
	}

	private void LoadArticleAssetDone(AssetItem item)
	{
		// Textures are stored by position in _articaleDataList, so texture i belongs to data item
		// i.
		if (item.AssetStage == EASSETSTAGE.RESOURCES_OBJECT_LOADED)
		{
			if (this._articaleSprite == null)
			{
				this._articaleSprite = new Texture[this._articaleDataList.Count];
				for (int i = 0; i < this._articaleSprite.Length; i++)
				{
					this._articaleSprite[i] = item.AssetObjectDic[this._articaleHead + this._articaleDataList[i].Id] as Texture;
				}
			}
			this._needLoadResCount--;
		}
		else
		{
			Debug.LogError(this.StepName + " 加载物品图片资源失败");
			this._needLoadResCount--;
		}
	}

	private void LoadColorSoundAssetDone(AssetItem item)
	{
		if (item.AssetStage == EASSETSTAGE.RESOURCES_OBJECT_LOADED)
		{
			if (this._colorClip == null)
			{
				this._colorClip = new Dictionary<int, AudioClip>();
				for (int i = 0; i < this._colorId.Length; i++)
				{
					// The clip named color_10001 is stored under the int 10001, the same value as
					// an article's Color, so OnClickCallback can look it up by option.ColorID.
					string key = this._colorSoundHead + this._colorId[i];
					AudioClip value = item.AssetObjectDic[key] as AudioClip;
					this._colorClip.Add(this._colorId[i], value);
				}
			}
			this._needLoadResCount--;
		}
		else
		{
			Debug.LogError(this.StepName + " 加载音频资源失败");
			this._needLoadResCount--;
		}
	}

	private void LoadStepSoundAssetDone(AssetItem item)
	{
		if (item.AssetStage == EASSETSTAGE.RESOURCES_OBJECT_LOADED)
		{
			if (this._stepClicp == null)
			{
				this._stepClicp = new Dictionary<string, AudioClip>();
				for (int i = 0; i < this._clipName.Length; i++)
				{
					// Clips are loaded under names such as s2_wrong but stored under the bare
					// name, such as wrong.
					string key = this._stepSoundHead + this._clipName[i];
					AudioClip value = item.AssetObjectDic[key] as AudioClip;
					this._stepClicp.Add(this._clipName[i], value);
				}
			}
			if (this._praiseClip == null)
			{
				this._praiseClip = new AudioClip[3];
				for (int i = 0; i < 3; i++)
				{
					// Praise clip s2_praise_1 goes to index 0, and so on up to index 2.
					this._praiseClip[i] = (item.AssetObjectDic[this._praiseHead + (i + 1)] as AudioClip);
				}
			}
			this._needLoadResCount--;
		}
		else
		{
			Debug.LogError(this.StepName + " 加载音频资源失败");
			this._needLoadResCount--;
		}
	}

	/// <summary>
	/// Part of the chain started by opening the waiting UI: once it shows, the CleanUp UI is
	/// opened, and once that shows, HideUIWaiting runs two seconds later.
	/// </summary>
	private void UIWaitingAppeared(UIBase uibase)
	{
		UIManager.Instance.OpenUI(EUITYPE.CleanUp, new Callback<UIBase>(this.UIClearUpAppeared));
	}

	private void UIClearUpAppeared(UIBase uibase)
	{
		base.Invoke("HideUIWaiting", 2f);
	}

	private void OnHomeClick()
	{
		base.CancelInvoke();
		BroadcastManager.Broadcast<int>((ushort)EBROADCASTEVENT_GAME.JumpToStep, 0);
	}

	private void HideUIWaiting()
	{
		// Resumes the game music when it was the last music instead of starting it again.
		if (UIManager.Instance.LastMusic == "bgm_game")
		{
			AudioManager.Instance.PlayMusic();
		}
		else
		{
			UIManager.Instance.PlayCommonSound("bgm_game", false);
		}
		// welcomeAudio keeps the welcome clip from starting again while it plays, but WelcomeEnd
		// is still scheduled after the clip's length.
		if (!this.welcomeAudio)
		{
			this.welcomeAudio = true;
			AudioManager.Instance.PlaySound(this._stepClicp["welcome"], false, 1, null);
		}
		base.Invoke("WelcomeEnd", this._stepClicp["welcome"].length);
		// Mask blocks option clicks until WelcomeEnd lifts it.
		this.Mask.SetActive(true);
		UIManager.Instance.CloseUI(EUITYPE.Waiting, null);
	}

	private void WelcomeEnd()
	{
		this.welcomeAudio = false;
		this.Mask.SetActive(false);
		// The guide voice starts only while the player still needs the guide; Update then repeats
		// it.
		if (ProxyPlayer.Instance.Part2Guide && !this._isGuide)
		{
			AudioManager.Instance.PlaySound(this._stepClicp["guide"], false, 1, null);
			this._isGuide = true;
		}
	}

	/// <summary>
	/// Plays the animation at index and stops and hides every other one, so -1 hides them all; this
	/// class uses 0 at rest, 1 after a right pick and 2 after a wrong one.
	/// </summary>
	private void MxsAniHandle(int index)
	{
		for (int i = 0; i < this.MxsAni.Length; i++)
		{
			if (i == index)
			{
				this.MxsAni[i].Play();
				this.MxsAni[i].gameObject.SetActive(true);
			}
			else
			{
				this.MxsAni[i].Stop();
				this.MxsAni[i].gameObject.SetActive(false);
			}
			this.aniIndex = index;
		}
	}

	private void WrongOverHandle()
	{
		this.Mask.SetActive(false);
		this.MxsAniHandle(0);
	}

	private void HandleShowOver()
	{
		// With questions left, the shown panel slides to QuestionPos[0] and the waiting one to
		// QuestionPos[1] over one second, and GoNextQus runs after 1.2 s, once both have arrived;
		// on the last question, _schedule 19 of 20, the end path runs instead.
		if (this._schedule + 1 < this.ArticalePath.Count)
		{
			ShortcutExtensions.DOMoveX(this._currentQus.transform, this.QuestionPos[0].position.x, 1f, false);
			ShortcutExtensions.DOMoveX(this._tempQus.transform, this.QuestionPos[1].position.x, 1f, false);
			base.Invoke("GoNextQus", 1.2f);
		}
		else
		{
			AudioManager.Instance.PushMusic();
			BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_GAME.CleanUpOver);
			base.Invoke("DelayEndSound", 1f);
			// The second end sound starts one second after the first, over it.
			AudioManager.Instance.PlaySound(this._stepClicp["end0"], true, 1, null);
			UIManager.Instance.OpenUI(EUITYPE.Transition, null);
		}
	}

	private void DelayEndSound()
	{
		AudioManager.Instance.PlaySound(this._stepClicp["end1"], true, 1, null);
	}

	private void GoNextQus()
	{
		// Swaps the panel roles: the waiting panel becomes the shown one, and the old shown panel
		// goes back to QuestionPos[2] to hold the question after next.
		ArticaleQuestion currentQus = this._currentQus;
		this._currentQus = this._tempQus;
		this._tempQus = currentQus;
		this._tempQus.transform.position = this.QuestionPos[2].position;
		this.MxsAniHandle(0);
		this._schedule++;
		if (this._schedule < this.ArticalePath.Count)
		{
			// Broadcasts the 1-based question number, for example 2 after the first answer.
			BroadcastManager.Broadcast<int>((ushort)EBROADCASTEVENT_GAME.CleanUpScheduleKey, this._schedule + 1);
			// On the last question no panel is loaded ahead, since _schedule + 1 would be past the
			// path.
			if (this._schedule + 1 < this.ArticalePath.Count)
			{
				this._tempQus.GetOneQuestion(this._schedule + 1);
			}
			// The Mask set by the click is lifted only once the next question is in place.
			this.Mask.SetActive(false);
		}
		else
		{
			Debug.Log("结束啦");
		}
	}

	private void PlayPraiseSound()
	{
		// Integer Range(0, 3) excludes 3, so one of the three praise clips at 0 to 2 is picked.
		int index = Random.Range(0, 3);
		AudioManager.Instance.PlaySound(this._praiseClip[index], false, 1, null);
		base.Invoke("HandleShowOver", 1f);
	}

	private void OnClickCallback(ArticaleOption option)
	{
		// Mask stays on until WrongOverHandle or GoNextQus lifts it, so no second click can start
		// during the feedback.
		this.Mask.SetActive(true);
		if (this._isGuide)
		{
			this._isGuide = false;
			this.Guide.Stop();
			this.Guide.gameObject.SetActive(false);
			ProxyPlayer.Instance.Part2BeGuided();
		}
		// Picks are judged by color rather than by article, and GetOneQuestion gives only one
		// option the path's color.
		if (option.ColorID == this._articalePath[this._schedule].Color)
		{
			this._currentQus.HandleChoose(true);
			AudioManager.Instance.PlaySound(this._colorClip[option.ColorID], false, 1, null);
			// The praise follows once the color clip ends, because the clip's length is used as
			// the delay.
			base.Invoke("PlayPraiseSound", this._colorClip[option.ColorID].length);
			this.MxsAniHandle(1);
		}
		else
		{
			this._currentQus.HandleChoose(false);
			AudioManager.Instance.PlaySound(this._stepClicp["wrong"], false, 1, null);
			base.Invoke("WrongOverHandle", this._stepClicp["wrong"].length);
			this.MxsAniHandle(2);
		}
	}

	private IEnumerator SetMask(float waittime, bool isactive)
	{
		yield return new WaitForSeconds(waittime);
		this.Mask.SetActive(isactive);
		yield break;
	}

	/// <summary>
	/// Builds 20 path entries in four rounds, each round holding the five colors once in shuffled
	/// order; each pick removes its article from a working copy, so no article repeats and each
	/// color needs at least four articles.
	/// </summary>
	private void RandomPath()
	{
		List<int> roundColors = new List<int>();
		Dictionary<int, List<Articledata>> articlesLeft = new Dictionary<int, List<Articledata>>();
		for (int i = 0; i < this._colorArr.Length; i++)
		{
			List<Articledata> articles = new List<Articledata>();
			// Copies each color list, so the removals below leave _colorArticleDic whole for the
			// next BeginStep.
			for (int j = 0; j < this._colorArticleDic[this._colorArr[i]].Count; j++)
			{
				articles.Add(this._colorArticleDic[this._colorArr[i]][j]);
			}
			articlesLeft.Add(this._colorArr[i], articles);
		}
		this._articalePath.Clear();
		int lastColor = -1;
		for (int i = 0; i < 4; i++)
		{
			int lastIndex = i * 5 - 1;
			// From the second round on, lastColor is the last color of the previous round.
			if (lastIndex >= 0 && roundColors != null && roundColors.Count == 5)
			{
				lastColor = roundColors[4];
			}
			roundColors.Clear();
			for (int k = 0; k < this._colorArr.Length; k++)
			{
				roundColors.Add(this._colorArr[k]);
			}
			UtitlityExtension.RandomList<int>(roundColors);
			// Keeps one color from appearing twice in a row across rounds: Range(2, 6) gives 2 to
			// 5, the color is inserted there and the front copy removed, so [A,B,C,D,E] with index
			// 3 becomes [A,B,C,A,D,E] and then [B,C,A,D,E].
			if (lastColor != -1 && roundColors[0] == lastColor)
			{
				int index = Random.Range(2, 6);
				roundColors.Insert(index, lastColor);
				roundColors.RemoveAt(0);
				lastColor = roundColors[4];
			}
			for (int l = 0; l < roundColors.Count; l++)
			{
				List<Articledata> articles = articlesLeft[roundColors[l]];
				int pick = Random.Range(0, articles.Count);
				this._articalePath.Add(articles[pick]);
				articlesLeft[roundColors[l]].RemoveAt(pick);
			}
		}
	}

	/// <summary>
	/// Called once per color from Init, and Dictionary.Add throws if the same color is classified
	/// twice.
	/// </summary>
	private void ClassifyByColor(int colorId)
	{
		List<Articledata> list = new List<Articledata>();
		for (int i = 0; i < this._articaleDataList.Count; i++)
		{
			if (colorId == this._articaleDataList[i].Color)
			{
				list.Add(this._articaleDataList[i]);
			}
		}
		this._colorArticleDic.Add(colorId, list);
	}

	public ArticaleQuestion ArticaleQus_1;

	public ArticaleQuestion ArticaleQus_2;

	private ArticaleQuestion _currentQus;

	private ArticaleQuestion _tempQus;

	public GameObject Mask;

	/// <summary>
	/// Slots used by index: 0 is where a finished panel slides, 1 is the shown slot and 2 the
	/// waiting slot.
	/// </summary>
	public Transform[] QuestionPos;

	private Dictionary<int, AudioClip> _colorClip;

	private AssetItem _colorSoundAsset;

	private AssetItem _stepSoundAsset;

	private Dictionary<string, AudioClip> _stepClicp;

	private AudioClip[] _praiseClip;

	public FrameAnima[] MxsAni;

	public FrameAnima Guide;

	private bool _isGuide;

	/// <summary>
	/// Seconds since the guide clip last started; it is reset in Update and on quit.
	/// </summary>
	private float guideTime;

	private bool welcomeAudio;

	private AssetItem _articaleAsset;

	private Texture[] _articaleSprite;

	private List<Articledata> _articaleDataList;

	/// <summary>
	/// The 20 articles in play order, indexed by _schedule and cleared on quit.
	/// </summary>
	private List<Articledata> _articalePath;

	private Dictionary<int, List<Articledata>> _colorArticleDic;

	private string _articaleHead = "Step2_ClearUp_Article_";

	private int _schedule;

	/// <summary>
	/// Has the same five ids as _colorId; this array drives the path and the grouping, while
	/// _colorId drives the color sounds.
	/// </summary>
	private int[] _colorArr = new int[]
	{
		10001,
		10002,
		10003,
		10004,
		10005
	};

	private string _colorSoundHead = "color_";

	private int[] _colorId = new int[]
	{
		10001,
		10002,
		10003,
		10004,
		10005
	};

	private string _stepSoundHead = "s2_";

	private string[] _clipName = new string[]
	{
		"welcome",
		"guide",
		"end0",
		"end1",
		"wrong"
	};

	private string _praiseHead = "s2_praise_";

	private int aniIndex = -1;
}
