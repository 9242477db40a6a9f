// Stand-in for the game's AdColony wrapper (an outside ad service). No video is ever loaded, so the
// game keeps its video offers hidden; only a test's own call (LoadVideo) loads one, and showing it
// plays it through at once and rewards.
using System;
using UnityEngine;

public class AdColonyControllerB : MonoBehaviour
{
    private static AdColonyControllerB ins;
    private bool loaded;

    public static AdColonyControllerB instan
    {
        get
        {
            if (ins == null)
            {
                ins = new GameObject("AdColonyControllerB").AddComponent<AdColonyControllerB>();
                DontDestroyOnLoad(ins.gameObject);
            }
            return ins;
        }
    }

    public void LoadVideo() { loaded = true; }

    public bool IsLoadVideoAdcolony() { return loaded; }

    public void ShowAdColony(Action onRewarded)
    {
        if (!loaded) return;
        loaded = false;
        onRewarded();
    }
}
