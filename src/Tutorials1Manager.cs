/*
 * Runs the first tutorial map as one scripted coroutine that pauses for player input between
 * steps. ActionControl moves through stages held in countStep (0 to 4) and uses IsAction as a
 * lock. The touch handlers registered in Start move the hero, drag tower items and press the
 * next-wave button only in the stages that allow it, then set countStep or IsAction to release the
 * script. Update pans the view, draws the hero drag arrow and moves any dragged tower item each
 * frame. Talk bubbles hold the script until a tap dismisses them, and EndGame saves map progress
 * and stars.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using Spine;
using Spine.Unity;

public class Tutorials1Manager : MonoBehaviour
{
    [SerializeField]
    private Animator mapAnimator;
    [SerializeField]
    private Camera cameraView;
    [SerializeField]
    private Camera cameraUI;
    [SerializeField]
    private GameObject screen;
    [SerializeField]
    private HandTutorial handTutorial;
    [SerializeField]
    private GameObject[] popUp;
    [SerializeField]
    private GameObject[] UI;
    [SerializeField]
    private Hero hero;
    [SerializeField]
    private HeroDirection heroDirection;
    [SerializeField]
    private Worm worm;
    [SerializeField]
    private Transform flag1;
    [SerializeField]
    private Transform flag2;
    [SerializeField]
    private Transform flag3;
    [SerializeField]
    private Transform flag4;
    [SerializeField]
    private GameObject[] pointFlags;
    [SerializeField]
    private AdditionFortressManager[] additionFortressManagers;
    [SerializeField]
    private HeroManager heroManager;
    [SerializeField]
    private ButtonNextWave buttonNextWave;
    [SerializeField]
    private BoardWin boardWin;
    /// <summary>
    /// Lanes for enemies; until CallNextWave fills it, the array holds four null lists. SpawnEnemy
    /// only runs after the NextWave button, which CallNextWave shows, so lanes exist by then.
    /// </summary>
    private List<Vector3>[] listRoad = new List<Vector3>[4];
    /// <summary>
    /// Tower item dragged under the pointer: OnExit creates it, OnTouchUp places or hides it, and
    /// while it is set, panning is blocked.
    /// </summary>
    private GameObject fortressItemControl;

    /// <summary>
    /// Tutorial stage: 0 before flag2, 1 after the flag2 zoom or the flag3 walk, 2 after the flag4
    /// move, 3 while the first tower is placed, and 4 once the wave is called and free play begins.
    /// </summary>
    private int cStep;
    private int countStep
    {
        get
        {
            return cStep;
        }

        set
        {
            cStep = value;
        }
    }
    private bool isAction;

    // Start is called before the first frame update
    void Start()
    {
        // Random.Range with ints excludes the upper bound, so one of SoundGamePlay1 to
        // SoundGamePlay3 is picked.
        AudioManager.ChangeAudioBackgroundStatic("SoundGamePlay"+ Random.Range(1,4));
        StartCoroutine(ActionControl());
        // These input callbacks drive every player-triggered step; ActionControl only waits for
        // the flags they set.
        OnButton buttonControl = OnButton.CreateButtonControl();
        buttonControl.onDown += OnDown;
        buttonControl.onMouseDown += OnTouchDown;
        buttonControl.onUpOver += OnUpOver;
        buttonControl.onExit += OnExit;
        buttonControl.onMouseUp += OnTouchUp;

        // All tower sources start hidden; ShowTower enables [1] and [3] later.
        for (int i = 0; i < additionFortressManagers.Length; i++)
        {
            additionFortressManagers[i].Active = false;
        }
        // Fixed tutorial stats for the hero, overriding whatever the prefab holds.
        hero.GetComponent<Hero>().StartHp = 5000;
        hero.GetComponent<Hero>().damage = 12000;
        StartCoroutine(ControlPlaySound());
    }

    /// <summary>
    /// True while the script or a scripted move runs; the setter hides each non-null UI object
    /// while true and shows them when false, and hero, fortress and panning input are refused
    /// during it.
    /// </summary>
    private bool IsAction
    {
        get
        {
            return isAction;
        }
        set
        {
            isAction = value;
            for (int i = 0; i < UI.Length; i++)
            {
                if (UI[i] != null)
                {
                    UI[i].SetActive(!isAction);
                }
            }
        }
    }

    private IEnumerator ActionControl()
    {
        IsAction = true;
        yield return new WaitForSeconds(1f);
        // The hero walks to flag1 by itself. OnStep1Complete then shows a line and the flag2 hint,
        // and countStep reaches 1 only after the player drags the hero to flag2 and the zoom in
        // ControlZoomCamera finishes.
        hero.Move(flag1.position, hero.speedMove, new System.Action[] { OnStep1Complete });
        yield return new WaitUntil(() => countStep > 0);

        // After the talk, the map animation plays and the hero walks to flag3. Eight seconds later
        // the player is hinted to drag it to flag4, where OnStep4Complete sets countStep to 2.
        IsAction = true;
        yield return new WaitForSeconds(1f);
        yield return new WaitUntil(() => !IsTalk);
        handTutorial.Off();
        mapAnimator.Play("Tutorial1Action");
        yield return new WaitForSeconds(0.5f);
        hero.Move(flag3.position, hero.speedMove, new System.Action[] { OnStep3Complete });
        yield return new WaitForSeconds(8f);
        handTutorial.Hint(hero.transform.position + new Vector3(0, 0, -1), flag4.position + new Vector3(0, 0, -1));
        IsAction = false;
        yield return new WaitUntil(() => countStep > 1);
        yield return new WaitForSeconds(1f);

        // The worm strikes once, and its floor is set to half health, so damage stops at MaxHp/2
        // until the floor is lowered.
        worm.AttackRival(hero);
        worm.hpMin = worm.MaxHp / 2f;
        yield return new WaitForSeconds(2f);

        // countStep becomes 3, which limits OnExit to additionFortressManagers[3] and OnTouchUp to
        // building on pointFlags[0].
        InCreaseCountStep();
        StartCoroutine(ShowTower());
        yield return new WaitForSeconds(3f);
        yield return new WaitUntil(() => !IsTalk);

        // The hint runs from the tower source in world space to pointFlags[0] converted into the
        // UI camera's space, with z matched to the start.
        Vector3 start = additionFortressManagers[3].transform.position + new Vector3(0, 0, -1);
        Vector3 end = MyLib.ChangePosition(pointFlags[0].transform.position, cameraView, cameraUI);
        end.z = start.z;
        handTutorial.Hint(start, end);
        IsAction = false;
        // First wait for any damage, then for the half-health floor set above; after that the worm
        // is knocked down and its floor lowered to a third.
        yield return new WaitUntil(() => worm.Hp < worm.MaxHp);
        yield return new WaitUntil(() => worm.Hp <= worm.MaxHp / 2f);
        worm.active = false;
        worm.Down();
        worm.hpMin = worm.MaxHp / 3f;
        // IsAction turns true when the player drops the item on pointFlags[0] in OnTouchUp, which
        // first sets range 7.
        yield return new WaitUntil(() => IsAction);
        yield return new WaitForSeconds(2f);

        // Towers are raised to range 10, then the same drag is hinted again. The next build on
        // pointFlags[0] sets IsAction once more, and towers return to range 4.
        SetInfoTower(10, 4, 2000);
        yield return new WaitForSeconds(1f);

        IsAction = false;
        handTutorial.HintAgain();
        cameraView.GetComponent<G_Camera>().StopVibrate();
        yield return new WaitUntil(() => IsAction);
        SetInfoTower(4, 4, 2000);


        // Shows the next-wave button and sends the hero at the worm. The script does not wait for
        // the press; it waits a fixed 30 seconds before the worm reappears.
        CallNextWave();
        hero.rival = worm.gameObject;
        hero.CheckAttack();
        hero.positionFlag = hero.transform.position;
        yield return new WaitForSeconds(1f);
        start = buttonNextWave.transform.position + new Vector3(0, 0, -1);
        handTutorial.Hint(start, start);

        yield return new WaitForSeconds(30f);
        worm.Action();
        yield return new WaitForSeconds(10f);
        worm.AttackRival(hero.GetComponent<CharacterBase>());
        yield return new WaitForSeconds(1f);
        worm.AttackRival(hero.GetComponent<CharacterBase>());
        yield return new WaitForSeconds(4f);
        worm.active = false;
        worm.Down();
        // The floor is now MaxHp / 6. The script waits until every wave has spawned and at most
        // two enemies remain before the worm returns.
        worm.hpMin = worm.MaxHp / 6;
        yield return new WaitUntil(() => callEnemyDone);
        yield return new WaitUntil(() => countEnemy <= 2);
        worm.Action();
        yield return new WaitForSeconds(10);
        SetInfoTower(10, 4, 2000);
        // The worm attacks every second until the fight brings it down to its MaxHp / 6 floor,
        // which ends the loop.
        while (worm.Hp > worm.MaxHp / 6)
        {
            yield return new WaitForSeconds(1);
            worm.AttackRival(hero.GetComponent<CharacterBase>());
        }
        worm.active = false;
        // With the worm frozen and IsAction set, the boss line shows, and the fight ends only
        // after a tap clears IsBossTalk in OnTouchDown.
        IsAction = true;

        BossTalk(LoadData.textManager.textBossTalk.talkMap1[1]);
        yield return new WaitUntil(() => !IsBossTalk);


        // Hp is set directly to 0, bypassing the Hit clamp that holds it at hpMin.
        worm.Hp = 0;
        worm.SetActiveBlood(false);
        worm.Down();
        yield return new WaitForSeconds(4f);

        EndGame();
    }

    private void CallNextWave()
    {

        buttonNextWave.gameObject.SetActive(true);

        // Bezier output replaces the four null lanes; SpawnEnemy later indexes lanes 0 to 3 of
        // this array.
        listRoad = Bezier.GetArrayListPointCurve(RoadManager.instance.allFlag[0].ToArray(), 0.5f, 20, 0.4f);
        buttonNextWave.positionTarget = listRoad[0][0];
    }

    private void CallEnemy()
    {
        StartCoroutine(SpawnEnemy());
    }

    /// <summary>
    /// Live enemy count: raised per spawn and lowered on death or when an enemy reaches its lane's
    /// end. ActionControl waits for it to fall to 2.
    /// </summary>
    int countEnemy;
    /// <summary>
    /// Set once every group of every wave has spawned.
    /// </summary>
    bool callEnemyDone;
    /// <summary>
    /// Spawns each wave's groups in order: it waits timeSpawnGroup before a group, then timeSpawn
    /// before each of its countEnemy enemies. A group with timeSpawnGroup 2, timeSpawn 1 and
    /// countEnemy 3 spawns at 3, 4 and 5 seconds after the previous group.
    /// </summary>
    private IEnumerator SpawnEnemy()
    {
        DataSpawnEnemy dataSpawnEnemy = Resources.Load<DataSpawnEnemy>("DataSpawnEnemy/DataSpawnEnemyMapTutorial1");
        // One pool per enemy type, addressed by indexEnemy, which must stay below 30.
        List<GameObject>[] allListEnemy = new List<GameObject>[30];
        for (int i = 0; i < allListEnemy.Length; i++)
        {
            allListEnemy[i] = new List<GameObject>();
        }

        for (int i = 0; i < dataSpawnEnemy.waves.Length; i++)
        {
            for (int j = 0; j < dataSpawnEnemy.waves[i].enemySpawns.Length; j++)
            {
                yield return new WaitForSeconds(dataSpawnEnemy.waves[i].enemySpawns[j].timeSpawnGroup);
                for (int c = 0; c < dataSpawnEnemy.waves[i].enemySpawns[j].countEnemy; c++)
                {
                    yield return new WaitForSeconds(dataSpawnEnemy.waves[i].enemySpawns[j].timeSpawn);
                    int index = dataSpawnEnemy.waves[i].enemySpawns[j].indexEnemy;
                    GameObject enemy = MyLib.PullingObject(allListEnemy[index], ObjectManager.instance.allEnemy[index], true);
                    countEnemy++;
                    // onDie is assigned, not added to, so a reused pooled enemy keeps only this
                    // latest callback.
                    enemy.GetComponent<CharacterBase>().onDie = () =>
                    {
                        countEnemy--;
                    };
                    // Each enemy takes a random lane from 0 to 3. When it reaches the end, it is
                    // counted as gone and hidden so the pool can reuse it.
                    enemy.GetComponent<CharacterMove>().MoveFollowRoad(listRoad[UnityEngine.Random.Range(0, 4)], (a) =>
                    {
                        countEnemy--;
                        if (enemy != null)
                        {
                            enemy.SetActive(false);
                        }
                    });
                }
            }
        }
        callEnemyDone = true;
    }


    /// <summary>
    /// Unlocks map 2 only when the current map is 1. It then raises the stars for index 0 to 5 and
    /// adds only the gain to the total: from 2 stars the total rises by 3, and hero exp is set to
    /// 300. The win board shows 5 stars every time.
    /// </summary>
    void EndGame()
    {
        if (DataGame.GetMapCurrent() == 1)
        {
            DataGame.SetMapCurrent(2);
        }

        int star = DataGame.GetStar(0);
        if (5 > star)
        {
            DataGame.SetStar(0, 5);
            int allStar = DataGame.GetAllStar();
            DataGame.SetAllStar(allStar + 5 - star);
            heroManager.expHeroAcc = 300;
        }

        boardWin.CountStar = 5;
    }

    /// <summary>
    /// Applies the same range, attack interval and damage to every item on the first child
    /// FortressManager of each point flag. The script uses it to switch between ranges 4, 7 and 10
    /// at each stage.
    /// </summary>
    private void SetInfoTower(float ranger, float timeAttack, float damage)
    {
        for (int i = 0; i < pointFlags.Length; i++)
        {
            FortressManager fortressManager = pointFlags[i].transform.GetChild(0).GetComponent<FortressManager>();
            for (int j = 0; j < fortressManager.listFortressItem.Count; j++)
            {
                fortressManager.listFortressItem[j].Ranger = ranger;
                fortressManager.listFortressItem[j].timeAttack = timeAttack;
                fortressManager.listFortressItem[j].damage = damage;
            }
        }
    }

    private IEnumerator ShowTower()
    {

        for (int i = 0; i < pointFlags.Length; i++)
        {
            pointFlags[i].SetActive(true);
        }
        // Pre-built towers per point flag: none on pointFlags[0], which the player builds on in
        // stage 3, one on the second and third, and two on the fourth. This array assumes at most
        // four point flags.
        int[] indexBuildTower = new int[] { 0, 1, 1, 2 };
        additionFortressManagers[1].Active = true;
        additionFortressManagers[3].Active = true;
        // indexShow starts at 0, so the first tower comes from indexTower[1] (manager 3), then
        // manager 1, then 3, then 1.
        int[] indexTower = new int[] { 1, 3 };

        int indexShow = 0;
        for (int i = 0; i < pointFlags.Length; i++)
        {
            for (int j = 0; j < indexBuildTower[i]; j++)
            {
                // The pre-built towers alternate between additionFortressManagers[3] and [1].
                pointFlags[i].transform.GetChild(0).GetComponent<FortressManager>().BuildFortress(additionFortressManagers[indexTower[1 - indexShow]].CreateItem());
                indexShow = 1 - indexShow;
                yield return new WaitForSeconds(0.2f);
            }
        }
    }

    /// <summary>
    /// Runs when the hero reaches flag1. It shows the first hero line, and Step2 waits for the tap
    /// that dismisses it, then unlocks input and hints a drag from the hero to flag2.
    /// </summary>
    private void OnStep1Complete()
    {
        HeroTalk(LoadData.textManager.textHeroTalk.talkMap1[0]);
        StartCoroutine(Step2());
    }
    private IEnumerator Step2()
    {
        yield return new WaitUntil(() => !IsTalk);
        IsAction = false;
        handTutorial.Hint(hero.transform.position + new Vector3(0, 0, -1), flag2.position + new Vector3(0, 0, -1));
    }
    /// <summary>
    /// Runs when the hero reaches flag2. It zooms onto the hero and shows the second line, and
    /// ControlZoomCamera later raises countStep to 1.
    /// </summary>
    private void OnStep2Complete()
    {
        StartCoroutine(ControlZoomCamera(hero.transform.position, () =>
        {
            HeroTalk(LoadData.textManager.textHeroTalk.talkMap1[1]);
        }, 4));

    }

    private void InCreaseCountStep()
    {
        countStep++;
    }

    /// <summary>
    /// Zooms toward position with speedZoom starting at 4 and divided by 1.1 each frame until it is
    /// 0.1 or less, which takes 39 frames. It then runs action, waits for the talk to end, zooms
    /// back out the same way, hints at a fixed point and advances countStep.
    /// </summary>
    private IEnumerator ControlZoomCamera(Vector3 position, System.Action action, float timeDelay)
    {
        float speedZoom = 4;
        while (speedZoom > 0.1f)
        {
            cameraView.GetComponent<G_Camera>().speedZoom = speedZoom;
            Vector3 pos;
            cameraView.GetComponent<G_Camera>().ZoomCamera(position, true, out pos);
            cameraView.transform.position = pos;
            speedZoom /= 1.1f;
            yield return null;
        }
        if (action != null)
        {
            action.Invoke();
        }
        yield return new WaitUntil(() => !IsTalk);
        speedZoom = 4;
        while (speedZoom > 0.1f)
        {
            cameraView.GetComponent<G_Camera>().speedZoom = speedZoom;
            Vector3 pos;
            cameraView.GetComponent<G_Camera>().ZoomCamera(position, false, out pos);
            cameraView.transform.position = pos;
            speedZoom /= 1.1f;
            yield return null;
        }

        // A fixed point converted from the view camera to the UI camera, the same conversion used
        // for the tower hint.
        Vector3 posHint = new Vector3(0.4f, 0.12f, 0);
        posHint = MyLib.ChangePosition(posHint, cameraView, cameraUI);
        handTutorial.Hint(posHint, posHint);
        InCreaseCountStep();
    }

    /// <summary>
    /// Reaching flag3 sets countStep to 1 directly rather than incrementing, so the value stays 1
    /// even though the zoom already raised it there.
    /// </summary>
    private void OnStep3Complete()
    {
        countStep = 1;
    }

    /// <summary>
    /// Reaching flag4 locks input and sets countStep to 2, which releases ActionControl's wait for
    /// countStep &gt; 1.
    /// </summary>
    private void OnStep4Complete()
    {
        IsAction = true;
        countStep = 2;
    }
    /// <summary>
    /// Each frame, in order: pan the view if allowed, update the hero arrow, then move any dragged
    /// tower item.
    /// </summary>
    private void Update()
    {
        ScrollScreen();
        ControlHeroDirection();
        ControlFortress();
    }

    private void ControlFortress()
    {
        if (fortressItemControl != null)
        {
            Vector3 position = GetMousePosition(cameraView);
            // z is forced to -70 instead of the z that ScreenToWorldPoint returns.
            position.z = -70;
            fortressItemControl.transform.position = position;
        }
    }

    private void ControlHeroDirection()
    {
        if (heroControl != null)
        {
            Vector3 position = GetMousePosition(cameraView);
            position.z = heroControl.transform.position.z;
            heroDirection.Connect(position, heroControl.transform.position);
            // The arrow is green when GridController returns a non-empty path from the hero to the
            // pointer, and red otherwise.
            List<Vector3> listPosMove = GridController.GetLisPosMove(heroControl.transform.position, position);
            if (Input.GetMouseButton(0))
            {
                // Shown only beyond 0.2 units from the hero, the same threshold OnTouchUp uses to
                // treat a release as a move.
                heroDirection.gameObject.SetActive(Vector3.Distance(position, heroControl.transform.position) > 0.2f);
            }
            if (listPosMove != null && listPosMove.Count > 0)
            {
                heroDirection.SetColor(Color.green);
            }
            else
            {
                heroDirection.SetColor(Color.red);
            }

        }
        // Any release hides the arrow, even when no hero was grabbed.
        if (Input.GetMouseButtonUp(0))
        {
            heroDirection.gameObject.SetActive(false);
        }
    }

    [SerializeField]
    private GameObject objectHeroTalk;
    [SerializeField]
    private GameObject objectHeroTextTalk;
    [SerializeField]
    private TMPro.TextMeshPro objectHeroText;
    [SerializeField]
    private GameObject objectBossTextTalk;
    [SerializeField]
    private TMPro.TextMeshPro objectBossText;

    private bool isTalk;
    /// <summary>
    /// True while the hero line is shown, and the script waits on it. Setting it false hides both
    /// bubble objects; any press clears it in OnTouchDown.
    /// </summary>
    private bool IsTalk
    {
        get
        {
            return isTalk;
        }
        set
        {
            isTalk = value;
            if (!value)
            {
                objectHeroTextTalk.SetActive(false);
                objectHeroTalk.SetActive(false);
            }
        }
    }

    private bool isBossTalk;
    /// <summary>
    /// True while the boss line is shown; setting it false hides the boss text, and any press
    /// clears it.
    /// </summary>
    private bool IsBossTalk
    {
        get
        {
            return isBossTalk;
        }
        set
        {
            isBossTalk = value;
            if (!value)
            {
                objectBossTextTalk.SetActive(false);
            }
        }
    }

    private void HeroTalk(string text)
    {
        IsTalk = true;
        objectHeroText.text = text;
        objectHeroTextTalk.SetActive(true);
        objectHeroTalk.SetActive(true);
        // The bubble is placed once at the hero's position and does not follow later movement.
        objectHeroTalk.transform.position = hero.transform.position;
    }

    private void BossTalk(string text)
    {
        IsBossTalk = true;
        objectBossText.text = text;
        objectBossTextTalk.SetActive(true);
    }

    /// <summary>
    /// Panning is allowed only when nothing else claims the pointer: no active popup, no scripted
    /// action, no hero or tower item being dragged, no hand hint showing and no tower source
    /// pressed.
    /// </summary>
    private bool Condition()
    {
        bool noPopUpOpen = true;
        for (int i = 0; i < popUp.Length; i++)
        {
            if (popUp[i].activeSelf)
            {
                noPopUpOpen = false;
            }
        }
        return noPopUpOpen && !IsAction && heroControl == null && !handTutorial.gameObject.activeSelf && fortressItemControl == null && additionFortressManager == null;
    }
    [HideInInspector]
    public bool scrollScreen;
    /// <summary>
    /// World point grabbed at the press; panning keeps it under the pointer.
    /// </summary>
    private Vector3 pushPosition;
    [SerializeField]
    private BoxCollider2D box;
    /// <summary>
    /// The running SmoothMoveCamera, kept so a new target can stop the old one.
    /// </summary>
    private Coroutine smoothMoveCamera;

    private void ScrollScreen()
    {
        if (!Condition())
        {
            return;
        }
        // Pointer in world space, with z taken from screen so only x and y drive panning.
        Vector3 currentPosition = cameraView.ScreenToWorldPoint(Input.mousePosition);
        currentPosition.z = screen.transform.position.z;
        if (Input.GetMouseButtonDown(0))
        {
            // On touch devices only a one-finger press starts a pan; without touch support, any
            // mouse press does.
            if (Input.touchCount == 1 || !Input.touchSupported)
            {
                scrollScreen = true;
                pushPosition = currentPosition;
            }
        }

        if (Input.touchCount > 1)
        {
            scrollScreen = false;
        }

        if (Input.GetMouseButton(0) && scrollScreen)
        {
            // Moves screen opposite to the pointer's offset from pushPosition: with screen at x 0,
            // a press at x 2 and the pointer now at x 3, the new x is -1.
            Vector3 positionCamera = screen.transform.position - currentPosition + pushPosition;
            Vector3 positionCameraInBound = GetPositionCameraInBound(positionCamera, cameraView);
            // When clamping changed an axis, the anchor is reset to the pointer on that axis, so
            // dragging back moves the view at once instead of first covering the overshoot.
            if (positionCameraInBound.x != positionCamera.x)
            {
                pushPosition.x = currentPosition.x;
            }
            if (positionCameraInBound.y != positionCamera.y)
            {
                pushPosition.y = currentPosition.y;
            }
            screen.transform.position = positionCameraInBound;
        }
        if (Input.GetMouseButtonUp(0) && scrollScreen)
        {
            scrollScreen = false;
        }
    }

    /// <summary>
    /// Clamps a centre so the half-height, orthographicSize, and the half-width, orthographicSize
    /// times aspect, stay inside box. With bounds centre y 0, extent y 10 and size 5, y is held in
    /// -5..5. If the view is larger than the bounds, the lower and left limits are applied last and
    /// win.
    /// </summary>
    Vector3 GetPositionCameraInBound(Vector3 position, Camera cameraView)
    {
        Bounds bounds = box.bounds;
        if (position.y + cameraView.orthographicSize > bounds.center.y + bounds.extents.y)
        {
            position.y = bounds.center.y + bounds.extents.y - cameraView.orthographicSize;
        }
        if (position.y - cameraView.orthographicSize < bounds.center.y - bounds.extents.y)
        {
            position.y = bounds.center.y - bounds.extents.y + cameraView.orthographicSize;
        }
        float screenAspect = (float)Screen.width / (float)Screen.height;
        if (position.x + cameraView.orthographicSize * screenAspect > bounds.center.x + bounds.extents.x)
        {
            position.x = bounds.center.x + bounds.extents.x - cameraView.orthographicSize * screenAspect;
        }
        if (position.x - cameraView.orthographicSize * screenAspect < bounds.center.x - bounds.extents.x)
        {
            position.x = bounds.center.x - bounds.extents.x + cameraView.orthographicSize * screenAspect;
        }
        return position;
    }

    private void SetPositionCamera(Vector3 position)
    {
        // Stops any earlier smooth move so two coroutines never pull the camera at once.
        if (smoothMoveCamera != null)
            StopCoroutine(smoothMoveCamera);
        smoothMoveCamera = StartCoroutine(SmoothMoveCamera(position));
    }

    IEnumerator SmoothMoveCamera(Vector3 position)
    {
        position = GetPositionCameraInBound(position, cameraView);
        Vector3 start = cameraView.transform.position;
        position.z = start.z;

        // Lerp by Time.deltaTime covers that fraction of the remaining gap each frame, so motion
        // slows near the target. The loop ends when Unity's approximate Vector3 equality holds.
        while (cameraView.transform.position != position)
        {
            cameraView.transform.position = Vector3.Lerp(cameraView.transform.position, position, Time.deltaTime);
            yield return null;
        }
    }

    /// <summary>
    /// Tower source under the last press: set in OnDown, cleared on every release, and blocks
    /// panning while set.
    /// </summary>
    private AdditionFortressManager additionFortressManager;
    private void OnDown(GameObject button)
    {
        if (button.GetComponent<AdditionFortressManager>() != null)
        {
            additionFortressManager = button.GetComponent<AdditionFortressManager>();
        }
    }

    private Hero heroControl;
    /// <summary>
    /// The hero may be grabbed only when no popup is active and no scripted action runs.
    /// </summary>
    bool ConditionControlHero()
    {
        bool popUpOpen = false;
        for (int i = 0; i < popUp.Length; i++)
        {
            if (popUp[i].activeSelf)
            {
                popUpOpen = true;
            }
        }
        return !IsAction && !popUpOpen;
    }
    private void OnTouchDown()
    {
        // Any press dismisses both talk bubbles, which releases the script's talk waits.
        IsBossTalk = false;
        IsTalk = false;
        Hero hero = MyLib.GetTypeOnPosition<Hero>(cameraView.ScreenToWorldPoint(Input.mousePosition));
        if (hero != null)
        {
            if (ConditionControlHero())
            {
                // Grabbing the hero is allowed in stages 0, 1 and 4, but not in 2 and 3, when the
                // tower steps run.
                if (countStep < 2 || countStep == 4)
                {
                    handTutorial.Off();
                    heroControl = hero;
                    heroControl.SetActiveRanger(true);
                    heroDirection.gameObject.SetActive(true);
                    heroDirection.Connect(heroControl.transform.position, heroControl.transform.position);
                }
            }
        }
    }
    private void OnExit(GameObject button)
    {
        // && binds tighter than ||, so in stage 3 only additionFortressManagers[3] gives an item,
        // while in stage 4 any button does. The null check drops stage-4 buttons without an
        // AdditionFortressManager.
        if (button.GetComponent<AdditionFortressManager>() == additionFortressManagers[3] && countStep == 3 || countStep == 4)
        {
            AdditionFortressManager additionFortress = button.GetComponent<AdditionFortressManager>();
            if (additionFortress != null)
            {
                fortressItemControl = additionFortress.CreateItem();
                handTutorial.Off();
            }

        }
    }


    private void OnTouchUp()
    {
        // Hero releases are ignored during a scripted action.
        if (heroControl != null && heroControl.active && !IsAction)
        {
            bool hintAgain = false;
            Vector3 position = GetMousePosition(cameraView);
            position.z = heroControl.transform.position.z;
            // A release within 0.2 units of the hero counts as no move.
            if (Vector3.Distance(position, heroControl.transform.position) > 0.2f)
            {
                hintAgain = true;
                // The target's z takes the value of its y.
                position.z = position.y;
                heroControl.GetComponent<Hero>().VoiceAction();
                // Stage 0 accepts drops within 2 units of flag2 and moves the hero exactly onto
                // flag2. Stage 1 needs a drop within 0.5 units of flag4, moves to the drop point,
                // attacks and then calls OnStep4Complete.
                if (Vector3.Distance(position, flag2.position) < 2f && countStep == 0)
                {
                    heroControl.Move(flag2.position, heroControl.speedMove, new System.Action[] { OnStep2Complete });
                    IsAction = true;
                    hintAgain = false;
                    heroControl.positionFlag = position;
                }
                else if (Vector3.Distance(position, flag4.position) < 0.5f && countStep == 1)
                {
                    heroControl.Move(position, heroControl.speedMove, new System.Action[] { heroControl.CheckAttack, OnStep4Complete });
                    IsAction = true;
                    hintAgain = false;
                    heroControl.positionFlag = position;
                }
                // Stage 4 is free movement: any drop farther than 0.2 units moves the hero and
                // checks for an attack.
                if (countStep == 4)
                {
                    heroControl.Move(position, heroControl.speedMove, new System.Action[] { heroControl.CheckAttack });
                    hintAgain = false;
                    heroControl.positionFlag = position;
                }
                heroControl.SetActiveRanger(false);
                heroControl = null;
            }
            // A real drag that matched no stage target replays the hand hint.
            if (hintAgain)
            {
                handTutorial.HintAgain();
            }
            heroDirection.gameObject.SetActive(false);
        }

        // In stage 3 only pointFlags[0] accepts the item, which sets range 7 and IsAction to
        // release the script; anywhere else the item is hidden. In other stages any
        // FortressManager below level 3 accepts it and resets range 4.
        if (fortressItemControl != null && !IsAction)
        {
            FortressManager fortressManager = MyLib.GetTypeOnPosition<FortressManager>(GetMousePosition(cameraView));
            if (countStep == 3)
            {
                if (fortressManager == pointFlags[0].transform.GetChild(0).GetComponent<FortressManager>())
                {
                    fortressManager.BuildFortress(fortressItemControl);
                    SetInfoTower(7, 4, 2000);
                    IsAction = true;
                }
                else
                {
                    handTutorial.HintAgain();
                    fortressItemControl.SetActive(false);
                }
                fortressItemControl = null;
            }
            else
            {
                if (fortressManager != null && fortressManager.countLevel < 3)
                {
                    fortressManager.BuildFortress(fortressItemControl);
                    SetInfoTower(4, 4, 2000);
                }
                else
                {
                    fortressItemControl.SetActive(false);
                }
                fortressItemControl = null;
            }

        }
        // Cleared on every release so panning can resume.
        additionFortressManager = null;
    }

    private Vector3 GetMousePosition(Camera camera){
        return camera.ScreenToWorldPoint(Input.mousePosition);
    }

    private void OnUpOver(GameObject button)
    {
        // Releasing over NextWave starts spawning, hides the button, unlocks input and enters
        // stage 4 with the first boss line.
        if (button.name == "NextWave")
        {
            AudioManager.PlayStatic("CallWave");
            handTutorial.Off();
            CallEnemy();
            button.SetActive(false);
            IsAction = false;
            countStep = 4;
            BossTalk(LoadData.textManager.textBossTalk.talkMap1[0]);
        }
    }

    /// <summary>
    /// Picks a random track and waits its clip length, or one frame when AudioManager returns null,
    /// then repeats for as long as this object runs coroutines.
    /// </summary>
    private IEnumerator ControlPlaySound()
    {
        while (true)
        {
            AudioSource audioSource = AudioManager.ChangeAudioBackgroundStatic("SoundGamePlay" + Random.Range(1, 4));
            if (audioSource != null)
            {
                yield return new WaitForSeconds(audioSource.clip.length);
            }
            else
            {
                yield return null;
            }
        }
    }
}
