using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
    // The first scene: the boot loading bar.
    static void Boot()
    {
        MainCamera();
        GameObject canvas = Obj("Loading");
        Image bar = Obj("LoadingSlider", canvas, 0, -3).AddComponent<Image>();
        Add<LoadingStartGame>(canvas, ("loadinngSlider", bar), ("textNotice", Tmp("TextNotice", canvas, "", 0, -2)));
    }

    // The objects that live for the whole run, made with the first scene, whichever it is.
    static void Lasting(Scene scene, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= Lasting;
        Add<QualityDisplay>(Obj("QualityDisplay"));
        Add<Purchaser>(Obj("Purchaser"), ("allProductID", ShopProducts));
        Add<LanguageManager>(Obj("LanguageManager"), ("textLanguages", new[] {
            Resources.Load<TextAsset>("Language/Vietnamese"), Resources.Load<TextAsset>("Language/English") }));
    }
}
