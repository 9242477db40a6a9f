using System.Linq;
using Spine;
using Spine.Unity;
using UnityEngine;

public static partial class Scenes
{
    // The enemies of ObjectManager.allEnemy (DataSpawnEnemy's indexEnemy), each of a kind the code
    // holds, with its DataEnemy type; the projectiles they throw; the bosses the maps hold. Skeletons
    // are placeholders holding every animation and event their code names.
    static GameObject[] enemyPrefabs;

    /// <summary>
    /// The array's order is the index that the field comment names: Enemy1 sits at 0 and Enemy13 at
    /// 12, so inserting or reordering an entry changes which enemy a given index spawns.
    /// </summary>
    static GameObject[] EnemyPrefabs()
    {
        // Projectiles are built once, before the array, so every enemy that throws one shares the
        // same prefab.
        GameObject arrow = Bullet<BulletBasicCannon>("Arrow");
        GameObject knife = Bullet<Arrow>("Knife");
        GameObject bat = Host.Prefab(null, () => Add<Bat>(Art("Bat")).gameObject);
        GameObject skull = Host.Prefab(null, () => Add<Skull>(Art("Skull")).gameObject);
        GameObject toxic = Host.Prefab(null, () => Add<Toxic>(Art("Toxic")).gameObject);
        GameObject bulletInLand = Host.Prefab(null, () => Add<BulletEnemyInLand>(Art("BulletEnemyInLand")).gameObject);
        // The child is not in the returned array, so no index reaches it; only Enemy9 makes it,
        // through enemyChildSource.
        GameObject child = Host.Prefab(null, () => Enemy<ChildEnemySpawn>("EnemyChild", EnemyBase.TypeEnemy.enemy1, Skeleton(Walker),
            ("effectSource", Effect("EffectChildDie"))).gameObject);
        return new[]
        {
            Host.Prefab(null, () => Enemy<Enemy>("Enemy1", EnemyBase.TypeEnemy.enemy1, Skeleton(Walker)).gameObject),
            Host.Prefab(null, () => Enemy<EnemyTwoBody>("Enemy2", EnemyBase.TypeEnemy.enemy2,
                Skeleton(Walker.Concat(new[] { "attack_2", "attack2_2", "die_2", "idle_2", "move_2" }), ("attack_2", "attack"), ("attack2_2", "attack")),
                ("attackType2", "attack_2"), ("attack2Type2", "attack2_2"), ("dieType2", "die_2"), ("idleType2", "idle_2"), ("moveType2", "move_2")).gameObject),
            Host.Prefab(null, () => Shooter<EnemyArrow>("Enemy3", EnemyBase.TypeEnemy.enemy3, Skeleton(Walker), ("arrowSource", arrow))),
            Host.Prefab(null, () => Enemy<Enemy>("Enemy4", EnemyBase.TypeEnemy.enemy4, Skeleton(Walker), ("typeMove", CharacterBase.TypeMove.fly)).gameObject),
            Host.Prefab(null, () => Shooter<EnemyWolf>("Enemy5", EnemyBase.TypeEnemy.enemy5, Skeleton(Walker))),
            Host.Prefab(null, () => Enemy<EnemyHeal>("Enemy6", EnemyBase.TypeEnemy.enemy6, Skeleton(Walker),
                ("effectHealSource", Effect("EffectHeal")), ("layerRival", (LayerMask)LayerMask.GetMask("Enemy"))).gameObject),
            Host.Prefab(null, () => Enemy<EnemyBomb>("Enemy7", EnemyBase.TypeEnemy.enemy7, Skeleton(Walker)).gameObject),
            Host.Prefab(null, () => Shooter<EnemyThrowKnife>("Enemy8", EnemyBase.TypeEnemy.enemy8, Skeleton(Walker), ("knifeSource", knife))),
            Host.Prefab(null, () =>
            {
                // stateSpawnEnemy and eventSpawnEnemy must match the "spawn" animation and event
                // given to Skeleton, or the spawn never fires.
                EnemySpawnEnemy enemy = Enemy<EnemySpawnEnemy>("Enemy9", EnemyBase.TypeEnemy.enemy9, Skeleton(Walker.Append("spawn"), ("spawn", "spawn")),
                    ("stateSpawnEnemy", "spawn"), ("eventSpawnEnemy", "spawn"), ("enemyChildSource", child));
                // Set after Enemy<> returns, because the point is parented to the enemy's own
                // object, which only exists by then; (0.3, 0.4) puts it in front of the body and
                // above its feet.
                Set(enemy, ("positionThrow", Obj("PositionThrow", enemy.gameObject, 0.3f, 0.4f).transform));
                return enemy.gameObject;
            }),
            Host.Prefab(null, () => Shooter<EnemySkull>("Enemy10", EnemyBase.TypeEnemy.enemy10, Skeleton(Walker), ("skullSource", skull))),
            Host.Prefab(null, () => Shooter<EnemyBat>("Enemy11", EnemyBase.TypeEnemy.enemy11, Skeleton(Walker, ("attack1", "throw")),
                ("batSource", bat), ("eventThrowBat", "throw"))),
            Host.Prefab(null, () => Enemy<EnemyMushroom>("Enemy12", EnemyBase.TypeEnemy.enemy12, Skeleton(Walker), ("toxicSource", toxic)).gameObject),
            Host.Prefab(null, () => Shooter<EnemyRunInLand>("Enemy13", EnemyBase.TypeEnemy.enemy13, Skeleton(Walker.Append("appear")),
                ("stateApear", "appear"), ("bulletSource", bulletInLand))),
        };
    }

