/*
 * Wraps one clickable article option. Refresh sets the color id and texture it shows, and each
 * button click hands the option itself to the callback given in Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArticaleOption : MonoBehaviour
{
	public int ColorID
	{
		get
		{
			return this._colorId;
		}
	}

	public void Init(Callback<ArticaleOption> callback)
	{
		this._callback = callback;
		base.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClick));
	}

	public void Refresh(int colorId, Texture texture)
	{
		this._colorId = colorId;
		this.articaleImg.texture = texture;
	}

	private void OnClick()
	{
		if (this._callback != null)
		{
			this._callback(this);
		}
	}

	/// <summary>
	/// Picks this option's home slot in ArticaleQuestion.optionPosList.
	/// </summary>
	public int index;

	private int _colorId;

	public RawImage articaleImg;

	private Callback<ArticaleOption> _callback;
}
