/*
 * Registers the battle's map prefabs. BattlePrefabs stops early if MAP2 already loads. Otherwise
 * it stores the enemy prefabs and registers map factories, all sharing one set of tower slots and
 * road paths. Map builds each map's background, tower slots, roads and hero spawn points and wires
 * them into a RoadManager. MAP6 adds the worm boss pieces, and MapSnow/MAP1 calls IcyBird.
 */
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    // The prefabs the battle loads: the maps GameManager.LoadDataGame instantiates from
    // Map/MapLand|MapSnow/MAP{n} (map 1 is the Tutorial1 scene, so the land maps are MAP2..MAP6 and
    // map 7 is MapSnow/MAP1), and the enemies. Registered once per start of the program.
    static void BattlePrefabs()
    {
        // If MAP2 loads, registration counts as done and the whole method is skipped, so a second
        // call registers nothing twice.
        if (Resources.Load("Map/MapLand/MAP2") != null) return;
        enemyPrefabs = EnemyPrefabs();
        // The same four tower slot positions serve every map.
        Vector2[] slots = { new Vector2(-3, 0.8f), new Vector2(1, 2.2f), new Vector2(1.5f, -1.8f), new Vector2(-2, -2.3f) };
        // The north and south roads share their last two flags, (3, 0) and (7.5, -0.5). The sky
        // road also ends at (7.5, -0.5), so all three reach the same end point.
        Vector2[] north = { new Vector2(-7.5f, 2), new Vector2(-3, 2.5f), new Vector2(0, 1), new Vector2(3, 0), new Vector2(7.5f, -0.5f) };
        Vector2[] south = { new Vector2(-7.5f, -3), new Vector2(-3, -3.5f), new Vector2(0, -1), new Vector2(3, 0), new Vector2(7.5f, -0.5f) };
        Vector2[] sky = { new Vector2(-7.5f, 3), new Vector2(0, 3.5f), new Vector2(7.5f, -0.5f) };
        // MAP2 to MAP4 get only the north road and an empty set of flying roads.
        for (int n = 2; n <= 4; n++)
            Host.Prefab("Map/MapLand/MAP" + n, () => Map("MAP" + n, slots, new[] { north }, new Vector2[0][]));
        // MAP5 adds the south road and the sky road as a flying road.
        Host.Prefab("Map/MapLand/MAP5", () => Map("MAP5", slots, new[] { north, south }, new[] { sky }));
        Host.Prefab("Map/MapLand/MAP6", () =>
        {
            GameObject map = Map("MAP6", slots, new[] { north, south }, new[] { sky });
            GameObject boss = Obj("MapBossWorm", map);
            // The bubble sits at the same x and y as the worm (4, 1.5) but at z 1.4 instead of
            // 1.5.
            GameObject bubble = Art("BubbleWater", boss, 4, 1.5f, 1.4f), explosion = Effect("Explosion");
            Transform[] flags = { Obj("Target1", boss, -1, 1).transform, Obj("Target2", boss, 1, -1).transform, Obj("Target3", boss, -2, -2).transform };
            WormBoss worm = Worm(boss, flags);
            worm.transform.localPosition = new Vector3(4, 1.5f, 1.5f);
            Animator land = Add<Animator>(Obj("Land", boss, 4, 1.5f), ("m_Controller", new RuntimeAnimatorController(new AnimationClip("Crack", 2.4f))));
            // The Crack animator, with its 2.4-second clip, starts disabled.
            land.enabled = false;
            // Passing false keeps local values under the new parent, so the next line places the
            // explosion at the worm's local point (4, 1.5, 1.5).
            explosion.transform.SetParent(boss.transform, false);
            explosion.transform.localPosition = worm.transform.localPosition;
            // The worm, bubble and explosion start inactive; MapBossWormManager receives
            // references to all three.
            foreach (GameObject hidden in new[] { worm.gameObject, bubble, explosion }) hidden.SetActive(false);
            Add<MapBossWormManager>(boss, ("wormBoss", worm), ("landAnimator", land), ("bubbleWater", bubble), ("explosion", explosion));
            return map;
        });
        Host.Prefab("Map/MapSnow/MAP1", () =>
        {
            GameObject map = Map("MAP1", slots, new[] { north, south }, new[] { sky });
            IcyBird(map, 4.5f, 3);
            return map;
        });
    }

    // A map: the background (tagged and given its collider by RoadManager), the tower slots (a flag
    // with a FortressManager), the roads then the flying roads under RoadManager (each a Road with
    // its flags in walking order) and where heroes come in.
    static GameObject Map(string name, Vector2[] slots, Vector2[][] roads, Vector2[][] flyRoads)
    {
        GameObject map = Obj(name);
        // The background sits at z 10 and is scaled to 14 × 10 units.
        GameObject background = Obj("Background", map, 0, 0, 10);
        background.transform.localScale = new Vector3(14, 10, 1);
        SpriteRenderer spriteBackground = background.AddComponent<SpriteRenderer>();
        spriteBackground.sprite = Sprite.Blank(name);

        GameObject allFortress = Obj("AllFortress", map);
        for (int i = 0; i < slots.Length; i++)
        {
            // Slot i is named Slot(i + 1) and placed at slots[i]. Its Fortress child carries a 1 ×
            // 0.8 collider and the FortressManager.
            GameObject slot = Obj("Slot" + (i + 1), allFortress, slots[i].x, slots[i].y);
            slot.AddComponent<SpriteRenderer>().sprite = Sprite.Blank("Flag");
            GameObject fortress = Obj("Fortress", slot);
            fortress.AddComponent<BoxCollider2D>().size = new Vector2(1, 0.8f);
            GameObject hint = Art("Hint", fortress, 0, 0.4f, -0.1f);
            Add<FortressManager>(fortress, ("hint", hint), ("shadowsTower", Art("ShadowsTower", fortress)),
                ("buildEffect", Effect("BuildEffect")), ("effectHellFireSource", Effect("EffectHellFire")));
        }

        GameObject allRoad = Obj("Roads", map);
        // Ground roads take indices 0 to roads.Length - 1, and flying roads continue after them.
        // For MAP5 (two roads, one flying road), this gives Road1 and Road2 on the ground and
        // Road3 flying.
        foreach ((Vector2[] flags, int index) in roads.Select((r, i) => (r, i)).Concat(flyRoads.Select((r, i) => (r, roads.Length + i))))
        {
            GameObject road = Obj("Road" + (index + 1), allRoad);
            // hasFly is true exactly for the indices past the ground roads.
            Add<Road>(road, ("hasFly", index >= roads.Length));
            // Flags are named Flag1 onward in array order, which is the walking order.
            for (int j = 0; j < flags.Length; j++) Obj("Flag" + (j + 1), road, flags[j].x, flags[j].y);
        }
        // A rock that heroes walk round.
        Add<Wall>(Obj("Wall", map, -5, -0.5f, 5)).gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        GameObject spawnHero = Obj("PositionSpawnHero", map);
        // Three spawn points at x = 5, with y = 1, 0 and -1.
        Transform[] positions = Enumerable.Range(0, 3).Select(i => Obj("Position" + (i + 1), spawnHero, 5, 1 - i).transform).ToArray();
        // RoadManager sits on the Roads object and gets the fortress parent, the background
        // renderer and the spawn transforms.
        Add<RoadManager>(allRoad, ("allFortress", allFortress), ("background", spriteBackground), ("positionSpawnHero", positions));
        return map;
    }
}
