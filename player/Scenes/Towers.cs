using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The towers of the battle: the tower bar's buttons (AdditionFortressManager, in TypeFortress
    // order: soldier, cannon, magic, arrow) get their tower prefab, each with its three level models,
    // bullets, soldiers and placeholder skeletons holding every animation and event their code names;
    // the hell-fire button sits beside the bar.
    static void Towers(GameObject[] allTower, GameObject ui)
    {
        GameObject[] towers = { SoldierTower(), CannonTower(), MagicTower(), ArrowTower() };
        for (int i = 0; i < allTower.Length; i++)
            Set(allTower[i].GetComponent<AdditionFortressManager>(), ("fortressSource", towers[i]));

        GameObject hellFire = Art("HellFire", ui, 4, -4.3f);
        hellFire.AddComponent<BoxCollider2D>().size = new Vector2(1, 0.8f);
        GameObject itemHellFire = Host.Prefab(null, () =>
        {
            GameObject item = Art("ItemHellFire");
            Add<Animator>(item, ("m_Controller", new RuntimeAnimatorController(new AnimationClip("Idle", 1f), new AnimationClip("ItemHellFire", 1f))));
            return Add<ItemHellFire>(item, ("avatar", item.GetComponentInChildren<SpriteRenderer>()),
                ("iconActive", Sprite.Blank("HellFireActive")), ("iconDisActive", Sprite.Blank("HellFire"))).gameObject;
        });
        Add<AdditionHellFireManager>(hellFire, ("itemSource", itemHellFire), ("mask", Obj("Mask", hellFire, 0, 0, -0.1f).AddComponent<Image>()));
    }

    // What every tower holds: the three level models, its range ring, the enemies it aims at, the
    // icons of the upgrade panel and the voice when it is built.
    static T Tower<T>(string name, FortressItem.TypeFortress type, System.Func<int, GameObject, GameObject> level, params (string, object)[] fields) where T : FortressItem
    {
        GameObject go = Obj(name);
        GameObject ranger = Host.Prefab(null, () =>
        {
            GameObject ring = Obj("Ranger");
            ring.AddComponent<SpriteRenderer>().sprite = Sprite.Blank("Ranger");
            return ring;
        });
        GameObject[] levels = Enumerable.Range(1, 3).Select(l => level(l, Obj("Level" + l, go))).ToArray();
        Add<FortressBouncing>(go);
        T tower = Add<T>(go, ("typeFortress", type), ("rangerSource", ranger), ("layerRival", (LayerMask)LayerMask.GetMask("Enemy")),
            ("levelFortress", levels), ("icon", Sprite.Blank("Icon" + name)), ("iconExtra1", Sprite.Blank("Icon" + name + "Extra1")),
            ("iconExtra2", Sprite.Blank("Icon" + name + "Extra2")), ("voiceBuildComplete", "Tower" + name.Substring(8) + "Complete"));
        Set(tower, fields);
        return tower;
    }

    // A shell or an arrow that lands on its target and hits the enemies round the spot.
    static GameObject Shell(string name, float rangerBullet)
    {
        GameObject bullet = Bullet<BulletBasicCannon>(name);
        Set(bullet.GetComponent<BulletBasicCannon>(), ("layerEnemy", (LayerMask)LayerMask.GetMask("Enemy")), ("rangerBullet", rangerBullet));
        return bullet;
    }

    // Two archers on one of three tower bodies; the arrow leaves on the "attack" event.
    static GameObject ArrowTower()
    {
        GameObject arrow = Shell("ArrowTower", 0.5f), arrowFire = Shell("ArrowFire", 0.5f);
        return Host.Prefab(null, () =>
        {
            FortressArrow tower = Tower<FortressArrow>("FortressArrow", FortressItem.TypeFortress.fortressArrow, (l, body) =>
            {
                for (int k = 0; k < 3; k++) Art("Body" + (k + 1), body);
                return body;
            });
            GameObject go = tower.gameObject;
            Transform[] left = Enumerable.Range(0, 3).Select(k => Obj("PosLeft" + k, go, -0.2f, 0.5f + 0.05f * k).transform).ToArray();
            Transform[] right = Enumerable.Range(0, 3).Select(k => Obj("PosRight" + k, go, 0.2f, 0.5f + 0.05f * k).transform).ToArray();
            SkeletonAnimation[] archers = new SkeletonAnimation[2];
            GameObject[] bodies = new GameObject[2];
            Transform[] barrels = new Transform[2];
            for (int i = 0; i < 2; i++)
            {
                archers[i] = Add<SkeletonAnimation>(Obj("Archer" + (i + 1), go, 0, 0.5f, -0.1f), ("skeletonDataAsset", Skeleton(new[] { "idle", "attack" })));
                bodies[i] = Obj("Body", archers[i].gameObject);
                barrels[i] = Obj("Barrel", bodies[i], 0.2f, 0.1f).transform;
            }
            Set(tower, ("bulletSource", arrow), ("bulletFireSource", arrowFire), ("nameEventAttack", "attack"), ("stateAttack", "attack"),
                ("stateIdle", "idle"), ("skeletonAnimation", archers), ("bodySoldier", bodies), ("flagBarrels", barrels),
                ("posleft", left), ("posRight", right));
            return go;
        });
    }

    // A cannon whose body turns to fire from its barrels in turn; its upgrades add a ring of
    // falling rockets and a long-range rocket.
    static GameObject CannonTower()
    {
        GameObject bullet = Shell("BulletCannon", 1), bulletSuper = Shell("BulletCannonSuper", 1), rocket = Shell("Rocket", 1);
        GameObject superRocket = Host.Prefab(null, () =>
            Add<BulletSuperSocket>(Art("SuperRocket"), ("effectCollsionSource", Effect("EffectSuperRocket"))).gameObject);
        GameObject effectFire = Effect("EffectFireCannon");
        return Host.Prefab(null, () => Tower<FortressCannon>("FortressCannon", FortressItem.TypeFortress.fortressCannon, (l, level) =>
        {
            Art("Base", level);
            GameObject body = Art("Body", level, 0, 0.3f, -0.05f);
            Add<Animator>(body, ("m_Controller", new RuntimeAnimatorController(new AnimationClip("TowerCannonRotate0", 0.3f), new AnimationClip("TowerCannonRotate1", 0.3f))));
            Add<BodyCannon>(level, ("body", body), ("cannon", new[] { Obj("Cannon1", body, -0.15f, 0.2f), Obj("Cannon2", body, 0.15f, 0.2f) }));
            return level;
        }, ("bulletSource", bullet), ("rocketSource", rocket), ("superRocketSource", superRocket), ("bulletSuperSource", bulletSuper),
            ("effectFireSource", effectFire)).gameObject);
    }

    // The wizard tower: a laser from its barrel, the tornado and the healing ring of its branches,
    // and a burning ground under hell fire.
    static GameObject MagicTower()
    {
        GameObject laser = Host.Prefab(null, () =>
        {
            GameObject go = Obj("BulletMagic");
            GameObject beam = Obj("Laser", go);
            beam.AddComponent<SpriteRenderer>().sprite = Sprite.Blank("Laser");
            return Add<BulletFortressMagic>(go, ("laser", beam), ("asheSource", Effect("Ashe"))).gameObject;
        });
        GameObject tornado = Host.Prefab(null, () =>
        {
            GameObject go = Art("Tornado");
            return Add<Tornado>(go, ("animator", Add<Animator>(go, ("m_Controller", new RuntimeAnimatorController(
                new AnimationClip("Tornado", 0.5f, loop: true), new AnimationClip("TornadoEnd", 1f)))))).gameObject;
        });
        GameObject burn = Host.Prefab(null, () =>
        {
            GameObject ranger = Effect("RangerBurn");
            Add<FreezeEffect>(ranger, ("rangerObject", ranger));
            return Add<ItemBurn>(Obj("EffectBurnTower"), ("rangerSource", ranger), ("effectSource", Effect("EffectBurnEnemy")),
                ("ranger", DataFortress.GetInfo(FortressItem.TypeFortress.fortressMagic).ranger), ("layerRival", (LayerMask)LayerMask.GetMask("Enemy"))).gameObject;
        });
        return Host.Prefab(null, () =>
        {
            FortressMagic tower = Tower<FortressMagic>("FortressMagic", FortressItem.TypeFortress.fortressMagic, (l, level) =>
            {
                Art("Body", level);
                Add<Animator>(level, ("m_Controller", new RuntimeAnimatorController(new AnimationClip("TowerWizardRotate", 2f, loop: true))));
                return level;
            }, ("bulletSource", laser), ("effectBurnSource", burn), ("tornadoSource", tornado), ("healEffectSource", Effect("EffectHeal")),
                ("rangerHealSource", Host.Prefab(null, () => Art("RangerHeal"))), ("layerAlly", (LayerMask)LayerMask.GetMask("Army", "Hero")));
            Set(tower, ("flagBarrel", Obj("Barrel", tower.gameObject, 0, 0.8f, -0.1f).transform));
            return tower.gameObject;
        });
    }

    // The barracks: a body with two heads, its soldiers, the flag that is dragged and the flag that
    // marks the rally point.
    static GameObject SoldierTower()
    {
        GameObject soldier = Host.Prefab(null, Soldier);
        return Host.Prefab(null, () =>
        {
            FortressSoldier tower = Tower<FortressSoldier>("FortressSoldier", FortressItem.TypeFortress.fortressSoldier, (l, level) =>
            {
                level.AddComponent<SpriteRenderer>().sprite = Sprite.Blank("Barracks" + l);
                Obj("Head", level).AddComponent<SpriteRenderer>().sprite = Sprite.Blank("BarracksHead" + l);
                return level;
            }, ("effectSource", Effect("EffectSoldierApear")), ("effectSource2", Effect("EffectSoldierUpgrade")), ("soldierSource", soldier));
            GameObject flagTarget = Art("FlagTarget", tower.gameObject, 0, 0, -1);
            flagTarget.SetActive(false);
            GameObject flagTargetSoldier = Add<EffectManager>(Art("FlagSoldier", tower.gameObject)).gameObject;
            flagTargetSoldier.SetActive(false);
            Set(tower, ("flagTarget", flagTarget), ("flagTargetSoldier", flagTargetSoldier));
            return tower.gameObject;
        });
    }

    // A soldier of the barracks: on the "Army" layer (what enemies fight and the slot keeps its
    // stand places off), fighting the enemies round its stand place; a tap on it moves the flag.
    static GameObject Soldier()
    {
        GameObject go = Obj("Army");
        go.layer = LayerMask.NameToLayer("Army");
        BoxCollider2D col = go.AddComponent<BoxCollider2D>();
        col.offset = new Vector2(0, 0.25f);
        col.size = new Vector2(0.4f, 0.5f);
        GameObject body = Obj("Body", go);
        GameObject bar = Obj("BloodBar", Obj("Blood", go, 0, 0.7f, -0.1f));
        bar.AddComponent<SpriteRenderer>().sprite = Sprite.Blank("BloodBar");
        Add<Army>(go, ("typeArmy", ArmyBase.TypeArmy.army1), ("body", body), ("bloodBar", bar),
            ("skeletonAnimation", Add<SkeletonAnimation>(body, ("skeletonDataAsset", Skeleton(Walker)))),
            ("effectOnHitSource", new[] { Effect("EffectHitSoldier") }), ("slowEffectSource", Effect("EffectSlow")),
            ("layerRival", (LayerMask)LayerMask.GetMask("Enemy")), ("sizeBody", 0.2f), ("ranger", 0.4f), ("speedMoveDefault", 1.5f),
            ("stateMove", "move"), ("stateIdle", "idle"), ("stateAttack1", "attack1"), ("stateAttack2", "attack2"), ("stateAttack3", "attack3"),
            ("stateDie", "die"), ("eventAttack", "attack"));
        Add<ControlSoldier>(go);
        return go;
    }
}
