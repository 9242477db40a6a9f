using UnityEngine;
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
}
