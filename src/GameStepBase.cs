/*
 * Base for game steps that a step root parents and shows. Subclasses override the lifecycle hooks
 * (init, prepare coroutine, begin, quit, release) and the click, press and touch-up input hooks,
 * which do nothing here. Init caches the RectTransform that GameStepRoot later moves, and resets
 * the counter of resource loads that LoadAssetIfNeed starts.
 */
using System.Collections;
using UnityEngine;
using UnityFramework;
using DG.Tweening;
using System.Collections.Generic;

public class GameStepBase : MonoBehaviour, IGameStep
{
    public RectTransform RectTransform { get; protected set; }
    protected Camera _gameCamera;
    public string StepName;
    protected int _needLoadResCount;

    public virtual void Init()
    {
        // This resets the load counter. In the shown code only LoadAssetIfNeed changes it, by
        // incrementing.
        _needLoadResCount = 0;

        RectTransform = GetComponent<RectTransform>();
    }

    public virtual IEnumerator Prepare(object customPar = null)
    {
        yield return null;
    }

    public virtual void ReleaseAsset()
    {
    }

    public virtual void BeginStep()
    {
    }

    public virtual void QuitStep(bool isRestart = false)
    {
    }

    public virtual void ReleaseListener()
    {
        
    }

    public virtual void Finish()
    {
        
    }

    public virtual void OnClick(Vector2 clickPos)
    {
    }

    public virtual void OnPress(Vector2 clickPos)
    {
    }

    public virtual void OnTouchUp(Vector2 clickPos)
    {
    }

    /// <summary>
    /// Starts a load only for a non-null item not yet at LOADINGFINISH or ASSETSTAGECOUNT. It
    /// returns true and counts one more pending load only when it actually called
    /// ResourcesManager.Load.
    /// </summary>
    protected bool LoadAssetIfNeed(AssetItem assetItem)
    {
        bool rst = false;
        if (null != assetItem && assetItem.AssetStage != EASSETSTAGE.LOADINGFINISH && assetItem.AssetStage != EASSETSTAGE.ASSETSTAGECOUNT)
        {
            rst = true;
            _needLoadResCount++;
            ResourcesManager.Instance.Load(assetItem);
        }
        return rst;
    }
}
