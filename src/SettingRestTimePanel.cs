/*
 * Lets the user pick a rest time from a set of toggles and shows the current choice. TimeList,
 * ChoosedImg and ToggleList are read with the same index, so entry i of each list describes one
 * option. Open reads the saved time into _currentTime, marks its image and text, and then enables
 * input. OnTimeClick saves a newly chosen time through ProxyPlayer and moves the mark to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 版本：3.0 休息时间面板
/// </summary>
public class SettingRestTimePanel : SettingChildPanelBase
{
    public List<int> TimeList;
    public List<Image> ChoosedImg;
    public List<Toggle> ToggleList;
    public GameObject BottomTip;
    public Text Time;

    private bool _handleAble;
    /// <summary>
    /// A value of -1 means no time is chosen, and ChangeText hides the bottom tip for it.
    /// </summary>
    private int _currentTime = -1;

    public SettingRestTimePanel()
    {
    }

    public override void Open(Callback callback = null)
    {
        EventListener();
        Init();
        Refresh();
        _handleAble = true;
        base.Open();
    }

    private void OnTimeClick(bool isOn)
    {
        if (!_handleAble)
            return;
        // Events for toggles turning off are ignored, so only the newly turned-on toggle drives
        // the change.
        if (isOn)
        {
            for (int i = 0; i < ToggleList.Count; i++)
            {
                // A toggle whose time already equals _currentTime is skipped, so choosing the same
                // time again saves nothing. For example, with TimeList {15, 30, 60} and 15 saved,
                // turning on the third toggle hides image 0, saves 60, and shows image 2 with the
                // text 1小时.
                if (ToggleList[i].isOn && (TimeList[i] != _currentTime))
                {
                    // A _currentTime not found in TimeList (-1 when none is saved) has no image to hide.
                    ChangeChoosed(FindIndexByTime(_currentTime), false);
                    ProxyPlayer.Instance.Savetime(TimeList[i]);
                    _currentTime = TimeList[i];
                    Refresh();
                    // Events are logged only for the first five indexes; later indexes log
                    // nothing.
                    if (i == 0)
                    {
                        UmengHandle.Instance.Event(UmengEvent.option_time_1);
                    }
                    else if (i == 1)
                    {
                        UmengHandle.Instance.Event(UmengEvent.option_time_2);
                    }
                    else if (i == 2)
                    {
                        UmengHandle.Instance.Event(UmengEvent.option_time_3);
                    }
                    else if (i == 3)
                    {
                        UmengHandle.Instance.Event(UmengEvent.option_time_4);
                    }
                    else if (i == 4)
                    {
                        UmengHandle.Instance.Event(UmengEvent.option_time_5);
                    }
                }
            }
        }
    }

    private void EventListener()
    {
        if (ToggleList != null)
        {
            for (int i = 0; i < ToggleList.Count; i++)
            {
                // Removed first, so opening the panel again does not add it twice.
                ToggleList[i].onValueChanged.RemoveListener(OnTimeClick);
                ToggleList[i].onValueChanged.AddListener(OnTimeClick);
            }
        }
    }

    private void Init()
    {
        _currentTime = ProxyPlayer.Instance.RestTime;
    }

    private void Refresh()
    {
        ChangeChoosed(FindIndexByTime(_currentTime), true);
        ChangeText(_currentTime);
    }

    private void ChangeChoosed(int index, bool show)
    {
        // A value of -1 from FindIndexByTime means there is no matching option, so nothing is
        // shown or hidden.
        if (index < 0)
            return;
        if (show)
        {
            ChoosedImg[index].gameObject.SetActive(true);
        }
        else
        {
            ChoosedImg[index].gameObject.SetActive(false);
        }
    }

    private void ChangeText(int time)
    {
        if (time == -1)
        {
            BottomTip.SetActive(false);
            return;
        }

        string timeText = string.Empty;
        // For example, 45 gives 45分钟, 120 gives 2小时, and 90 gives 1小时30分钟.
        if (time < 60)
        {
            timeText = time + "分钟";
        }
        else if (time % 60 == 0)
        {
            timeText = (time / 60) + "小时";
        }
        else
        {
            timeText = (time / 60) + "小时" + (time % 60) + "分钟";
        }
        Time.text = timeText;
        BottomTip.SetActive(true);
    }

    private int FindIndexByTime(int time)
    {
        if (TimeList != null)
        {
            for (int i = 0; i < TimeList.Count; i++)
            {
                if (TimeList[i] == time)
                {
                    return i;
                }
            }
        }

        return -1;
    }
}
