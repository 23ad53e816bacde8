using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

/// <summary>
/// Home button of the activity screens: tells the step that is current that home was pressed.
/// </summary>
[RequireComponent(typeof(Button))]
public class GameHomeBtn : MonoBehaviour
{
    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnHomeBtnClick);
    }

    public void OnHomeBtnClick()
    {
        GameStepBase step = GameManager.Instance.CurrentStep;
        if (step is LaunchBallStep)
        {
            BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_UI.LaunchBallStep_HomeBtnClick);
        }
        else if (step is CleanUpStep)
        {
            BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_UI.CleanUpStep_HomeBtnClick);
        }
        else if (step is ColorPictureStep)
        {
            BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_UI.PictureStep_HomeBtnClick);
        }
    }
}
