// Stand-in for the game's wrapper around its video-ad service (UnityAds / AdColony). These machines
// have no network, so no video is ever loaded; only a test's own call (LoadVideo) marks one loaded,
// and showing it plays it once and rewards. time counts the seconds since the last video was shown,
// up to timeLoadVideo, the wait before the next one is asked for.
using System;
using UnityEngine;

public class UnityAds : MonoBehaviour
{
    private static UnityAds instance;
    public float timeLoadVideo = 30f;
    public float time;
    private bool videoLoaded;

    public static UnityAds Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("UnityAds");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<UnityAds>();
            }
            return instance;
        }
    }

    private void Update()
    {
        time = Mathf.Min(time + Time.unscaledDeltaTime, timeLoadVideo);
    }

    /// <summary>Only tests call this: a video has come in.</summary>
    public void LoadVideo()
    {
        videoLoaded = true;
    }

    public bool IsLoadVideoAdcolony()
    {
        return videoLoaded;
    }

    public void ShowAdColony(Action onReward)
    {
        if (!videoLoaded) return;
        videoLoaded = false;
        time = 0f;
        Debug.Log("UnityAds: video shown");
        if (onReward != null) onReward();
    }
}
