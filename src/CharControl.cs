/*
 * Drives a character's frame animations and walks it between two rect markers. init maps each
 * FrameAnima to the CharState named after its GameObject and hides it. PlayAni then stops and
 * hides the previous animation and plays the requested one; walk states also tween position and
 * scale with DOTween. init must run before PlayAni.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CharControl : MonoBehaviour
{
    public FrameAnima[] AniArr;
    public Transform Hand;
    private RectTransform WalkRectOut;
    private RectTransform WalkRectIn;
    public float walkTime = 2;
    private FrameAnima _currentAni;
    private Dictionary<CharState, FrameAnima> _aniDic;
    private bool isInit = false;

    public void init(RectTransform Out, RectTransform In)
    {
        // The guard means later calls keep the first markers and dictionary.
        if (!isInit)
        {
            WalkRectOut = Out;
            WalkRectIn = In;
            _aniDic = new Dictionary<CharState, FrameAnima>();
            for (int i = 0; i < AniArr.Length; i++)
            {
                // A GameObject name must match a CharState member exactly or Enum.Parse throws;
                // for duplicate states the first one is kept.
                CharState state = (CharState)Enum.Parse(typeof(CharState), AniArr[i].name);
                if (!_aniDic.ContainsKey(state))
                {
                    _aniDic.Add(state, AniArr[i]);
                }
                AniArr[i].gameObject.SetActive(false);
            }

            isInit = true;
        }
    }

    /// <summary>
    /// The state must have been registered in init or the dictionary lookup throws.
    /// </summary>
    public void PlayAni(CharState state)
    {
        if (_currentAni != null)
        {
            _currentAni.Stop();
            _currentAni.gameObject.SetActive(false);
        }
        if (state == CharState.WalkFront)
        {
            PlayWalkFront();
        }
        else if  (state == CharState.WalkBack)
        {
            PlayWalkBack();
        }
        _aniDic[state].Play();
        _currentAni = _aniDic[state];
    }


    /// <summary>
    /// Snaps to WalkRectOut, then tweens linearly to WalkRectIn over walkTime seconds; PlayWalkBack
    /// does the reverse.
    /// </summary>
    private void PlayWalkFront()
    {
        transform.position = WalkRectOut.position;
        transform.localScale = WalkRectOut.localScale;
        transform.DOMove(WalkRectIn.position, walkTime).SetEase(Ease.Linear);
        transform.DOScale(WalkRectIn.localScale, walkTime).SetEase(Ease.Linear);
    }

    private void PlayWalkBack() {
        transform.position = WalkRectIn.position;
        transform.localScale = WalkRectIn.localScale;
        transform.DOMove(WalkRectOut.position, walkTime).SetEase(Ease.Linear);
        transform.DOScale(WalkRectOut.localScale, walkTime).SetEase(Ease.Linear);
    }
}
