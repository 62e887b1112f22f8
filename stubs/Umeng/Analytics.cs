// Stand-in for the Umeng analytics SDK (Umeng.Analytics, Umeng.GA): every event is written to the log.
using UnityEngine;

namespace Umeng
{
    public class Analytics
    {
        public static void Event(string eventId)
        {
            Debug.Log("Umeng event: " + eventId);
        }

        public static void Event(string eventId, string label)
        {
            Debug.Log("Umeng event: " + eventId + " = " + label);
        }
    }

    public class GA : Analytics
    {
        public static void StartLevel(string level)
        {
            Debug.Log("Umeng level start: " + level);
        }

        public static void FinishLevel(string level)
        {
            Debug.Log("Umeng level finish: " + level);
        }

        public static void FailLevel(string level)
        {
            Debug.Log("Umeng level fail: " + level);
        }
    }
}
