/*
 * Shows a spinning windmill while visible. The rotation restarts from identity and speeds up over
 * two linear steps. It then loops a full turn forever until OnStop kills both tweens.
 */
using DG.Tweening;
using UnityEngine;
using UnityFramework;

public class UIWaiting : UIBase
{
    public Transform Windmill;
    private Sequence rotateTween;
    private Tween tweener;
    private int rotateSpeed;

    public override void OnCreate()
    {
        base.OnCreate();
    }

    public override void OnVisible()
    {
        base.OnVisible();
        Windmill.rotation = Quaternion.identity;
        rotateTween = DOTween.Sequence();
        // Speeds rise from 90/0.5 = 180 to 180/0.6 = 300, then 360/0.6 = 600 degrees per second.
        // The negative z values turn it clockwise.
        rotateTween.Append(Windmill.DOBlendableRotateBy(new Vector3(0, 0, -90), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.Linear));
        rotateTween.Append(Windmill.DOBlendableRotateBy(new Vector3(0, 0, -180), 0.6f, RotateMode.FastBeyond360).SetEase(Ease.Linear));
        rotateTween.Play();
        rotateTween.OnComplete(() =>
        {
           tweener = Windmill.DOBlendableRotateBy(new Vector3(0, 0, -360), 0.6f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
        });
        
        AudioManager.Instance.PushMusic();
    }

    public override void OnStop()
    {
        base.OnStop();
        // tweener stays null if the view stops before the intro sequence completes.
        if(rotateTween != null)
            rotateTween.Kill();
        if(tweener != null)
            tweener.Kill();
    }

    public override void OnBackPressed()
    {
        
    }

}
