// Stand-in for the game's analytics wrapper (an outside service): events are written to the log.
using UnityEngine;

public class FbAtlanlytics
{
    public static void LogEvent(string eventName)
    {
        Debug.Log("Analytics event: " + eventName);
    }
}
