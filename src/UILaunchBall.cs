/*
 * Launch-ball game screen that keeps its screenshot button hidden until a schedule notice, then,
 * for the first few uses, draws attention to it with looping pulse and shake tweens. A click
 * broadcasts the screenshot request when handling is allowed. The answering screenshot notice
 * stops the hints and shows a scaled copy of the given board over a mask for the given seconds. It
 * then destroys the copy and broadcasts that the screenshot is over. Listeners are added in
 * OnVisible and removed in OnStop.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class UILaunchBall : UIBase
{
    public Button ScreenShot;
    public GameObject ScreenShotMask;
    public Transform BoardAnchor;
    public GameHomeBtn homeBtn;

    private GameObject _boardCopy;
    Sequence cameraBtnScale;
    Sequence cameraBtnMove;

    public override void OnCreate()
    {
        base.OnCreate();
        ScreenShot.onClick.AddListener(OnScreenShotClick);
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
    }
    public override void OnVisible()
    {
        base.OnVisible();
        // Hidden on each showing until ScheduleHandle reveals it.
        ScreenShot.gameObject.SetActive(false);
        BroadcastManager.AddListener((ushort)EBROADCASTEVENT_GAME.LaunchBallScheduleKey, ScheduleHandle);
        BroadcastManager.AddListener<GameObject, float>((ushort)EBROADCASTEVENT_UI.ScreenShotKey, ScreenShotHandle);
    }

    public override void OnStop()
    {
        base.OnStop();
        BroadcastManager.RemoveListener((ushort)EBROADCASTEVENT_GAME.LaunchBallScheduleKey, ScheduleHandle);
        BroadcastManager.RemoveListener<GameObject, float>((ushort)EBROADCASTEVENT_UI.ScreenShotKey, ScreenShotHandle);
        // The endless hint sequences end with the screen; the next schedule notice starts them again.
        cameraBtnScale.Kill();
        cameraBtnMove.Kill();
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
        this.homeBtn.OnHomeBtnClick();
    }

    private void OnScreenShotClick()
    {
        // Clicks do nothing while _handelAble is false.
        if (_handelAble == true)
        {
            BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_GAME.LaunchBallScreenShotKey);
            UmengHandle.Instance.Event(UmengEvent.Module_1_Camera, null);
        }
    }
    private void ScheduleHandle()
    {
        ScreenShot.gameObject.SetActive(true);

        // Hints start only while ProxyPlayer's Camera(0) value is below 3, and CameraTimesAdd(0)
        // is called each time they start.
        if (ProxyPlayer.Instance.Camera(0) < 3)
        {
            cameraBtnScale = DOTween.Sequence();
            cameraBtnScale.SetEase(Ease.Linear);
            // One pulse cycle lasts 1 + 0.5 + 2 = 3.5 seconds, the same as the shake cycle below
            // (0.2 + 0.3 + 0.2 + 0.3 + 2.5), so the two stay in step.
            cameraBtnScale.Append(ScreenShot.transform.DOScale(1.15f, 1f));
            cameraBtnScale.Append(ScreenShot.transform.DOScale(1f, 0.5f));
            cameraBtnScale.AppendInterval(2f);
            // A loop count of -1 repeats forever, so both sequences run until ScreenShotHandle or
            // OnStop kills them.
            cameraBtnScale.SetLoops(-1);
            cameraBtnScale.Play();

            cameraBtnMove = DOTween.Sequence();
            // The world x is read once, so every shake loop swings 5 units either side of where
            // the button stood when the hints began.
            float btnx = ScreenShot.transform.position.x;
            cameraBtnMove.Append(ScreenShot.transform.DOMoveX(btnx - 5, 0.2f));
            cameraBtnMove.Append(ScreenShot.transform.DOMoveX(btnx + 5, 0.3f));
            cameraBtnMove.Append(ScreenShot.transform.DOMoveX(btnx - 5, 0.2f));
            cameraBtnMove.Append(ScreenShot.transform.DOMoveX(btnx, 0.3f));
            cameraBtnMove.AppendInterval(2.5f);
            cameraBtnMove.SetLoops(-1);
            cameraBtnMove.Play();

            ProxyPlayer.Instance.CameraTimesAdd(0);
        }
    }

    private void ScreenShotHandle(GameObject drawBoard, float time)
    {
        if (cameraBtnScale != null || cameraBtnMove != null)
        {
            cameraBtnScale.Kill();
            cameraBtnMove.Kill();
            // Restores the normal size in case a pulse was stopped midway.
            ScreenShot.transform.localScale = Vector3.one;
        }

        if (drawBoard != null)
        {
            ScreenShotMask.SetActive(true);
            // The copy is parented under BoardAnchor, put on layer 5, centred, reduced to 80% size
            // and given no rotation so it shows inside the overlay.
            GameObject board = GameObject.Instantiate(drawBoard, BoardAnchor);
            board.layer = 5;
            board.transform.localPosition = Vector3.zero;
            board.transform.localScale = Vector3.one * 0.8f;
            board.transform.rotation = Quaternion.identity;

            // After time seconds the copy is hidden and destroyed, and the screenshot-over notice
            // goes out.
            StartCoroutine(ShowBoardCopyFor(time));
            // Assigning after StartCoroutine still works because the coroutine yields at
            // WaitForSeconds before ScreenShotOver reads this field.
            _boardCopy = board;
        }
    }

    IEnumerator ShowBoardCopyFor(float time)
    {
        yield return new WaitForSeconds(time);
        ScreenShotOver();
    }

    private void ScreenShotOver()
    {
        _boardCopy.SetActive(false);
        Destroy(_boardCopy);
        BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_GAME.LaunchBallStep_ScreenShotOver);
    }
}
