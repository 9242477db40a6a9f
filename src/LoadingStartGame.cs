/*
 * Loads StartGame in the background with activation held, fills a bar toward the load progress,
 * then lets the scene switch in.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
public class LoadingStartGame : MonoBehaviour
{
    [SerializeField] private Image loadinngSlider;
    [SerializeField] private TextMeshPro textNotice;
    void Start()
    {
        StartCoroutine(LoadAsync());
    }
    private IEnumerator LoadAsync()
    {
        LoadingFake.startPercent = 0;
        AsyncOperation load = SceneManager.LoadSceneAsync("StartGame", LoadSceneMode.Single);
        load.allowSceneActivation = false;
        loadinngSlider.fillAmount = 0;
        while (loadinngSlider.fillAmount < 1)
        {
            // Progress stops at 0.9 while activation is held, so dividing by 0.9 maps it to the
            // 0–1 range; 0.45 becomes 0.5.
            float progess = Mathf.Clamp01(load.progress / 0.9f);
            // The bar moves at most 0.5 per second, so it takes at least two seconds to fill.
            loadinngSlider.fillAmount = Mathf.MoveTowards(loadinngSlider.fillAmount, progess, Time.deltaTime * 0.5f);
            textNotice.text = "Loading... " + (int)(loadinngSlider.fillAmount * 100) + "%";
            yield return null;
        }
        load.allowSceneActivation = true;
        textNotice.text = "Compress resource...This may take a minute";
    }
}