    /// <summary>
    /// Enemy&lt;&gt; maps stateMove, stateIdle, stateAttack1..3 and stateDie to these names, so
    /// every enemy skeleton needs them. The three attacks start with "attack", so Skeleton gives
    /// each one the "attack" event.
    /// </summary>
    static readonly string[] Walker = { "move", "idle", "attack1", "attack2", "attack3", "die" };

    // Each animation lasts a second; the attacks raise "attack" half-way, and the extra events too.
    static SkeletonDataAsset Skeleton(System.Collections.Generic.IEnumerable<string> animations, params (string animation, string name)[] events)
    {
        SkeletonData data = new SkeletonData();
        foreach (string a in animations)
        {
            // Every extra event listed for this animation is keyed at 0.5 s, the same moment as
            // the attack event.
            var keys = events.Where(e => e.animation == a).Select(e => (e.name, 0.5f));
            // The prefix alone adds "attack". For Enemy2's "attack_2", the explicit ("attack_2",
            // "attack") pair and this rule both add ("attack", 0.5). The Distinct below keeps one,
            // because tuples compare by value.
            if (a.StartsWith("attack")) keys = keys.Append(("attack", 0.5f));
            data.AddAnimation(a, 1f, keys.Distinct().ToArray());
        }
        return new SkeletonDataAsset(data);
    }

    // What every character has: on its layer, a collider, the body that holds the skeleton, a blood bar.
    static GameObject Character(string name, string layer, out GameObject body, out GameObject bar)
    {
        GameObject go = Obj(name);
        // NameToLayer returns -1 when no layer has that name, so the layer must exist in the
        // project's layer settings.
        go.layer = LayerMask.NameToLayer(layer);
        BoxCollider2D col = go.AddComponent<BoxCollider2D>();
        // Offset 0.3 minus half the 0.6 height is 0, so the box runs from the pivot (the feet) up
        // to 0.6.
        col.offset = new Vector2(0, 0.3f);
        col.size = new Vector2(0.5f, 0.6f);
        body = Obj("Body", go);
        // The bar sits 0.8 above the feet, with z -0.1 placing it nearer the camera than the body.
        bar = Obj("BloodBar", Obj("Blood", go, 0, 0.8f, -0.1f));
        bar.AddComponent<SpriteRenderer>().sprite = Sprite.Blank("BloodBar");
        return go;
    }

