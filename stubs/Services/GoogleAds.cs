// Stand-in for the game's AdMob wrapper (an outside ad service). No rewarded video is ever loaded,
// so the game keeps its video offers hidden; only a test's own call (LoadRewardVideo) loads one,
// and showing it plays it through at once and rewards.
using System;
using UnityEngine;

public class GoogleAds : MonoBehaviour
{
    private static GoogleAds ins;
    private bool loaded;

    public static GoogleAds instance
    {
        get
        {
            if (ins == null)
            {
                ins = new GameObject("GoogleAds").AddComponent<GoogleAds>();
                DontDestroyOnLoad(ins.gameObject);
            }
            return ins;
        }
    }

    public void LoadRewardVideo() { loaded = true; }

    public bool IsLoadedRewardVideo() { return loaded; }

    public void ShowRewardBasedVideo(Action onRewarded)
    {
        if (!loaded) return;
        loaded = false;
        onRewarded();
    }
}
