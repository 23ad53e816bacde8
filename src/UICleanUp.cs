/*
 * Cleanup game screen that shows progress out of 20 and raises a mask when the cleanup ends. Its
 * two broadcast listeners are added in OnVisible and removed in OnStop, so they are live only
 * while the screen is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;


public class UICleanUp : UIBase
{
    public GameHomeBtn homeBtn;
    public Text ScheduleText;
    public GameObject Mask;

    public override void OnCreate()
    {
        base.OnCreate();
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
    }
    public override void OnVisible()
    {
        base.OnVisible();
        // The mask starts hidden on every showing, and only OverHandle turns it on.
        Mask.gameObject.SetActive(false);
        BroadcastManager.AddListener<int>((ushort)EBROADCASTEVENT_GAME.CleanUpScheduleKey, ScheduleHandle);
        BroadcastManager.AddListener((ushort)EBROADCASTEVENT_GAME.CleanUpOver, OverHandle);
    }

    public override void OnStop()
    {
        base.OnStop();
        BroadcastManager.RemoveListener<int>((ushort)EBROADCASTEVENT_GAME.CleanUpScheduleKey, ScheduleHandle);
        BroadcastManager.RemoveListener((ushort)EBROADCASTEVENT_GAME.CleanUpOver, OverHandle);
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

    private void ScheduleHandle(int schedule)
    {
        // A schedule of 7 shows as "7/20".
        ScheduleText.text = schedule.ToString() + "/20";
    }

    private void OverHandle()
    {
        Mask.gameObject.SetActive(true);
    }
}
