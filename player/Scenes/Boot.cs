using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The first scene: the boot loading bar, and the objects that live for the whole run.
    static void Boot()
    {
        MainCamera();
        GameObject canvas = Obj("Loading");
        Image bar = Obj("LoadingSlider", canvas, 0, -3).AddComponent<Image>();
        Add<LoadingStartGame>(canvas, ("loadinngSlider", bar), ("textNotice", Tmp("TextNotice", canvas, "", 0, -2)));
        Add<QualityDisplay>(Obj("QualityDisplay"));
        Add<Purchaser>(Obj("Purchaser"), ("allProductID", ShopProducts));
        Add<LanguageManager>(Obj("LanguageManager"), ("textLanguages", new[] {
            Resources.Load<TextAsset>("Language/Vietnamese"), Resources.Load<TextAsset>("Language/English") }));
    }
}
