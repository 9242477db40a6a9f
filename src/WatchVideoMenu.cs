/*
 * Shows a watch-video button only when an ad video is loaded, and pays gems for watching.
 * Releasing over that button asks for confirmation, and confirming shows the ad and rechecks the
 * button. The ad's callback grants watchVideoInfo.count gems, plays an effect and sound, and
 * updates the menu counter when the menu exists. It then rechecks the button again.
 */
using UnityEngine;

public class WatchVideoMenu : MonoBehaviour
{
    [SerializeField] private GameObject buttonWatchVideo;
    [SerializeField] private BoardConfirm boardConfirm;
    [SerializeField] private InfoItemShop watchVideoInfo;
    [SerializeField] private Transform startGem, endGem;
    [SerializeField] private Sprite iconGem;

    #region Main Method
    private int gemReward { get { return watchVideoInfo.count; } }

    private void Start()
    {
        OnButton onButton = OnButton.CreateButtonControl();
        onButton.onUpOver += OnUpOver;
        CheckWatchVideo();
    }

    private void OnUpOver(GameObject button)
    {
        if (button == buttonWatchVideo)
            WatchVideo();
    }

    #endregion

    #region method
    private void CheckWatchVideo()
    {
        bool isLoad = UnityAds.Instance.IsLoadVideoAdcolony();
        buttonWatchVideo.SetActive(isLoad);
    }

    private void WatchVideo()
    {
        boardConfirm.Confirm("watchVideoReward", () =>
        {
            UnityAds.Instance.ShowAdColony(() =>
            {
                GetGem(gemReward);
                CheckWatchVideo();
            });
            CheckWatchVideo();
        });
    }

    private void GetGem(int count)
    {
        BE.BonusEffect.ShowStatic(startGem, endGem, iconGem, () =>
        {
            AudioManager.PlayStatic("SoundBuyGem");
        });

        // The saved gem total is updated first, so the menu counter shows the new value.
        DataGame.Gems += count;
		
        if (UIMenuManager.instance)
        {
            UIMenuManager.instance.Gems = DataGame.Gems;
        }
    }
    #endregion
}
