/*
 * Keeps its game object across scene loads and passes app pause, resume and quit to Umeng
 * Analytics.
 */
using UnityEngine;
using Umeng;

public class UmengManager : MonoBehaviour
{

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            Analytics.onPause();
        }
        else
        {
            Analytics.onResume();
        }
    }

    void OnApplicationQuit()
    {
        Analytics.onKillProcess();
    }
}
