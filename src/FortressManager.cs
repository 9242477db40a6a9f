/*
 * Manages a build slot that holds a stack of towers. BuildFortress places each new tower above the
 * last, fades it in over a second and registers it in listFortressItem, which towers read to find
 * their neighbours. The slot forwards its target mode to every tower, shows the upgrade panel and
 * pans the camera when selected, refunds two fifths of the stack's cost on Sell, and passes
 * HellFire on to each tower. Depth order comes from setting z from y.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FortressManager : MonoBehaviour {

    [SerializeField]
    private bool anchor = true;
    [HideInInspector]
    public List<FortressItem> listFortressItem = new List<FortressItem>();

    private FortressItem.TypeChooseTarget typeChooseTar = FortressItem.TypeChooseTarget.Nearest;
    /// <summary>
    /// Setting the mode pushes it to every tower already built; BuildControl copies it to new ones.
    /// </summary>
    public FortressItem.TypeChooseTarget typeChooseTarget {
        get { return typeChooseTar; }
        set {
            typeChooseTar = value;
            for (int i = 0; i < listFortressItem.Count; i++) {
                listFortressItem[i].typeChooseTarget = typeChooseTar;
            }
        }
    }

    [HideInInspector]
    public int countLevel = 0;
    [SerializeField]
    private GameObject hint;
    [SerializeField]
    private GameObject shadowsTower;
    public GameObject buildEffect;
    [HideInInspector]
    public List<GameObject> listBuildEffect = new List<GameObject>();

    [HideInInspector]
    public GameObject parent;

    [SerializeField]
    private GameObject effectHellFireSource;
    List<GameObject> listEffectHellFire = new List<GameObject>();

    [HideInInspector]
    public bool isHint;
    [HideInInspector]
    public float angleTower;


    Coroutine moveAdd;

    [HideInInspector]
    public List<Vector3> listPositionOffsetFortressSoldier = new List<Vector3>();

    [HideInInspector]
    public Vector3 positionFlagSoldier = new Vector3();
    /// <summary>
    /// False while BuildControl runs, from the start of a build until the tower is live.
    /// </summary>
    [HideInInspector]
    public bool canBuild = true;

    private void Start() {
        // With z equal to y, objects lower on screen get a smaller z and sort nearer the camera.
        if (anchor) {
            Vector3 pos = transform.parent.position;
            pos.z = pos.y;
            transform.parent.position = pos;
        }
        Hint(false);
        SetActiveFlag(true);
        typeChooseTarget = FortressItem.TypeChooseTarget.Nearest;
        // Towers are parented under this child, whose z scale of 0.2 compresses their depth
        // offsets; BuildControl waits for it to exist.
        parent = new GameObject("Parent");
        parent.transform.SetParent(transform);
        parent.transform.localScale = new Vector3(1, 1, 0.2f);
        parent.transform.localPosition = new Vector3(0, 0, 0);
        CreatePositionOffset();
        positionFlagSoldier = GetPositionRandom();
    } 

    /// <summary>
    /// The scan is deterministic. It steps through columns 0.1 apart across a unit circle around
    /// the slot, bottom to top, squashes y by 0.7 into an ellipse and returns the first point with
    /// neither a Land nor an Army collider, with z equal to y. At x offset -0.9 a column spans
    /// about ±0.436, so its first candidate sits about 0.305 below the slot. If no point is free it
    /// returns Vector3.zero.
    /// </summary>
    public Vector3 GetPositionRandom()
    {
        Vector3 pos = transform.position;
        float r = 1;
        for(float x = pos.x - r; x < pos.x + r; x += 0.1f)
        {
            float yPivot = (Mathf.Sqrt(r * r - Mathf.Pow(x - pos.x, 2)));
            for(float y = -yPivot; y < yPivot; y += 0.1f)
            {
                float z = y * 0.7f + pos.y;
                if(MyLib.HasCollider("Land", new Vector3(x, z, z)) == false && MyLib.HasCollider("Army", new Vector3(x, z, z)) == false)
                {
                    return new Vector3(x, z, z);
                }
            }
        }
        return new Vector3();
    }

    /// <summary>
    /// Ẩn và hiện cái cờ
    /// </summary>
    private void SetActiveFlag(bool active) {
        // GetComponentInParent also checks this object itself; the shadow shows exactly when the
        // flag is hidden.
        GetComponentInParent<SpriteRenderer>().enabled = active;
        shadowsTower.SetActive(!active);
    }

    /// <summary>
    /// Gợi ý có thể đặt tháp ở vị trí này
    /// </summary>
    public void Hint(bool active) {
        isHint = active;
        hint.SetActive(active);
        // Raised 0.4 per tower: with two towers the hint sits at local y 1.2.
        hint.transform.localPosition = new Vector3(0, (countLevel + 1) * 0.4f, hint.transform.localPosition.z);
    }
    public void BuildFortress(GameObject fortress) {
        // The stack's angle is drawn once, for the first tower, from -30, 0 or 30; the int
        // Random.Range excludes 3.
        if (countLevel == 0) {
            float[] anglePivot = new float[3] { -30, 0, 30 };
            int randomPivot = UnityEngine.Random.Range(0, 3);
            angleTower = anglePivot[randomPivot];
        }
        StartCoroutine(BuildControl(fortress));
    }
    IEnumerator BuildControl(GameObject fortress) {
        AudioManager.PlayStatic("BuildTower");
        canBuild = false;
        GameObject buildEff = MyLib.PullingObject(listBuildEffect, buildEffect);
        buildEff.transform.position = transform.position + new Vector3(0, 0.4f * countLevel + 0.2f, -0.5f);
        buildEff.GetComponent<EffectManager>().Fade(0.5f, 1);
        // onBuild listeners get the tower before it is placed or registered.
        fortress.GetComponent<FortressItem>().onBuild.Invoke(fortress.GetComponent<FortressItem>());

        fortress.GetComponent<FortressItem>().typeChooseTarget = typeChooseTarget;
        fortress.GetComponent<FortressItem>().SetPosRanger(transform.position);
        yield return new WaitUntil(() => parent != null);
        fortress.transform.SetParent(parent.transform);

        fortress.transform.localPosition = Vector3.zero;
        fortress.transform.localScale = Vector3.one;
        // Each tower sits 0.4 per level higher, scaled by the parent's x scale, and 0.1 per level
        // nearer in z; countLevel here still counts only earlier towers.
        fortress.transform.Translate(new Vector3(0, 0.4f * countLevel * parent.transform.lossyScale.x, -0.1f * countLevel));
        SetActiveFlag(false);
        countLevel++;

        MyLib.TintColor(fortress, new Color(1, 1, 1, 0));
        // Each build adds a trigger box at the new tower's height.
        BoxCollider2D box = this.gameObject.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.offset = new Vector2(0, 0.2f + 0.4f * (countLevel - 1));
        box.size = new Vector2(1, 0.6f);

        yield return new WaitForSeconds(1);

        MyLib.TintColor(fortress, new Color(1, 1, 1, 1));
        // Ranger grows with the stack: the second tower gets one rangerAdditionTower, the third
        // two.
        fortress.GetComponent<FortressItem>().Ranger += DataBalance.rangerAdditionTower * (countLevel - 1);
        fortress.GetComponent<FortressItem>().fortressManager = this;
        // SetUpFortress runs before the tower joins listFortressItem, so it sees only earlier
        // towers; indexFortress is the tower's place in that list.
        fortress.GetComponent<FortressItem>().SetUpFortress();
        fortress.GetComponent<FortressItem>().indexFortress = listFortressItem.Count;
        listFortressItem.Add(fortress.GetComponent<FortressItem>());
        // Called last, after fortressManager is set, because FortressMagic's attack loop starts
        // here and reads fortressManager.
        fortress.GetComponent<FortressItem>().OnBuildFortress();
        canBuild = true;
        ObjectManager.instance.CreateUpgradeEffect(transform.position + new Vector3(0, 0, -1));
        fortress.GetComponent<FortressItem>().PlaySoundBuildComplete();
        FortressItem.TypeFortress typeTower = fortress.GetComponent<FortressItem>().typeFortress;
        FbAtlanlytics.LogEvent("Su dung phao: " + typeTower);
    }
    /// <summary>
    /// Calls ActiveRanger on every tower. If the slot has towers, it also moves the shared upgrade
    /// panel 0.2 per tower above the slot at z -30. Selecting sets up the panel for this slot and
    /// pans the camera; deselecting stops any pan and hides the panel.
    /// </summary>
    public void ActiveAllRanger(bool active) {
        for (int i = 0; i < listFortressItem.Count; i++)
        {
            listFortressItem[i].ActiveRanger(active);
        }
        if (countLevel > 0)
        {
            Vector3 pos = transform.position + new Vector3(0, 0.2f * countLevel, 0);
            pos.z = -30;
            ObjectManager.instance.upgradeObject.transform.position = pos;
            if (active)
            {
                AudioManager.PlayStatic("SelectTower");
            }
            if (active)
            {
                ObjectManager.instance.upgradeObject.gameObject.SetActive(true);
                ObjectManager.instance.upgradeObject.GetComponent<UpgradeManager>().SetupUpgrade(this);
                CheckAlignmentCamera(pos);
            }
            else
            {
                if (moveAdd != null) StopCoroutine(moveAdd);
                if (ObjectManager.instance.upgradeObject.gameObject.activeSelf)
                {
                    ObjectManager.instance.upgradeObject.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Keeps a 2-unit margin around the panel inside the orthographic view, whose half-height is
    /// orthographicSize and half-width that times the aspect. Example: size 5 at 16:9 gives 8.89,
    /// so with the camera at x 0 a panel at x 8 gives moveX 1.11. The left and bottom checks run
    /// second, so they win when both sides overflow.
    /// </summary>
    private void CheckAlignmentCamera(Vector3 position) {
        float moveX = 0;
        float moveY = 0;

        Vector2 corner;
        corner.y = ObjectManager.instance.cameraView.orthographicSize;
        corner.x = corner.y * Screen.width / Screen.height;

        Vector3 cameraPos = ObjectManager.instance.cameraView.transform.position;
        float sizePlus = 2;
        if (position.x + sizePlus > cameraPos.x + corner.x)
        {
            moveX = position.x + sizePlus - (cameraPos.x + corner.x);
        }
        if (position.x - sizePlus < cameraPos.x - corner.x)
        {
            moveX = position.x - sizePlus - (cameraPos.x - corner.x);
        }
        if (position.y + sizePlus > cameraPos.y + corner.y)
        {
            moveY = position.y + sizePlus - (cameraPos.y + corner.y);
        }
        if (position.y - sizePlus < cameraPos.y - corner.y)
        {
            moveY = position.y - sizePlus - (cameraPos.y - corner.y);
        }
        if (moveAdd != null) StopCoroutine(moveAdd);
        moveAdd = StartCoroutine(MoveAdd(ObjectManager.instance.cameraView.gameObject, cameraPos + new Vector3(moveX, moveY, 0)));
    }

    IEnumerator MoveAdd(GameObject target, Vector3 position) {
        float speed = 10;
        // Vector3 != compares approximately, so the lerp, which closes speed * deltaTime of the
        // gap each frame, ends once close enough.
        while (target.transform.position != position) {
            target.transform.position = Vector3.Lerp(target.transform.position, position, speed * Time.deltaTime);
            yield return null;
        }
    }
    Coroutine scaleToControl;
    public void ScaleTo(Vector3 scale) {
        if (transform.localScale != scale) {
            if (scaleToControl != null) StopCoroutine(scaleToControl);
            scaleToControl = StartCoroutine(ScaleToControl(scale));
        }
    }
    IEnumerator ScaleToControl(Vector3 scale) {
        while (transform.localScale != scale) {
            // Steps 0.2 in vector length per frame, so speed depends on frame rate: going from
            // (1,1,1) to (1.5,1.5,1.5), about 0.87 away, takes five frames.
            transform.localScale = Vector3.MoveTowards(transform.localScale, scale, 0.2f);
            yield return null;
        }
    }

    /// <summary>
    /// Detaches and sells each tower, then refunds two fifths of their summed cost using integer
    /// division: 250 gives 100, and 7 gives 2. The refund needs GameManager.instance, but the popup
    /// shows either way.
    /// </summary>
    public void Sell() {
        ActiveAllRanger(false);
        int cost = 0;
        countLevel = 0;
        for (int i = 0; i < listFortressItem.Count; i++) {
            listFortressItem[i].transform.SetParent(null);
            listFortressItem[i].transform.localScale = Vector3.one;
            listFortressItem[i].Sell();
            cost += listFortressItem[i].costFortress;
        }

        if (GameManager.instance != null) {
            GameManager.instance.Money += cost * 2 / 5;
        }

        listFortressItem.Clear();
        // The trigger boxes that the builds added go with their towers; the slot's own box stays.
        BoxCollider2D[] boxes = GetComponents<BoxCollider2D>();
        for (int i = 1; i < boxes.Length; i++) Destroy(boxes[i]);
        SetActiveFlag(true);
        CreatePositionOffset();

        ObjectManager.instance.textPop.gameObject.SetActive(false);
        ObjectManager.instance.textPop.gameObject.SetActive(true);
        ObjectManager.instance.textPop.transform.position = transform.position + new Vector3(0,0,-1);
        ObjectManager.instance.textPop.Pop("+" + cost * 2 / 5, 20, ObjectManager.instance.spriteBonusMoney);
        AudioManager.PlayStatic("SellTower");
    }

    public void HellFire(float timeHellFire)
    {
        // The slot's effect gets both Off(timeHellFire) and an OffUntil condition of an empty
        // list, which Sell produces.
        GameObject effectHellFire = MyLib.PullingObject(listEffectHellFire, effectHellFireSource, true);
        effectHellFire.transform.position = transform.position;
        effectHellFire.GetComponent<EffectManager>().Off(timeHellFire);
        effectHellFire.GetComponent<EffectManager>().OffUntil(() => listFortressItem.Count == 0);
        for (int i = 0; i < listFortressItem.Count; i++){
            listFortressItem[i].HellFire(timeHellFire);
        }
        EffectHellFire();
    }

    void EffectHellFire()
    {
        for(int i = 0; i < listFortressItem.Count; i++)
        {
            EffectPositionTower(listFortressItem[i], i);
        }
    }
    /// <summary>
    /// Every tower needs a FortressBouncing component; Bouncing gets its local position and its
    /// stack index.
    /// </summary>
    void EffectPositionTower(FortressItem tower, int index)
    {
        tower.GetComponent<FortressBouncing>().Bouncing(tower.transform.localPosition, index);
    }

    /// <summary>
    /// Nine offsets on a 3×3 grid spaced 0.3 apart, with the centre second in the list; z equals y,
    /// so lower offsets sort in front.
    /// </summary>
    private void CreatePositionOffset()
    {
        float r = 0.3f;
        listPositionOffsetFortressSoldier.Clear();
        listPositionOffsetFortressSoldier.Add(new Vector3(-1, 1, 1) * r);
        listPositionOffsetFortressSoldier.Add(new Vector3(0, 0, 0) * r);
        listPositionOffsetFortressSoldier.Add(new Vector3(1, 1, 1) * r);
        listPositionOffsetFortressSoldier.Add(new Vector3(0, 1, 1) * r);
        listPositionOffsetFortressSoldier.Add(new Vector3(-1, -1, -1) * r);
        listPositionOffsetFortressSoldier.Add(new Vector3(1, -1, -1) * r);
        listPositionOffsetFortressSoldier.Add(new Vector3(-1, 0, 0) * r);
        listPositionOffsetFortressSoldier.Add(new Vector3(0, -1, -1) * r);
        listPositionOffsetFortressSoldier.Add(new Vector3(1, 0, 0) * r);
    }
}
