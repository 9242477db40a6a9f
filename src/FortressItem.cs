/*
 * Base behaviour shared by all tower types placed on a FortressManager slot. Each enable resets
 * the upgrade counters and shows the level-1 body. Once the range indicator exists, it loads
 * range, attack interval and damage from DataFortress. Action builds the item on the slot under
 * the pointer, or hides the item if no slot with room is there. The upgrade methods raise their
 * counters and play a scale pulse, and the level-1 path also swaps the visible body through
 * ChangeFortress. InRanger tests an ellipse around the slot whose vertical half-axis is 0.7 of the
 * horizontal, matching the indicator sprite's scale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public interface AdditionItem
{
    void OnAction();
}

public class FortressItem : MonoBehaviour, AdditionItem
{

    public enum TypeChooseTarget
    {
        Nearest,
        Weakest,
        Strongest
    }

    public enum TypeFortress
    {
        fortressSoldier, fortressCannon, fortressMagic, fortressArrow
    }

    public Sprite icon;
    public Sprite iconExtra1;
    public Sprite iconExtra2;
    [SerializeField]
    GameObject rangerSource;
    [SerializeField]
    int priority;
    [HideInInspector]
    public float damage;

    [HideInInspector]
    public FortressManager fortressManager;

    public Action<FortressItem> onBuild;

    GameObject rangerObject;
    public LayerMask layerRival;
    [HideInInspector]
    public float timeAttack = 5;
    [HideInInspector]
    public bool isHellFire;

    public Action onUpgradeTower;

    [HideInInspector]
    public int countLevelFortress;
    /// <summary>
    /// Equals the index of the visible body plus one. It starts at 1 because level 1 is shown on
    /// enable.
    /// </summary>
    [HideInInspector]

    public int countLevel1 = 1;
    [HideInInspector]

    public int countLevel2 = 0;
    [HideInInspector]
    public int countLevel3 = 0;
    /// <summary>
    /// Must hold three bodies. SetFortress hides entries 0 to 2 and indexes by level - 1.
    /// </summary>
    public GameObject[] levelFortress;

    Coroutine scaleTowerControl;

    public string voiceBuildComplete;
    [HideInInspector]
    public int indexFortress;

    [HideInInspector]
    public Action onChangeCostFortress;

    private int CostFortress;

    GameObject buildEff;

    Coroutine changeFortressControl;

    [HideInInspector]
    public TypeChooseTarget typeChooseTarget
    {
        get
        {
            return typeChooseTar;
        }
        set
        {
            // Fires only on an actual change, and before the new value is stored.
            if (typeChooseTar != value)
            {
                OnChangeTypeCheckTarget();
                typeChooseTar = value;
            }
        }
    }

    [HideInInspector] public GameObject bodyFortress;
    private TypeChooseTarget typeChooseTar;
    public TypeFortress typeFortress;

    public virtual void OnChangeTypeCheckTarget()
    {
    }

    /// <summary>
    /// The setter rescales the indicator, so rangerObject must already exist. Awake creates it.
    /// </summary>
    float ranger = 1;
    public static bool canPlaySound = true;
    public float Ranger { get { return ranger; } set { ranger = value; SetScaleRanger(ranger); } }

    public void SetScaleRanger(float ranger)
    {
        // The sprite's world height is texture.height / pixelsPerUnit, so this makes the indicator
        // 2 * ranger wide and 0.7 of that tall. With 100 pixels per unit, a 200-pixel texture and
        // ranger 3, the factor is 3 and the indicator is 6 by 4.2 units.
        rangerObject.transform.localScale = new Vector3(1, 0.7f, 1) * ranger * 2 * rangerObject.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit / rangerObject.GetComponent<SpriteRenderer>().sprite.texture.height;
    }


    private void Awake()
    {
        // Read here, not in Start: WaitCreateRanger, started by OnEnable before Start, applies the
        // star bonuses of this level.
        countLevelFortress = DataGame.GetLevelTower(typeFortress);
        CreateRanger();
    }

    public virtual void Start()
    {
        // The first OnEnable runs before Start while scaleTower is still zero. That is why
        // OnEnable only restores the scale when the stored value is non-zero.
        scaleTower = transform.localScale;
    }

    Vector3 scaleTower = new Vector3();

    public virtual void OnEnable()
    {
        // Goes through the property, so onChangeCostFortress is raised.
        costFortress = 0;
        countLevel1 = 1;
        countLevel2 = 0;
        countLevel3 = 0;

        SetFortress(1);

        isHellFire = false;
        StartCoroutine(WaitCreateRanger());
        if (scaleTower != Vector3.zero)
            transform.localScale = scaleTower;
    }

    public virtual IEnumerator WaitCreateRanger()
    {
        // Awake creates rangerObject before OnEnable, so this normally passes straight away. The
        // values below then reset any upgrades from an earlier use.
        yield return new WaitUntil(() => rangerObject != null);
        Ranger = GetRangerDefault();
        timeAttack = GetTimeAttackDefault();
        damage = GetDamageDefault();
    }

    private float GetTimeAttackDefault()
    {
        return DataFortress.GetInfo(typeFortress).timeAttack;
    }

    private float GetRangerDefault()
    {
        return DataFortress.GetInfo(typeFortress).ranger;
    }

    private float GetDamageDefault()
    {
        return DataFortress.GetInfo(typeFortress).damage;
    }

    private void CreateRanger()
    {
        // A separate scene object, hidden until SetRanger shows it.
        rangerObject = Instantiate(rangerSource);
        rangerObject.name = "Ranger";
        rangerObject.SetActive(false);
    }

    public void SetPosRanger(Vector3 position)
    {
        // Priority decides the indicator's depth. Priority 3 gives z = 5.3.
        position.z = 5 + priority / 10f;
        rangerObject.transform.position = position;
    }

    public void SetRanger(Vector3 position)
    {
        rangerObject.SetActive(true);
        SetPosRanger(position);
    }

    public void OffRanger()
    {
        rangerObject.SetActive(false);
    }

    public void ActiveRanger(bool active)
    {
        rangerObject.SetActive(active);
    }

    public void Action()
    {
        Vector3 position = ObjectManager.instance.cameraView.ScreenToWorldPoint(Input.mousePosition);
        FortressManager fortressManagerObject = MyLib.GetTypeOnPosition<FortressManager>(position);
        // A slot must be under the pointer and its countLevel below 3. Otherwise the dragged item
        // is switched off.
        if (fortressManagerObject != null && fortressManagerObject.countLevel < 3)
        {
            fortressManager = fortressManagerObject;
            fortressManagerObject.BuildFortress(gameObject);
            OnAction();
        }
        else
        {
            OffItem();
        }
    }

    public virtual void OnAction()
    {
    }

    public virtual void OnBuildFortress()
    {
    }

    public virtual void OffItem()
    {
        gameObject.SetActive(false);
    }


    public bool InRanger(Transform target, float offset = 0)
    {
        float sizeBody = 0;
        // The enemy's body size widens the radius, so a large enemy counts once its edge reaches
        // the range.
        if (target.GetComponent<CharacterBase>())
            sizeBody = target.GetComponent<CharacterBase>().sizeBody;
        return InRanger(target.position, offset + sizeBody);
    }

    public bool InRanger(Vector3 targetPosition, float offset)
    {
        float radius = Ranger + offset;

        Vector3 posEnemy = targetPosition;
        Vector3 posCenter = fortressManager.transform.position;
        float x = posEnemy.x;
        if (Mathf.Abs(x - posCenter.x) > radius)
            return false;
        // Half-height of the ellipse at this x offset. With radius 2 and an x offset of 1.2, h is
        // 0.7 * 1.6 = 1.12, so a y offset of 1.0 is inside and 1.2 is outside.
        float h = (Mathf.Sqrt(radius * radius - Mathf.Pow(x - posCenter.x, 2)) * 0.7f);
        if (Mathf.Abs(posCenter.y - posEnemy.y) > h)
            return false;

        return true;
    }

    public virtual void HellFire(float timeHellFire)
    {
        AudioManager.PlayStatic("TowerHellFire");
        StartCoroutine(ControlHellFire(timeHellFire));
    }

    private IEnumerator ControlHellFire(float timeHellFire)
    {
        // Set before the first yield, so the flag is already true when HellFire returns.
        isHellFire = true;
        yield return new WaitForSeconds(timeHellFire);
        isHellFire = false;
    }

    public virtual void UpgradeLevel1()
    {
        // Listeners run before the counter is raised.
        if (onUpgradeTower != null)
            onUpgradeTower();
        countLevel1 += 1;
        ChangeFortress(countLevel1);
    }

    public virtual void UpgradeLevel2()
    {
        ObjectManager.instance.CreateUpgradeEffect(fortressManager.transform.position + new Vector3(0, 0, -1));
        AudioManager.PlayStatic("UpgradeTower");
        countLevel2 += 1;
        // Levels 2 and 3 keep the current body and only pulse the scale.
        ScaleTower();
    }

    public virtual void UpgradeLevel3()
    {
        ObjectManager.instance.CreateUpgradeEffect(fortressManager.transform.position + new Vector3(0, 0, -1));
        AudioManager.PlayStatic("UpgradeTower");
        countLevel3 += 1;
        ScaleTower();
    }

    private void ScaleTower()
    {
        // Restarting avoids two pulses fighting over localScale.
        if (scaleTowerControl != null)
            StopCoroutine(scaleTowerControl);
        scaleTowerControl = StartCoroutine(ScaleTowerControl());
    }

    private IEnumerator ScaleTowerControl()
    {
        float speedScale = 10f;
        float sizeScale = 1.3f;
        // Grows to 1.3 times the stored scale at 10 units per second, then shrinks back. The exact
        // comparisons end because MoveTowards lands on the target once within one step.
        while (transform.localScale != scaleTower * sizeScale)
        {
            transform.localScale = Vector3.MoveTowards(transform.localScale, scaleTower * sizeScale, Time.deltaTime * speedScale);
            yield return null;
        }
        while (transform.localScale != scaleTower)
        {
            transform.localScale = Vector3.MoveTowards(transform.localScale, scaleTower, Time.deltaTime * speedScale);
            yield return null;
        }
    }

    public int costFortress
    {
        get
        {
            return CostFortress;
        }
        set
        {
            CostFortress = value;
            if (onChangeCostFortress != null)
                onChangeCostFortress();
        }
    }

    public virtual void Sell()
    {
        countLevel1 = 1;
        countLevel2 = 0;
        countLevel3 = 0;
        // An upgrade's build effect, shown for its first second, goes with the tower.
        if (buildEff != null)
            buildEff.SetActive(false);
        gameObject.SetActive(false);
    }

    public void ChangeFortress(int level)
    {
        if (changeFortressControl != null)
        {
            // Only the latest level change runs, so quick successive upgrades do not apply older
            // levels afterwards.
            StopCoroutine(changeFortressControl);
        }
        changeFortressControl = StartCoroutine(ChangeFortresControl(level));
    }

    private IEnumerator ChangeFortresControl(int level)
    {
        // Above level 1, a pooled build effect plays for one second before the body switches.
        // Level 1 switches at once.
        if (level > 1)
        {
            if (buildEff != null)
                buildEff.SetActive(false);
            buildEff = MyLib.PullingObject(fortressManager.listBuildEffect, fortressManager.buildEffect);
            buildEff.transform.position = transform.position + new Vector3(0, 0.5f, -0.1f);
            yield return new WaitForSeconds(1f);
            buildEff.SetActive(false);
        }
        ScaleTower();
        ObjectManager.instance.CreateUpgradeEffect(fortressManager.transform.position + new Vector3(0, 0, -1));
        AudioManager.PlayStatic("UpgradeTower");
        SetFortress(level);

        yield return null;
    }

    public virtual void SetFortress(int level)
    {
        // Level must be 1 to 3. Every body is hidden first, so exactly one stays visible.
        for (int i = 0; i < 3; i++)
            levelFortress[i].SetActive(false);
        levelFortress[level - 1].SetActive(true);
        bodyFortress = levelFortress[level - 1];
    }

    public virtual void SetUpFortress()
    {
        // Copies this tower's Ranger to every item of the same type on the slot, this one
        // included. Each copy rescales its own indicator.
        for (int i = 0; i < fortressManager.listFortressItem.Count; i++)
        {
            FortressItem fortressItem = fortressManager.listFortressItem[i];
            if (fortressItem.typeFortress == this.typeFortress)
                fortressItem.Ranger = Ranger;
        }
    }

    public void PlaySoundBuildComplete()
    {
        // The flag is static and shared by all towers, so build voices play at most once per
        // second across them. Invoke re-enables it after one second.
        if (canPlaySound)
        {
            AudioManager.PlayStatic(voiceBuildComplete);
            canPlaySound = false;
            Invoke(nameof(ActiveCallPlaySound), 1);
        }
    }

    private void ActiveCallPlaySound()
    {
        canPlaySound = true;
    }
}
