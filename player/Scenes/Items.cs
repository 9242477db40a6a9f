using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The items: the prefabs that DataInfoItem.itemSource names (Resources Item/...), each with the
    // placeholder effects its code shows. They are the game's assets, there from the start of the
    // program: the menu loads DataItem (and with it these prefabs) before the battle.
    static void ItemPrefabs()
    {
        LayerMask enemy = LayerMask.GetMask("Enemy"), ally = LayerMask.GetMask("Army", "Hero");
        ItemSource<ItemFreeze>("ItemFreeze", ItemBase.TypeItem.type1, ItemBase.TypeUsedItem.immediately,
            ("effectSource", Effect("EffectFreeze")), ("layerRival", enemy), ("soundAttack", "Freeze"));
        ItemSource<ItemBomb>("ItemBomb", ItemBase.TypeItem.type2, ItemBase.TypeUsedItem.dragOut,
            ("effectSource", Effect("EffectBomb")), ("layerRival", enemy), ("soundAttack", "ItemBoom"));
        ItemSource<ItemHeal>("ItemHeal", ItemBase.TypeItem.type3, ItemBase.TypeUsedItem.dragOut,
            ("effectSource", Effect("EffectItemHeal")), ("healEffectSource", Effect("EffectHeal")), ("layerAly", ally), ("soundAttack", "ItemHeal"));
        ItemSource<ItemHeart>("ItemHeart", ItemBase.TypeItem.type4, ItemBase.TypeUsedItem.dragOut,
            ("heartSource", Effect("EffectHeart")), ("stunSource", Effect("EffectEnchanted")), ("layerRival", enemy));
        ItemSource<ItemBurn>("ItemBurn", ItemBase.TypeItem.type5, ItemBase.TypeUsedItem.dragOut,
            ("rangerSource", Area<FreezeEffect>("RangerBurn", "rangerObject")), ("effectSource", Effect("EffectBurn")), ("ranger", 1f), ("layerRival", enemy));
        ItemSource<ItemBlackHole>("ItemBlackHole", ItemBase.TypeItem.type6, ItemBase.TypeUsedItem.dragOut,
            ("holeSource", Area<BlackHole>("BlackHole", "holeObject")), ("layerRival", enemy));
        GameObject meteor = Host.Prefab(null, () => Add<Meteor>(Art("Meteor"), ("effectCollsionSource", Effect("EffectMeteor"))).gameObject);
        ItemSource<ItemBombAOEMap>("ItemBombAOEMap", ItemBase.TypeItem.type7, ItemBase.TypeUsedItem.immediately,
            ("meteorSource", meteor), ("layerEnemy", enemy), ("damage", 100f));
        ItemSource<ItemFreezeLocal>("ItemFreezeLocal", ItemBase.TypeItem.type8, ItemBase.TypeUsedItem.dragOut,
            ("effectSource", Effect("EffectFreeze")), ("rangerSource", Area<FreezeEffect>("RangerFreeze", "rangerObject")), ("layerRival", enemy),
            ("soundAttack", "Freeze"));
        ItemSource<ItemBonusMoney>("ItemBonusMoney", ItemBase.TypeItem.type9, ItemBase.TypeUsedItem.immediately, ("soundAttack", "CoinNextWave"));

        // The free item (ItemFree): a storm that strikes around where it is dropped, its bar counting
        // down the time left, then its "Off" clip hides it.
        GameObject storm = Host.Prefab(null, () =>
        {
            GameObject go = Art("EffectItemLightningFree");
            Add<Animator>(go, ("m_Controller", new RuntimeAnimatorController(new AnimationClip("On", 0.5f),
                new AnimationClip("Off", 0.5f).AddEvent(0.5f, "OnAnimationOff"))));
            Add<EffectItemLightningFree>(go, ("positionAttack", Obj("PositionAttack", go, 0, 3).transform), ("barCount", Art("BarCount", go, 0, -0.5f).transform));
            return go;
        });
        GameObject lightning = Host.Prefab(null, () => Add<Lightning>(Effect("Lightning")).gameObject);
        ItemSource<ItemLightningFree>("ItemLightningFree", ItemBase.TypeItem.type10, ItemBase.TypeUsedItem.dragOut,
            ("effectSource", storm), ("lightningSource", lightning), ("layerRival", enemy));
    }

    // An item's prefab: its picture (what the finger drags), its type and how it is used.
    static void ItemSource<T>(string name, ItemBase.TypeItem type, ItemBase.TypeUsedItem used, params (string, object)[] fields) where T : Item
    {
        Host.Prefab("Item/" + name, () =>
        {
            T item = Add<T>(Art(name), ("typeItem", type), ("typeUsedItem", used));
            Set(item, fields);
            return item.gameObject;
        });
    }

    // An area effect whose ring (field) is the object itself: its first child is the picture that
    // the item scales to its reach.
    static GameObject Area<T>(string name, string field) where T : Component
    {
        return Host.Prefab(null, () =>
        {
            GameObject area = Effect(name);
            Add<T>(area, (field, area));
            return area;
        });
    }

    // The items' part of the battle scene: the free item beside the bar's show button (one more
    // every few seconds, up to five) and the in-game shop's tabs, one per BoardShop.TypeShop; the
    // first, which an item that has run out opens, sells the items as the menu's shop does.
    static void ItemBar(GameObject listShowItem, GameObject boardShop)
    {
        GameObject free = Button("ItemFree", listShowItem, -1.1f, 0.6f);
        Add<ItemDisplayInGameFree>(free, ("avatar", free.GetComponent<SpriteRenderer>()), ("textCount", Text("TextCountFree", free, 0.3f, -0.3f)));
        Add<AdditionItemManager>(free);
        Add<ItemFree>(free, ("source", Resources.Load<GameObject>("Item/ItemLightningFree")),
            ("countPercentText", Tmp("TextPercent", free, "", 0, 0.4f)), ("mask", Obj("Mask", free).AddComponent<Image>()));

        GameObject[] tabs = System.Enum.GetNames(typeof(BoardShop.TypeShop)).Select(n => Art(n, boardShop, 0, 0, -0.05f)).ToArray();
        Set(boardShop.GetComponent<BoardShopInGame>(), ("tabs", tabs));
        InfoItemShop[] items = ShopGoods.Where(g => g.typeItemShop == InfoItemShop.TypeItemShop.item).ToArray();
        for (int k = 0; k < items.Length; k++)
        {
            GameObject row = Obj("ItemShop" + (k + 1), tabs[0], -6 + 4 * (k % 4), 1.5f - 3 * (k / 4));
            Add<ItemShopManager>(row, ("infoItemShop", items[k]), ("buttonBuy", Button("ButtonBuy", row, 0, -1)));
            Add<ItemShopManagerExtra>(row, ("textCount", Tmp("TextCount", row, "", 0.8f, 0.8f)),
                ("textOwn", Tmp("TextOwn", row, "", 0, 0.8f)), ("info", Tmp("TextInfo", row, "", 0, 0)));
        }
    }
}
