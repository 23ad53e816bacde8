/*
 * Sets up an app icon entry through the base class, then shows one badge chosen by parent.Icon
 * ("new", "hd" or "rec"); any other value leaves the badges unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 版本：2.0 小游戏推荐更多游戏条目
/// </summary>
public class SongRecommendUI : UIAppIconObj
{
    public Image IsRec;
    public Image IsHd;

    public SongRecommendUI()
    {
    }

    public override void Init(ParentCenter parent, Callback<string, string> clickCb)
    {
        base.Init(parent, clickCb);

        if (parent.Icon == "new")
        {
            IsNew.gameObject.SetActive(true);
        }
        else if (parent.Icon == "hd")
        {
			IsHd.gameObject.SetActive(true);
        }
        else if (parent.Icon == "rec")
        {
			IsRec.gameObject.SetActive(true);
        }
    }
}
