/*
 * Drives one question panel: a box sprite for the target color and three article options, one of
 * that color and two of other colors, in shuffled order. CleanUpStep owns two of these panels.
 * Init routes every option's click to ChooseOption, which records the pick and passes it up.
 * CleanUpStep answers with HandleChoose, which animates the pick. Refresh hands over the shared
 * path and textures, and then GetOneQuestion fills the panel for one path index.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ArticaleQuestion : MonoBehaviour
{
	public void Init(Callback<ArticaleOption> callback, Dictionary<int, List<Articledata>> colorArticleDic)
	{
		this._colorArticleDic = colorArticleDic;
		this._callback = callback;
		for (int i = 0; i < this.articaleOption.Count; i++)
		{
			this.articaleOption[i].Init(new Callback<ArticaleOption>(this.ChooseOption));
		}
		this.boxDic = new Dictionary<int, Sprite>();
		// Box sprites are paired with colors by position, so BoxSprite[0] is the box for 10001 and
		// at least five sprites are needed.
		for (int j = 0; j < this._colorArr.Length; j++)
		{
			this.boxDic.Add(this._colorArr[j], this.BoxSprite[j]);
		}
	}

	public void Refresh(List<Articledata> articalePath, Texture[] articaleSprite)
	{
		this._articalePath = articalePath;
		this._articaleSprite = articaleSprite;
		this.BoxFx.SetActive(false);
	}

	private void ChooseOption(ArticaleOption option)
	{
		if (this._callback != null)
		{
			// The pick is remembered only when a callback is set; HandleChoose acts on it once and
			// then clears it.
			this._currentOption = option;
			this._callback(option);
		}
	}

	public void HandleChoose(bool isRight)
	{
		if (this._currentOption != null)
		{
			if (isRight)
			{
				// On a right pick the option shrinks to zero while flying to the box over 0.5 s,
				// then the box effect shows for one second.
				ShortcutExtensions.DOScale(this._currentOption.transform, 0f, 0.5f);
				TweenSettingsExtensions.OnComplete<Tweener>(ShortcutExtensions.DOMove(this._currentOption.transform, this.BoxImg.transform.position, 0.5f, false), new TweenCallback(this.ShowFx));
			}
			else
			{
				// On a wrong pick the option shakes for one second, 10 units left, right and left,
				// and ends at its starting x.
				Sequence sequence = DOTween.Sequence();
				float x = this._currentOption.transform.position.x;
				TweenSettingsExtensions.Append(sequence, ShortcutExtensions.DOMoveX(this._currentOption.transform, x - 10f, 0.2f, false));
				TweenSettingsExtensions.Append(sequence, ShortcutExtensions.DOMoveX(this._currentOption.transform, x + 10f, 0.3f, false));
				TweenSettingsExtensions.Append(sequence, ShortcutExtensions.DOMoveX(this._currentOption.transform, x - 10f, 0.2f, false));
				TweenSettingsExtensions.Append(sequence, ShortcutExtensions.DOMoveX(this._currentOption.transform, x, 0.3f, false));
				TweenExtensions.Play<Sequence>(sequence);
			}
			this._currentOption = null;
		}
	}

	private void ShowFx()
	{
		this.BoxFx.SetActive(true);
		base.Invoke("HideFx", 1f);
	}

	private void HideFx()
	{
		this.BoxFx.SetActive(false);
	}

	public void GetOneQuestion(int schedule)
	{
		List<Articledata> choices = new List<Articledata>();
		this.BoxImg.sprite = this.boxDic[this._articalePath[schedule].Color];
		choices.Add(this._articalePath[schedule]);
		List<int> otherColors = new List<int>();
		for (int i = 0; i < this._colorArr.Length; i++)
		{
			if (this._colorArr[i] != this._articalePath[schedule].Color)
			{
				otherColors.Add(this._colorArr[i]);
			}
		}
		// Two distractors come from two different other colors: removing each drawn color from
		// otherColors keeps the second from matching the first.
		for (int j = 0; j < 2; j++)
		{
			int index = Random.Range(0, otherColors.Count);
			int key = otherColors[index];
			List<Articledata> colorArticles = this._colorArticleDic[key];
			choices.Add(colorArticles[Random.Range(0, colorArticles.Count)]);
			otherColors.RemoveAt(index);
		}
		// Shuffles the three choices; option k then shows choice k.
		UtitlityExtension.RandomList<Articledata>(choices);
		for (int k = 0; k < choices.Count; k++)
		{
			// Each option goes back to its home slot by its index and to full size, which undoes
			// the fly-to-box tween of an earlier right answer.
			this.articaleOption[k].transform.localPosition = this.optionPosList[this.articaleOption[k].index].localPosition;
			this.articaleOption[k].transform.localScale = Vector3.one;
			// The texture is taken at Id - 1 of the array CleanUpStep loaded in data-list order.
			this.articaleOption[k].Refresh(choices[k].Color, this._articaleSprite[choices[k].Id - 1]);
		}
	}

	/// <summary>
	/// Finds the option that shows the path's color for that index and falls back to the first
	/// option when none matches.
	/// </summary>
	public Transform GetRightPos(int schedule)
	{
		for (int i = 0; i < this.articaleOption.Count; i++)
		{
			if (this.articaleOption[i].ColorID == this._articalePath[schedule].Color)
			{
				return this.articaleOption[i].transform;
			}
		}
		return this.articaleOption[0].transform;
	}

	public List<ArticaleOption> articaleOption;

	public List<Transform> optionPosList;

	private Callback<ArticaleOption> _callback;

	public Image BoxImg;

	private Dictionary<int, Sprite> boxDic;

	public Sprite[] BoxSprite;

	private Dictionary<int, List<Articledata>> _colorArticleDic;

	private List<Articledata> _articalePath;

	private Texture[] _articaleSprite;

	private ArticaleOption _currentOption;

	public GameObject BoxFx;

	private int[] _colorArr = new int[]
	{
		10001,
		10002,
		10003,
		10004,
		10005
	};
}
