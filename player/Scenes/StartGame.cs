/*
 * Builds the title screen in code: the camera, a button effect, a UI group of five buttons, two
 * hidden boards with exit buttons, a hidden fake loading bar and the loading door. Every object is
 * built first and StartGameManager is added last, so each reference it is handed already exists.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The title screen: the play, language, info, music and sound buttons, the two boards with their
    // exits, the first-run fake loading bar and the door of the loading screen.
    static void StartGame()
    {
        MainCamera();
        // The button effect's controller has a looping "Idle" clip and a one-shot "On" clip, each
        // 0.1 s long.
        Add<ButtonEffect>(Obj("ButtonEffect"), ("animatorEffectButton",
            new RuntimeAnimatorController(new AnimationClip("Idle", 0.1f, loop: true), new AnimationClip("On", 0.1f))));

        GameObject ui = Obj("UI");
        GameObject play = Add<BoxCollider2D>(Obj("ButtonPlay", ui, 0, -2)).gameObject;
        TextMesh intro = Obj("TextIntro", ui, 0, 2).AddComponent<TextMesh>();
        Add<BoxCollider2D>(Obj("ButtonLanguage", ui, -6, 4));
        Add<BoxCollider2D>(Obj("ButtonInfo", ui, -4, 4));
        // MuteMusic and MuteSound are children of their buttons, so they move with them; the
        // manager gets the music one as muteAudio.
        GameObject muteMusic = Obj("MuteMusic", Add<BoxCollider2D>(Obj("ButtonMusic", ui, 4, 4)).gameObject);
        GameObject muteSound = Obj("MuteSound", Add<BoxCollider2D>(Obj("ButtonSound", ui, 6, 4)).gameObject);

        GameObject boardLanguage = Obj("BoardLanguage", null, 0, 0, -1), boardInfo = Obj("BoardInfo", null, 0, 0, -1);
        Add<BoardManager>(boardLanguage, ("buttonExit", Add<BoxCollider2D>(Obj("ButtonExitLanguage", boardLanguage, 7.5f, 4)).gameObject));
        Add<BoardManager>(boardInfo, ("buttonExit", Add<BoxCollider2D>(Obj("ButtonExitInfo", boardInfo, 7.5f, 3)).gameObject));
        Add<VersionPopup>(Add<TextMesh>(Obj("TextVersion", boardInfo)).gameObject);
        // The boards are hidden only after their exit buttons, BoardManager and version text are
        // attached.
        boardLanguage.SetActive(false);
        boardInfo.SetActive(false);

        GameObject loadingFake = Obj("LoadingFake", null, 0, 0, -1);
        // The slider Image and notice text are handed to LoadingFake under the field names it
        // declares.
        Add<LoadingFake>(loadingFake, ("loadinngSlider", Obj("LoadingSlider", loadingFake, 0, -3).AddComponent<Image>()),
            ("textNotice", Tmp("TextNotice", loadingFake, "", 0, -2)));
        loadingFake.SetActive(false);

        // The door: it opens when the scene starts, and closes before the next scene loads.
        GameObject loading = Obj("Loading", null, 0, 0, -2);
        // In CloseLoading the sword sound fires at 0.2 s, the closing-door sound at 0.7 s and Load
        // at 1 s, the end of the clip, so the next scene loads only once the door has shut.
        Add<Animator>(loading, ("m_Controller", new RuntimeAnimatorController(
            new AnimationClip("OpenLoading", 1f).AddEvent(0.2f, "PlaySoundOpenDoor"),
            new AnimationClip("CloseLoading", 1f).AddEvent(0.2f, "PlaySoundSword").AddEvent(0.7f, "PlaySoundCloseDoor").AddEvent(1f, "Load"))));
        Add<Loading>(loading, ("textLoading", Obj("TextLoading", loading).AddComponent<TextMesh>()));

        Add<StartGameManager>(Obj("StartGameManager"), ("buttonPlay", play), ("loading", loading), ("loadingFake", loadingFake),
            ("ui", ui), ("boardLanguage", boardLanguage), ("boardInfo", boardInfo), ("muteAudio", muteMusic),
            ("muteSound", muteSound), ("textIntro", intro));
    }
}
