/*
 * Builds the hero prefabs and the battle's hero bar. HeroPrefabs registers one factory per hero
 * path with Host.Prefab. Each factory calls Hero<T>, which builds the shared body, bars and
 * default stats and then applies that hero's own field pairs; With and Point then add anchor
 * transforms that need the finished hero as their parent. Bullets and skill objects are registered
 * as pathless prefabs inside the hero's factory, and the returned objects are passed in as field
 * values. HeroSlots makes three UI slots, pairs each with the row HeroEndGameRow builds at the
 * same index, and hands both arrays to ControlHero and BoardWin.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The hero prefabs that InfoHeroUpgrade.heroSource names (Resources/InfoHeroUpgrade/*.json), with
    // their bullets and skill objects. Registered before any scene loads those assets. Skeletons are
    // placeholders holding every animation and event the heroes' code names.
    static void HeroPrefabs()
    {
        // Created once, outside every factory, and the lambdas capture this one object. HeroArrow,
        // HeroKnight and HeroMagic receive it as "rangerSkillObjectSource", and HeroPurpleDemon as
        // "rangerSkillSource".
        GameObject ranger = Effect("RangerSkill");
        Host.Prefab("Hero/HeroArrow", () =>
        {
            // Registered with a null path, so the code here reaches it only through the GameObject
            // returned into "skillHeroSource".
            GameObject dragon = Host.Prefab(null, () =>
            {
                GameObject go = Art("SkillDragon");
                Obj("Trail", go).AddComponent<TrailRenderer>();
                Add<EffectManager>(go);
                return Add<SkillDragon>(go, ("effectSource", Effect("EffectDragon"))).gameObject;
            });
            // The extra pair gives the attack2 animation an event named as in nameEventNearAttack.
            // Antelope, PurpleDemon and Necromancer likewise pair each animation with the event
            // their fields name. ("ranger", 1.5f) replaces the 0.4f default, because Hero<T>
            // applies these pairs after its defaults.
            HeroArrow hero = Hero<HeroArrow>("HeroArrow", ArmyBase.TypeArmy.heroArrow, ArmyBase.TypeAttack.ranged, Skeleton(HeroStates, ("attack2", "nearAttack")),
                ("nameEventNearAttack", "nearAttack"), ("arrowSource", Bullet<Arrow>("HeroArrowBullet")), ("arrowFireSource", Bullet<Arrow>("HeroArrowFire")),
                ("rangerSkillObjectSource", ranger), ("skillHeroSource", dragon), ("ranger", 1.5f), ("voice", "VoiceHeroArrow"));
            // The anchors come after Hero<T> returns, because Point parents them under the hero's
            // object. The skill point sits 0.1 above the attack point, at (0.3, 0.6) against (0.3,
            // 0.5).
            return With(hero, ("positionAttack", Point(hero, 0.3f, 0.5f)), ("positionAttackSkill", Point(hero, 0.3f, 0.6f)));
        });
        Host.Prefab("Hero/HeroKnight", () =>
        {
            HeroKnight hero = Hero<HeroKnight>("HeroKnight", ArmyBase.TypeArmy.heroKnight, ArmyBase.TypeAttack.melee, Skeleton(HeroStates),
                ("rangerSkillObjectSource", ranger), ("voice", "VoiceHeroKnight"));
            // The trail art is parented to the hero's own object, so it can only be made once the
            // hero exists.
            return With(hero, ("trail", Art("Trail", hero.gameObject)));
        });
        Host.Prefab("Hero/HeroMagic", () =>
        {
            GameObject bullet = Host.Prefab(null, () =>
            {
                GameObject go = Art("BulletHeroMagic");
                // The TrailRenderer lives on a "Trail" child, and that same component is what the
                // "trail" field holds.
                return Add<BulletHeroMagic>(go, ("trail", Obj("Trail", go).AddComponent<TrailRenderer>())).gameObject;
            });
            GameObject skill = Host.Prefab(null, () =>
            {
                GameObject go = Obj("SkillHeroMagic");
                return Add<SkillHeroMagic>(go, ("lightning", Art("Lightning", go))).gameObject;
            });
            // Append returns a new seven-name sequence, so the shared HeroStates array stays the
            // six base names for the other heroes.
            HeroMagic hero = Hero<HeroMagic>("HeroMagic", ArmyBase.TypeArmy.heroMagic, ArmyBase.TypeAttack.ranged, Skeleton(HeroStates.Append("actionOnIdle")),
                ("bulletSource", bullet), ("effectSkillSource", skill), ("rangerSkillObjectSource", ranger), ("stateActionOnIdle", "actionOnIdle"),
                ("ranger", 1.5f), ("voice", "VoiceHeroMagic"));
            // posSkill holds two points mirrored at x = -0.5 and x = 0.5, both 0.3 up.
            return With(hero, ("positionAttack", Point(hero, 0, 0.8f)), ("posSkill", new[] { Point(hero, -0.5f, 0.3f), Point(hero, 0.5f, 0.3f) }));
        });
        // Antelope and Pig need no anchors, so their factories return the hero's GameObject
        // directly, without With.
        Host.Prefab("Hero/HeroAntelope", () => Hero<HeroAntelope>("HeroAntelope", ArmyBase.TypeArmy.heroAntelope, ArmyBase.TypeAttack.melee,
            Skeleton(HeroStates.Append("skill"), ("skill", "skill")), ("stateSkill", "skill"), ("eventSkill", "skill"),
            ("shieldSource", Effect("Shield")), ("effectSkill3Source", Effect("EffectSkill3HeroAntelope")), ("voice", "VoiceHeroAntelope")).gameObject);
        Host.Prefab("Hero/HeroPig", () => Hero<HeroPig>("HeroPig", ArmyBase.TypeArmy.heroPig, ArmyBase.TypeAttack.melee, Skeleton(HeroStates),
            ("effectSkill3Source", Effect("EffectIce")), ("smokeSource", Effect("Smoke")), ("voice", "VoiceHeroPig")).gameObject);
        Host.Prefab("Hero/HeroPurpleDemon", () =>
        {
            GameObject skill3 = Host.Prefab(null, () =>
            {
                GameObject go = Obj("Skill3HeroPurpleDemon");
                go.AddComponent<SpriteRenderer>().sprite = Sprite.Blank("Skill3HeroPurpleDemon");
                return Add<Skill3HeroPurpleDemon>(go).gameObject;
            });
            // Concat adds four states, for ten names in all. Only jump and drop carry events,
            // matching eventJump and eventDrop.
            HeroPurpleDemon hero = Hero<HeroPurpleDemon>("HeroPurpleDemon", ArmyBase.TypeArmy.heroPurpleDemon, ArmyBase.TypeAttack.melee,
                Skeleton(HeroStates.Concat(new[] { "attackSkill3", "jump", "fly", "drop" }), ("jump", "jump"), ("drop", "drop")),
                ("stateAttackSkill3", "attackSkill3"), ("stateJump", "jump"), ("stateFly", "fly"), ("stateDrop", "drop"), ("eventJump", "jump"),
                ("eventDrop", "drop"), ("effectJumpSource", Effect("EffectJump")), ("effectSkillSource", Effect("EffectSkillHeroPurpleDemon")),
                ("effectOnDropSource", Effect("EffectOnDrop")), ("rangerSkillSource", ranger), ("skill3Source", skill3));
            return With(hero, ("positionAttackSkill", Point(hero, 0.3f, 0.3f)));
        });
        Host.Prefab("Hero/HeroNecromancer", () =>
        {
            GameObject fireBall = Host.Prefab(null, () => Add<FireBallHeroNecromancer>(Art("FireBallHeroNecromancer"),
                ("effectSource", Effect("EffectFireBall"))).gameObject);
            // The skill animation fires "attack", the eventAttack default that Hero<T> sets. Range
            // 1.2f replaces the 0.4f default.
            HeroNecromancer hero = Hero<HeroNecromancer>("HeroNecromancer", ArmyBase.TypeArmy.heroNecromancer, ArmyBase.TypeAttack.ranged,
                Skeleton(HeroStates.Append("skill"), ("skill", "attack")), ("stateSkill", "skill"), ("fireBallSource", fireBall), ("ranger", 1.2f));
            return With(hero, ("positionAttackSkill3", Point(hero, 0.3f, 0.6f)));
        });
    }

    /// <summary>
    /// The base state names that Hero&lt;T&gt; assigns to stateIdle through stateAttack3. Heroes
    /// with extra states extend them with Append or Concat, never by changing this array.
    /// </summary>
    static readonly string[] HeroStates = { "idle", "move", "die", "attack1", "attack2", "attack3" };

    // A hero: on the Hero layer, fighting the Enemy layer; collider, body with the skeleton, blood
    // bar, range circle, hit and slow effects, the skill's icon, and its stats' states.
    static T Hero<T>(string name, ArmyBase.TypeArmy type, ArmyBase.TypeAttack attack, SkeletonDataAsset skeleton, params (string, object)[] fields) where T : Hero
    {
        // Character returns the root and, through out parameters, the body that receives the
        // SkeletonAnimation and the blood bar object.
        GameObject go = Character(name, "Hero", out GameObject body, out GameObject bar);
        GameObject ranger = Obj("Ranger", go, 0, 0, 0.1f);
        ranger.AddComponent<SpriteRenderer>().sprite = Sprite.Blank("Ranger");
        // The icon sprite is named "Skill" plus the hero's name, e.g. "SkillHeroArrow".
        Add<SkillHeroManager>(go, ("iconSkill", Sprite.Blank("Skill" + name)));
        // LayerMask.GetMask returns an int, so the cast stores a boxed LayerMask; the
        // field-setting code gets a value of the field's type rather than an int.
        T hero = Add<T>(go, ("typeArmy", type), ("typeAttack", attack), ("body", body), ("bloodBar", bar), ("rangerObject", ranger),
            ("skeletonAnimation", Add<SkeletonAnimation>(body, ("skeletonDataAsset", skeleton))),
            ("effectOnHitSource", new[] { Effect("EffectHit") }), ("slowEffectSource", Effect("EffectSlow")),
            ("layerRival", (LayerMask)LayerMask.GetMask("Enemy")), ("sizeBody", 0.3f), ("ranger", 0.4f), ("distanceCheckAttack", 1.5f),
            ("speedMoveDefault", 1.5f), ("stateIdle", "idle"), ("stateMove", "move"), ("stateDie", "die"), ("stateAttack1", "attack1"),
            ("stateAttack2", "attack2"), ("stateAttack3", "attack3"), ("eventAttack", "attack"));
        // Runs after the defaults above, so any per-hero pair with the same name overrides them;
        // for example HeroMagic ends with ranger 1.5f instead of 0.4f.
        Set(hero, fields);
        return hero;
    }

    // A hero's row on the board of the heroes' experience after a win.
    static PropertiesHeroEndGame HeroEndGameRow(GameObject boardInfoHeroEndGame, int i)
    {
        // i is 0-based, so the rows are named PropertiesHero1 to PropertiesHero3.
        GameObject row = Obj("PropertiesHero" + (i + 1), boardInfoHeroEndGame, 0, 0, -0.1f);
        GameObject effect = Art("EffectExp", row);
        // The experience effect starts hidden inside the row.
        effect.SetActive(false);
        PropertiesHeroEndGame properties = Add<PropertiesHeroEndGame>(row, ("expBar", Art("ExpBar", row, 0, -1)), ("effect", effect),
            ("textCountExp", Text("TextCountExp", row, 0, -1.3f)), ("textCountLevel", Text("TextCountLevel", row, 0.6f, 0.6f)),
            ("textName", Text("TextNameHero", row, 0, 0.9f)), ("avatar", Obj("Avatar", row).AddComponent<SpriteRenderer>()),
            ("shadowSource", Effect("ShadowHero")));
        // The row is hidden only after its component and fields are in place. The returned
        // component is what HeroSlots hands to the slot at the same index.
        row.SetActive(false);
        return properties;
    }

    /// <summary>
    /// Makes a child named "Position" under the owner at (x, y) and returns its transform for the
    /// anchor fields.
    /// </summary>
    static Transform Point(Component owner, float x, float y)
    {
        return Obj("Position", owner.gameObject, x, y).transform;
    }

    /// <summary>
    /// Sets the fields and returns the GameObject, which is what the Host.Prefab factories must
    /// return.
    /// </summary>
    static GameObject With(Component c, params (string, object)[] fields)
    {
        Set(c, fields);
        return c.gameObject;
    }

    // The battle's hero bar: a slot (HeroManager) per hero of the team with its avatar, blood bar,
    // respawn count and skill button (HeroSkillButton, its cooldown mask), and the slot's experience
    // row on the board that Home shows after a win; ControlHero and BoardWin get them.
    static void HeroSlots(GameObject ui, ControlHero controlHero, BoardWin boardWin, GameObject boardInfoHeroEndGame)
    {
        // Both arrays have exactly three entries; the loop fills index i of each together, so slot
        // i and skill button i always match.
        HeroManager[] slots = new HeroManager[3];
        HeroSkillButton[] skills = new HeroSkillButton[3];
        for (int i = 0; i < 3; i++)
        {
            // With i = 0, 1 and 2 the slots sit at x = -7.8, -6.6 and -5.4.
            float x = -7.8f + 1.2f * i;
            GameObject slot = Obj("HeroSlot" + (i + 1), ui, x, -4.3f, -0.5f);
            slot.AddComponent<BoxCollider2D>().size = new Vector2(1, 1);
            GameObject bar = Obj("BloodBar", slot, 0, -0.55f, -0.1f);
            bar.AddComponent<SpriteRenderer>().sprite = Sprite.Blank("BloodBarHero");
            GameObject skill = Button("SkillHero" + (i + 1), slot, 0, 1.1f);
            // The skill border starts hidden.
            GameObject boderSkill = Art("BoderSkill", skill, 0, 0, -0.1f);
            boderSkill.SetActive(false);
            // spriteIcon reuses the SpriteRenderer already on the button's object rather than
            // adding one.
            skills[i] = Add<HeroSkillButton>(skill, ("spriteIcon", skill.GetComponent<SpriteRenderer>()), ("boderSkill", boderSkill));
            PropertiesHeroEndGame properties = HeroEndGameRow(boardInfoHeroEndGame, i);
            // The Mask Image is a child of the skill button at z -0.05, so it overlays that button
            // rather than the slot.
            slots[i] = Add<HeroManager>(slot, ("indexHeroManager", i), ("avatar", Obj("Avatar", slot).AddComponent<SpriteRenderer>()),
                ("bloodBar", bar), ("textCountReborn", Text("TextCountReborn", slot, 0, 0)), ("mask", Obj("Mask", skill, 0, 0, -0.05f).AddComponent<Image>()),
                ("skillHero", skill), ("propertiesHeroEndGame", properties));
        }
        // Set runs after the loop, so ControlHero and BoardWin receive fully filled arrays.
        Set(controlHero, ("allSkillHero", skills));
        Set(boardWin, ("heroManager", slots));
    }
}
