using System.Collections;
using UnityEngine;
using UnityFramework;

/// <summary>
/// Play-time limit: counts play seconds against ProxyPlayer.RestTime (minutes, -1 for none) and
/// opens the rest screen when the time is up; counting starts again when that screen closes or a
/// new time is saved.
/// </summary>
public class GameRest
{
    private static GameRest _instance;

    private RestState _state;
    private int _restTime;
    private int _passedTime;

    public static GameRest Instance
    {
        get
        {
            if (_instance == null)
                _instance = new GameRest();
            return _instance;
        }
    }

    public void Init()
    {
        BroadcastManager.AddListener<int>((ushort)BroadcastCmd.RestTimeSaved, OnRestTimeSaved);
        BroadcastManager.AddListener((ushort)EBROADCASTEVENT_UI.UIRestPanelClosed, OnRestPanelClosed);
        _state = RestState.UnCount;
        OnRestTimeSaved(ProxyPlayer.Instance.RestTime * 60);
        CoroutineManager.Instance.StartCoroutine(CountTime());
    }

    /// <summary>
    /// The saved time arrives in seconds; -60 (from -1 minutes) means no limit.
    /// </summary>
    private void OnRestTimeSaved(int second)
    {
        _restTime = second;
        if (_state != RestState.StateRest)
        {
            Restart();
        }
    }

    private void OnRestPanelClosed()
    {
        if (_state == RestState.StateRest)
        {
            Restart();
        }
    }

    private void Restart()
    {
        _passedTime = 0;
        _state = _restTime > 0 ? RestState.StateNormal : RestState.UnCount;
    }

    /// <summary>
    /// Game time, so seconds while the rest screen holds timeScale at 0 are not counted.
    /// </summary>
    private IEnumerator CountTime()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            if (_state == RestState.StateNormal)
            {
                _passedTime++;
                if (_passedTime >= _restTime)
                {
                    _state = RestState.StateRest;
                    UIManager.Instance.OpenUI(EUITYPE.Rest);
                }
            }
        }
    }
}
