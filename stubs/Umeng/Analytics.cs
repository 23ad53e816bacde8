// Umeng analytics stand-in: no analytics service here; each call is logged.
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static void Start()
        {
            Debug.Log("Umeng.Analytics.Start");
        }

        public static void Event(string eventId)
        {
            Debug.Log("Umeng.Analytics.Event " + eventId);
        }

        public static void Event(string eventId, string label)
        {
            Debug.Log("Umeng.Analytics.Event " + eventId + " " + label);
        }

        public static void onPause()
        {
            Debug.Log("Umeng.Analytics.onPause");
        }

        public static void onResume()
        {
            Debug.Log("Umeng.Analytics.onResume");
        }

        public static void onKillProcess()
        {
            Debug.Log("Umeng.Analytics.onKillProcess");
        }
    }
}
