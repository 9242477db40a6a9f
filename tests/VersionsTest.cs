/*
 * Builds small object graphs by hand in the Versions scene and drives single components directly.
 * Set writes instance fields by name through reflection, public or not. Host.Prefab and Host.Build
 * create the objects the components look up. The lightning test lines up six enemies on the Enemy
 * layer and counts how many lose hp after one Action. The tower test stacks three inactive tiers
 * on a FortressManager and hits its TowerLife.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Faults in classes from other versions of the game, each class built alone with the few objects it uses.
public class VersionsTest
{
    static void Set(object target, string field, object value)
    {
        // With these flags GetField also finds private fields declared on the runtime type, but
        // not private fields of its base classes.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static Camera Camera(string name)
    {
        GameObject go = new GameObject(name);
        // The camera sits 10 units back, facing the z = 0 plane where the objects stand.
        go.transform.position = new Vector3(0, 0, -10);
        return go.AddComponent<Camera>();
    }

    [Fact]
    public void LightningStrikesNoMoreRivalsARoundThanItsCap()
    {
        Play.Start("Versions");
        GameObject hitEffect = Host.Prefab(null, () => { GameObject go = new GameObject("HitEffect"); go.AddComponent<EffectManager>(); return go; });
        GameObject effectSource = Host.Prefab(null, () =>
        {
            GameObject go = new GameObject("EffectLightning");
            go.AddComponent<Animator>();
            EffectItemLightningFree effect = go.AddComponent<EffectItemLightningFree>();
            effect.positionAttack = new GameObject("Sky").transform;
            effect.positionAttack.SetParent(go.transform);
            effect.positionAttack.localPosition = new Vector3(0, 5, 0);
            Transform bar = new GameObject("Bar").transform;
            bar.SetParent(go.transform);
            Set(effect, "barCount", bar);
            return go;
        });
        GameObject lightningSource = Host.Prefab(null, () =>
        {
            GameObject go = new GameObject("Lightning");
            go.AddComponent<Lightning>();
            go.AddComponent<EffectManager>();
            return go;
        });
        int layer = LayerMask.NameToLayer("Enemy");
        CharacterBase[] rivals = new CharacterBase[6];
        ItemLightningFree item = null;
        Host.Build(() =>
        {
            ObjectManager objects = new GameObject("ObjectManager").AddComponent<ObjectManager>();
            objects.cameraUI = Camera("CameraUI");
            objects.cameraView = Camera("CameraView");
            for (int i = 0; i < rivals.Length; i++)
            {
                GameObject rival = new GameObject("Enemy" + i) { layer = layer };
                // The rivals stand at x from -0.5 to 0.5 in 0.2 steps; with a 0.2 radius,
                // neighbouring colliders overlap.
                rival.transform.position = new Vector3(-0.5f + 0.2f * i, 0, 0);
                rival.AddComponent<CircleCollider2D>().radius = 0.2f;
                GameObject blood = new GameObject("Blood");
                blood.transform.SetParent(rival.transform);
                GameObject bar = new GameObject("Bar");
                bar.transform.SetParent(blood.transform);
                rivals[i] = rival.AddComponent<CharacterBase>();
                Set(rivals[i], "bloodBar", bar);
                Set(rivals[i], "effectOnHitSource", new[] { hitEffect });
            }
            item = new GameObject("ItemLightningFree").AddComponent<ItemLightningFree>();
            Set(item, "effectSource", effectSource);
            Set(item, "lightningSource", lightningSource);
            // The mask holds only the Enemy layer's bit.
            Set(item, "layerRival", (LayerMask)(1 << layer));
        });
        Host.Step();
        // MaxHp is set after one step, once the built objects have run their start code.
        foreach (CharacterBase rival in rivals) rival.MaxHp = 1000;

        item.Action();
        Host.Run(0.5f);

        // Exactly four of the six rivals must lose hp.
        Assert.Equal(4, rivals.Count(r => r.Hp < r.MaxHp));
    }

    [Fact]
    public void EachTowerTierLastsFiveHits()
    {
        Play.Start("Versions");
        GameObject slot = new GameObject("Slot");
        slot.AddComponent<SpriteRenderer>();
        GameObject fortress = new GameObject("Fortress");
        fortress.transform.SetParent(slot.transform);
        FortressManager manager = fortress.AddComponent<FortressManager>();
        Set(manager, "hint", new GameObject("Hint"));
        Set(manager, "shadowsTower", new GameObject("ShadowsTower"));
        TowerLife life = fortress.AddComponent<TowerLife>();
        Host.Step();
        for (int i = 0; i < 3; i++)
        {
            // Built towers stay unwoken: the tiers are only counted here.
            GameObject tier = new GameObject("Tier" + i);
            tier.SetActive(false);
            tier.transform.SetParent(manager.parent.transform);
            tier.AddComponent<FortressBouncing>();
            // The item list and countLevel are kept in step by hand, one tier each.
            manager.listFortressItem.Add(tier.AddComponent<FortressItem>());
            manager.countLevel++;
        }

        // Six hits of 10 drop one tier (3 to 2) and four more drop another (2 to 1): ten hits for
        // two tiers, five each.
        for (int hit = 0; hit < 6; hit++) life.Hit(10, null);
        Assert.Equal(2, manager.countLevel);
        for (int hit = 0; hit < 4; hit++) life.Hit(10, null);
        Assert.Equal(1, manager.countLevel);
    }
}