    // A character of the enemies' side: collider, body with the skeleton, blood bar, hit and slow
    // effects, the walker's states, and its picture for the wave board.
    static T Enemy<T>(string name, EnemyBase.TypeEnemy type, SkeletonDataAsset skeleton, params (string, object)[] fields) where T : EnemyBase
    {
        GameObject go = Character(name, "Enemy", out GameObject body, out GameObject bar);
        // Defaults come first; the Set below applies the caller's fields over them. Enemy6
        // replaces layerRival with the Enemy layer, and BossIcyBird replaces ranger 0.6 with 1.
        T enemy = Add<T>(go, ("typeEnemy", type), ("body", body), ("bloodBar", bar),
            ("skeletonAnimation", Add<SkeletonAnimation>(body, ("skeletonDataAsset", skeleton))),
            ("effectOnHitSource", new[] { Effect("EffectHit") }), ("slowEffectSource", Effect("EffectSlow")),
            ("layerRival", (LayerMask)LayerMask.GetMask("Army", "Hero")), ("sizeBody", 0.3f), ("ranger", 0.6f), ("distanceCheckAttack", 0.6f),
            ("stateMove", "move"), ("stateIdle", "idle"), ("stateAttack1", "attack1"), ("stateAttack2", "attack2"), ("stateAttack3", "attack3"),
            ("stateDie", "die"), ("eventAttack", "attack"), ("soundAttack", "Sword1"), ("soundDie", "EnemyPigDie"));
        Set(enemy, fields);
        // The icon's name is "Icon" plus the enemy name, for example "IconEnemy7".
        Add<InfoDisplayEnemy>(go, ("nameEnemy", name), ("iconEnemy", Sprite.Blank("Icon" + name)));
        return enemy;
    }

    // An enemy that strikes, throws or shoots from a point in front of it (positionAttack).
    static GameObject Shooter<T>(string name, EnemyBase.TypeEnemy type, SkeletonDataAsset skeleton, params (string, object)[] fields) where T : EnemyBase
    {
        T enemy = Enemy<T>(name, type, skeleton, fields);
        // This overwrites positionAttack, so passing one in the fields has no effect.
        Set(enemy, ("positionAttack", Obj("PositionAttack", enemy.gameObject, 0.3f, 0.4f).transform));
        return enemy.gameObject;
    }

    static GameObject Bullet<T>(string name) where T : BulletBasicCannon
    {
        // The collision effect is named after the bullet, so "Arrow" gets "EffectCollisionArrow".
        return Host.Prefab(null, () => Add<T>(Art(name), ("effectCollisionSource", Effect("EffectCollision" + name))).gameObject);
    }

    // A blank picture (a child sprite, so that effects can tint or hide it).
    static GameObject Art(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = Obj(name, parent, x, y, z);
        // The root has no SpriteRenderer of its own, so GetComponentInChildren on an Art object
        // finds this child.
        Obj("Sprite", go).AddComponent<SpriteRenderer>().sprite = Sprite.Blank(name);
        return go;
    }

    // A blank effect prefab that switches itself off (EffectManager).
    static GameObject Effect(string name)
    {
        return Host.Prefab(null, () => Add<EffectManager>(Art(name)).gameObject);
    }

