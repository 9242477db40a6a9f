/*
 * Manages one hero slot: reads the hero type at indexHeroManager from the game setup, spawns the
 * hero after a random 1 to 4 s delay, and shows its avatar, health bar, respawn countdown and
 * skill button. The hero is instantiated once and reused; on death it greys the avatar, counts
 * down 15 s and calls CreateHero again. The skill button alternates between ready, from OnSkill,
 * and a cooldown from StartCountTime whose mask drains over the hero's timeSkill.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class HeroManager : MonoBehaviour {
    [SerializeField]
    private int indexHeroManager;
    [SerializeField]
    private SpriteRenderer avatar;
    [SerializeField]
    private GameObject bloodBar;
    [SerializeField]
    private TextMesh textCountReborn;
    [SerializeField]
    private Image mask;
    [SerializeField]
    private GameObject skillHero;
    [SerializeField]
    private PropertiesHeroEndGame propertiesHeroEndGame;
    [HideInInspector]
    public GameObject heroSource;
    public GameObject hero;
    [HideInInspector]
    public bool activeHero = true;
    /// <summary>
    /// Shared by all slots; CreateHero adds the hero object and its onDie removes it.
    /// </summary>
    public static List<GameObject> listHeroManager = new List<GameObject>();
    int countReborn = 0;
    [HideInInspector]
    public int expHeroAcc;

    [HideInInspector]
    public InfoHeroUpgrade infoHeroUpgrade;
    /// <summary>
    /// Handles of the cooldown and ready-animation coroutines, kept so a restart can stop the
    /// earlier run.
    /// </summary>
    Coroutine countTimeControl;
    Coroutine onSkillControl;
    void Start () {
        if (GameManager.instance != null) {
            LoadDataHero();
        }
    }

    void LoadDataHero () {
        if (indexHeroManager >= GameManager.gameSetup.listTypeHero.Count) {
            gameObject.SetActive(false);
            return;
        }
        ArmyBase.TypeArmy typeHero = GameManager.gameSetup.listTypeHero[indexHeroManager];
        infoHeroUpgrade = GameManager.instance.GetInfoHeroUpgrade(typeHero);
        heroSource = infoHeroUpgrade.heroSource;
        avatar.sprite = infoHeroUpgrade.avatar;
        float timeDelayReborn = Random.Range(1f, 4f);
        textCountReborn.text = string.Empty;
        // The collider stays off until CreateHero has a hero; Initial runs by name after the
        // delay.
        GetComponent<Collider2D>().enabled = false;
        Invoke("Initial", timeDelayReborn);
    }

    public void ShowInfoHero (float xOffset, float timeDelay) {
        if (propertiesHeroEndGame != null) {
            if (hero != null) {
                // A slot without a hero hides its end-game panel; a missing infoHeroUpgrade falls
                // back to a fixed name.
                string nameHero = infoHeroUpgrade ? infoHeroUpgrade.nameHero : "Fairos Archer";
                propertiesHeroEndGame.ShowInfomation(hero.GetComponent<ArmyBase>().typeArmy, nameHero, avatar.sprite, expHeroAcc, xOffset, timeDelay);
            } else {
                propertiesHeroEndGame.gameObject.SetActive(false);
            }
        }
    }
    public void Initial () {
        GetComponent<Collider2D>().enabled = false;
        CreateHero();
    }

    [HideInInspector]
    public bool ActiveSkill {
		set {
            activeSkill = value;
		}
		get {
			// Reads the hero's stun state, so the skill counts as usable only while the flag is
			// set and the hero is not stunned.
			return this.activeSkill && !hero.GetComponent<Hero>().IsStun;
		}
	}
    bool activeSkill = false;

    void ActiveSkillHero (bool active) {
        ActiveSkill = active;
    }

    public void CreateHero () {
        Hero heroScript;
        textCountReborn.text = string.Empty;
        if (hero == null) {
            hero = GameObject.Instantiate(heroSource);
            hero.SetActive(true);
            hero.name = heroSource.name;
            // Each new hero takes the next spawn point, advanced below; z is set to y for both
            // spawn point and flag.
            Vector3 positionCreateHero = RoadManager.instance.positionSpawnHero[RoadManager.instance.indexPos].position;
            positionCreateHero.z = positionCreateHero.y;
            // Int Random.Range excludes its upper bound, so the flag's x and y each fall in -2 to
            // 1.
            Vector3 positionFlag = new Vector3(Random.Range(-2, 2), Random.Range(-2, 2), 0);
            positionFlag.z = positionFlag.y;
            hero.transform.position = positionCreateHero;
            heroScript = hero.GetComponent<Hero>();
            List<Vector3> listPosMove = GridController.GetLisPosMove(positionCreateHero, positionFlag);
            // With no path, the flag moves to the last Land hit on the line from the hero, or onto
            // the hero, then steps 0.3 units toward the hero, retrying where no Wall stands, until
            // a path appears or it arrives; one 1 unit away is tried at 0.7, 0.4, 0.1 and 0.
            if (listPosMove == null || listPosMove.Count == 0) {
                RaycastHit2D[] hits = Physics2D.LinecastAll(hero.transform.position, positionFlag, LayerMask.GetMask("Land"));
                if (hits != null && hits.Length > 0) {
                    positionFlag = hits[hits.Length - 1].point;
                } else {
                    positionFlag = hero.transform.position;
                }
                while ((listPosMove == null || listPosMove.Count == 0) && positionFlag != hero.transform.position) {
                    positionFlag = Vector3.MoveTowards(positionFlag, hero.transform.position, 0.3f);
                    if (MyLib.GetTypeOnPosition<Wall>(positionFlag) == null) {
                        listPosMove = GridController.GetLisPosMove(hero.transform.position, positionFlag);
                    }
                }
            }
            if (listPosMove != null && listPosMove.Count > 0) {
                heroScript.positionFlag = positionFlag;
            }
            RoadManager.instance.indexPos ++;
        } else {
            // Toggling the reused hero off and on reruns its components' OnDisable and OnEnable;
            // its flag becomes its current spot.
            hero.SetActive(false);
            hero.SetActive(true);
            heroScript = hero.GetComponent<Hero>();
            heroScript.positionFlag = hero.transform.position;
        }
        hero.GetComponent<Hero>().heroManager = this;
        skillHero.GetComponent<HeroSkillButton>().hero = hero.GetComponent<Hero>();
        skillHero.GetComponent<HeroSkillButton>().SetIcon(hero.GetComponent<SkillHeroManager>().iconSkill);
        hero.GetComponent<Hero>().ArmyAction();

        ActiveControlHero(true);
        listHeroManager.Add(hero);
        GetComponent<Collider2D>().enabled = true;
        heroScript = hero.GetComponent<Hero>();
        // Assigned rather than added, so each spawn replaces the old callbacks; respawn starts
        // only while this slot is active.
        heroScript.onDie = delegate () {
            listHeroManager.Remove(hero);
            GetComponent<Collider2D>().enabled = false;
            ActiveControlHero(false);
            if (gameObject.activeSelf) {
                StartCoroutine(ControlReborn());
            }
            OffSkill();
        };
        heroScript.onChangeHealthy = delegate () {
            // Bar width is the health fraction, such as 30 of 120 hp giving 0.25.
            bloodBar.transform.localScale = new Vector3(heroScript.hp/heroScript.MaxHp, 1, 1);
        };
        heroScript.hp = heroScript.MaxHp;
        GameObject apearEffect = ObjectManager.instance.CreateHeroApearEffect();
        apearEffect.transform.position = hero.transform.position + new Vector3(0f, 0f, -0.1f);
        apearEffect.GetComponent<EffectManager>().Off(2f);
        OnSkill();

        // With activeHero off the hero spawns inert: no attack checks, no movement, no health bar,
        // and a full skill mask.
        if (!activeHero) {
            heroScript.StopCheckAttack();
            heroScript.StopMove();
            heroScript.active = false;
            heroScript.SetActiveBlood(false);
            mask.fillAmount = 1;
        } else {
            Invoke("MoveHero", 0.5f);
        }
    }

    void MoveHero () {
        Hero heroScript = hero.GetComponent<Hero>();
        heroScript.StopCheckAttack();
        // Attack checks stop during the walk to the flag; CheckAttack goes to Move in its action
        // list.
        heroScript.Move(heroScript.positionFlag, heroScript.speedMove, new System.Action[]{heroScript.CheckAttack});
    }

    public void ActiveControlHero (bool active) {
        if (!active) {
            avatar.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        } else {
            avatar.color = Color.white;
        }
    }

    public void StartCountTime () {
        // Clearing the flag first keeps ActiveSkill false for the whole cooldown.
        ActiveSkillHero(false);
        CountTimeCoolDown();
    }

    void CountTimeCoolDown () {
        if (countTimeControl != null) {
            StopCoroutine(countTimeControl);
        }
        countTimeControl = StartCoroutine(CountTimeControl());
    }

    IEnumerator CountTimeControl () {
        // OffSkill runs before StartCoroutine returns, so the handle it stops still belongs to the
        // previous run, not this one.
        OffSkill();
        int level = DataArmy.GetLevel(heroSource.GetComponent<Hero>().typeArmy);
        DataArmy.Info infoHero = DataArmy.GetInfoFromLevel(heroSource.GetComponent<Hero>().typeArmy, level);
        // The cooldown is timeSkill at the hero type's current level; with 10 s, the mask fill is
        // 0.75 after 2.5 s.
        float timeCoolDown = infoHero.timeSkill;
        float countTime = 0;
        while (countTime < timeCoolDown) {
            countTime += Time.deltaTime;
            mask.fillAmount = 1 - countTime/timeCoolDown;
            yield return null;
        }
        OnSkill();
    }

    void OffSkill () {
        if (countTimeControl != null) {
            StopCoroutine(countTimeControl);
        }
        ControlHero.Instance.SkillHero = null;
        SmoothScaleObject.Attack(skillHero, Vector3.one, 15f);
        mask.fillAmount = 1f;
    }

    void OnSkill () {
        if (onSkillControl != null) {
            StopCoroutine(onSkillControl);
        }
        onSkillControl = StartCoroutine(OnSkillControl());
    }

    IEnumerator OnSkillControl () {
        mask.fillAmount = 0;
        // Pops the button to 1.7 times size, then settles it at 1.5 after 0.2 s.
        SmoothScaleObject.Attack(skillHero, 1.7f * Vector3.one, 15f);
        ActiveSkillHero(true);
        yield return new WaitForSeconds(0.2f);
        SmoothScaleObject.Attack(skillHero, 1.5f * Vector3.one, 15f);
    }

    IEnumerator ControlReborn () {
        // Shows 15 down to 1, one per second, then respawns; CreateHero clears the text.
        int timeReborn = 15;
        countReborn++;
        while (timeReborn > 0) {
            textCountReborn.text = timeReborn.ToString();
            timeReborn--;
            yield return new WaitForSeconds(1);
        }
        CreateHero();
    }
}
