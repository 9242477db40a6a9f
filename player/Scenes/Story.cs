using Spine;
using Spine.Unity;
using UnityEngine;

public static partial class Scenes
{
    // The intro cut-scene: animator states "1", "2", "3" (Story's cues 3.15/5.25/6.07 lie in clip 2)
    // with its sound/camera events, the old man and the woman who flee when the worm comes, the
    // story text and the skip button. Nothing in src loads it; the start can begin at it by name.
    static void Story()
    {
        Camera cam = MainCamera();
        G_Camera cameraView = Add<G_Camera>(cam.gameObject);
        if (!LanguageManager.Instance)
            Add<LanguageManager>(Obj("LanguageManager"), ("textLanguages", new[] {
                Resources.Load<TextAsset>("Language/Vietnamese"), Resources.Load<TextAsset>("Language/English") }));

        GameObject fade = Obj("LoadingFade");
        Add<Animator>(fade, ("m_Controller", new RuntimeAnimatorController(new AnimationClip("out", 0.5f),
            new AnimationClip("in", 0.5f).AddEvent(0.5f, "ActiveScene").AddEvent(0.5f, "Load"))));
        Add<LoadingFade>(fade);
        Add<LoadMapTutorial>(fade);

        GameObject story = Obj("Story");
        Add<Animator>(story, ("m_Controller", new RuntimeAnimatorController(
            new AnimationClip("1", 6f).AddEvent(1f, "Dig").AddEvent(3f, "Dig"),
            new AnimationClip("2", 7f).AddEvent(5.25f, "RungCam").AddEvent(6f, "WormApear").AddEvent(6.5f, "OldManScare"),
            new AnimationClip("3", 8f).AddEvent(2f, "ArrowApear"))));
        GameObject text = Tmp("TextIntro", story, "", 0, -3.5f).gameObject;
        GameObject skip = Obj("ButtonSkip", story, 7, 4);
        skip.AddComponent<BoxCollider2D>().size = new Vector2(2, 1);
        Tmp("TextSkip", skip, "Skip");
        Add<Story>(story, ("textIntro", Add<LanguageText>(text)), ("buttonSkip", skip), ("cameraView", cameraView));

        // The old man stands up when the ground shakes in step 2 and flees, with the woman, after
        // the worm appears: his own animator's events at those times of the intro.
        GameObject woman = Obj("Woman", story, 2, -1);
        SkeletonData womanData = new SkeletonData();
        womanData.AddAnimation("idle", 1f);
        womanData.AddAnimation("run", 0.6f);
        Add<Woman>(woman, ("stateIdle", "idle"), ("stateRun", "run"), ("targetRun", Obj("WomanTarget", story, -9, -1).transform),
            ("skeletonAnimation", Add<SkeletonAnimation>(woman, ("skeletonDataAsset", new SkeletonDataAsset(womanData)))));
        GameObject oldMan = Obj("OldMan", story, 1, -1);
        SkeletonData oldManData = new SkeletonData();
        foreach ((string name, float duration) in new[] { ("idle_down", 1f), ("idle_up", 1f), ("stand_up", 0.5f), ("scare", 0.8f), ("run", 0.6f) })
            oldManData.AddAnimation(name, duration);
        Add<OldMan>(oldMan, ("woman", woman.GetComponent<Woman>()), ("stateIdleDown", "idle_down"), ("stateIdleUp", "idle_up"),
            ("stateStandUp", "stand_up"), ("stateScare", "scare"), ("stateRun", "run"), ("targetRun", Obj("OldManTarget", story, -9, -1).transform),
            ("skeletonAnimation", Add<SkeletonAnimation>(oldMan, ("skeletonDataAsset", new SkeletonDataAsset(oldManData)))));
        Add<Animator>(oldMan, ("m_Controller", new RuntimeAnimatorController(
            new AnimationClip("OldMan", 15f).AddEvent(13.3f, "StandUp").AddEvent(14.5f, "Run"))));
    }
}