    // The sea worm of MapBossWormManager: it rises, heals, attacks at random and dives.
    static WormBoss Worm(GameObject parent, Transform[] flags)
    {
        GameObject bullet2 = Bullet<BulletBasicCannon>("BulletWorm");
        GameObject chase = Host.Prefab(null, () => Add<BulletChase>(Art("BulletChase"), ("effectCollisionSource", Effect("EffectChase"))).gameObject);
        GameObject toxic = Host.Prefab(null, () => Add<Toxic>(Art("Toxic")).gameObject);
        GameObject bulletToxic = Host.Prefab(null, () => Add<BulletToxic>(Art("BulletToxic"),
            ("effectCollsionSource", Effect("EffectToxic")), ("toxicSource", toxic)).gameObject);
        WormBoss worm = Enemy<WormBoss>("WormBoss", EnemyBase.TypeEnemy.wormBoss, Skeleton(new[] { "start", "up", "down", "idle", "attack1", "die" }),
            ("stateStart", "start"), ("stateUp", "up"), ("stateDown", "down"), ("effectDieSource", Effect("EffectWormDie")),
            ("bombDieSource", Effect("BombWormDie")), ("particleDieSource", Effect("ParticleWormDie")), ("bulletChaseSource", chase),
            ("allPosFlags", flags), ("hintSource", Effect("HintWormAttack")), ("bullet2Source", bullet2), ("bulletToxicSource", bulletToxic));
        // With worldPositionStays false, the local position stays zero and the worm sits on the
        // parent's origin.
        worm.transform.SetParent(parent.transform, false);
        // The attack point is 1.5 above the pivot, higher than the shooters' 0.4.
        Set(worm, ("positionAttack", Obj("PositionAttack", worm.gameObject, 0, 1.5f).transform));
        return worm;
    }

    // The icy bird, locked in its cave until wave 7: it throws ice balls from there, then hunts.
    static BossIcyBird IcyBird(GameObject parent, float x, float y)
    {
        GameObject icyBall = Host.Prefab(null, () => Add<Icyball>(Art("Icyball"), ("effectBrokenSource", Effect("EffectIceBroken"))).gameObject);
        // The range effect is its own rangerObject and is also handed to the item as rangerSource.
        GameObject freeze = Host.Prefab(null, () =>
        {
            GameObject ranger = Effect("RangerFreeze");
            Add<FreezeEffect>(ranger, ("rangerObject", ranger));
            return Add<ItemFreezeLocal>(Art("ItemFreezeLocal"), ("effectSource", Effect("EffectFreeze")), ("rangerSource", ranger)).gameObject;
        });
        // "break" carries two events, "attacking" and "break", both at 0.5 s. "attack1" gets
        // "wing" plus "attack", and "attack3" gets "freeze", "freezeBroken" and "attack".
        BossIcyBird bird = Enemy<BossIcyBird>("BossIcyBird", EnemyBase.TypeEnemy.icyBird,
            Skeleton(Walker.Append("break"), ("break", "attacking"), ("break", "break"), ("attack1", "wing"), ("attack3", "freeze"), ("attack3", "freezeBroken")),
            ("stateBreak", "break"), ("eventBreak", "break"), ("eventAttacking", "attacking"), ("eventWing", "wing"), ("eventFreeze", "freeze"),
            ("eventFreezeBroken", "freezeBroken"), ("ranger", 1f), ("speedMoveDefault", 1.5f), ("effectAttackSource", Effect("EffectIcyAttack")),
            ("icyBallSource", icyBall), ("icyItemSouce", freeze));
        GameObject go = bird.gameObject;
        go.transform.SetParent(parent.transform, false);
        // z equals y, so a bird placed lower on the map is nearer the camera. A y of -1 gives z
        // -1, in front of a y of 2 at z 2.
        go.transform.localPosition = new Vector3(x, y, y);
        GameObject effect1 = Obj("Effect1", go), effect2 = Obj("Effect2", go);
        // Both effects start hidden.
        effect1.SetActive(false);
        effect2.SetActive(false);
        // Every attack point lies at or left of the bird (x from -0.5 to -2.5).
        Set(bird, ("lockLighting", Obj("LockLighting", go)), ("effect1", effect1), ("effect2", effect2),
            ("transformAttack1", Obj("Attack1", go, -0.5f, 0).transform), ("transformAttack1End", Obj("Attack1End", go, -1.5f, -0.5f).transform),
            ("transformAttack2", Obj("Attack2", go, -0.5f, 0).transform), ("transformEnd2", Obj("End2", go, -2.5f, 0).transform),
            ("transfromAttack3", Obj("Attack3", go, -1, 0).transform));
        return bird;
    }
}
