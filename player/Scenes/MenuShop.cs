using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    // What the shop sells, one row each, as the store products of the Purchaser (Boot): gem packs on
    // the gems tab (Shop1), five of each item on the item tab (Shop3), elixir packs on the elixir tab
    // (Shop4). The combo tab (Shop2) has no offer.
    static readonly InfoItemShop[] ShopGoods = new[]
    {
        Goods(InfoItemShop.TypeItemShop.gem, 0, 100, "crazyknight.gem100"),
        Goods(InfoItemShop.TypeItemShop.gem, 0, 500, "crazyknight.gem500"),
        Goods(InfoItemShop.TypeItemShop.elixir, 0, 100, "crazyknight.elixir100"),
        Goods(InfoItemShop.TypeItemShop.elixir, 0, 500, "crazyknight.elixir500"),
    }.Concat(Enumerable.Range(0, 8).Select(i => Goods(InfoItemShop.TypeItemShop.item, (ItemBase.TypeItem)i, 5, "crazyknight.item" + (i + 1)))).ToArray();

    static string[] ShopProducts { get { return ShopGoods.Select(g => g.idProduct).ToArray(); } }

    static InfoItemShop Goods(InfoItemShop.TypeItemShop type, ItemBase.TypeItem typeItem, int count, string id)
    {
        return new InfoItemShop { typeItemShop = type, typeItem = typeItem, count = count, idProduct = id };
    }

    // The contents of the shop and gift boards, the flying gems and the bonus-map button.
    static void MenuShop(GameObject ui, Dictionary<string, GameObject> buttons, TextMesh textGems,
        GameObject boardShop, GameObject boardGetGift, BoardConfirm boardConfirm)
    {
        // The shop: a button per tab, the close button, a row per offer with its buy button; the item
        // rows show the owned count and the item's info. The gems tab also offers gems for a video.
        GameObject[] tabs = Enumerable.Range(1, 4).Select(i => boardShop.transform.Find("Shop" + i).gameObject).ToArray();
        Set(boardShop.GetComponent<BoardShop>(), ("buttonClose", MenuButton("ButtonCloseShop", boardShop, 7.5f, 4)),
            ("buttonTabs", Enumerable.Range(1, 4).Select(i => MenuButton("ButtonTabShop" + i, boardShop, -6 + 2.5f * i, 4)).ToArray()));
        int[] rowsOnTab = new int[4];
        foreach (InfoItemShop goods in ShopGoods)
        {
            int tab = goods.typeItemShop == InfoItemShop.TypeItemShop.gem ? 0 : goods.typeItemShop == InfoItemShop.TypeItemShop.item ? 2 : 3;
            int k = rowsOnTab[tab]++;
            GameObject row = Obj("ItemShop" + (k + 1), tabs[tab], -6 + 4 * (k % 4), 1.5f - 3 * (k / 4));
            Add<ItemShopManager>(row, ("infoItemShop", goods), ("buttonBuy", MenuButton("ButtonBuy", row, 0, -1)));
            if (goods.typeItemShop == InfoItemShop.TypeItemShop.item)
                Add<ItemShopManagerExtra>(row, ("textCount", Tmp("TextCount", row, "", 0.8f, 0.8f)),
                    ("textOwn", Tmp("TextOwn", row, "", 0, 0.8f)), ("info", Tmp("TextInfo", row, "", 0, 0)));
        }
        GameObject video = Obj("ItemShopVideo", tabs[0], 6, -1.5f);
        Add<WatchVideoMenu>(video, ("buttonWatchVideo", MenuButton("ButtonWatchVideo", video, 0, -1)), ("boardConfirm", boardConfirm),
            ("watchVideoInfo", Goods(InfoItemShop.TypeItemShop.gem, 0, 10, null)), ("startGem", video.transform),
            ("endGem", textGems.transform), ("iconGem", Sprite.Blank("IconGem")));
        Add<CountTimeRewardShop>(video, ("textCountTime", Tmp("TextCountTimeVideo", video, "", 0, 0.8f)), ("mask", MenuSprite("MaskVideo", video, 0, 0, -1)));
        Add<BE.BonusEffect>(Obj("BonusEffect", null, 0, 0, -9), ("speedSeed", new BE.BonusEffect.DualValue { value1 = 8, value2 = 12 }),
            ("size", new BE.BonusEffect.DualValue { value1 = 0.3f, value2 = 0.5f }));

        // The gift board: a needle that spins to one of the prizes set round it, its button, the exit
        // and the free-spin timer (saved under TimeSpin) with its notice on the Gift button.
        GameObject wheel = Obj("Wheel", boardGetGift, 0, 0.5f);
        Add<LuckySpine>(wheel, ("spine", MenuSprite("Needle", wheel, 0, 0, -0.2f).transform));
        (SpinItem.TypeItemSpin type, ItemBase.TypeItem item, int count)[] prizes =
        {
            (SpinItem.TypeItemSpin.gem, 0, 50), (SpinItem.TypeItemSpin.item, ItemBase.TypeItem.type1, 2),
            (SpinItem.TypeItemSpin.elixir, 0, 100), (SpinItem.TypeItemSpin.item, ItemBase.TypeItem.type2, 2),
            (SpinItem.TypeItemSpin.gem, 0, 100), (SpinItem.TypeItemSpin.item, ItemBase.TypeItem.type3, 2),
            (SpinItem.TypeItemSpin.elixir, 0, 200), (SpinItem.TypeItemSpin.item, ItemBase.TypeItem.type4, 2),
        };
        for (int i = 0; i < prizes.Length; i++)
        {
            float angle = i * Mathf.PI * 2 / prizes.Length;
            GameObject prize = Obj("SpinItem" + (i + 1), wheel, 2.5f * Mathf.Sin(angle), 2.5f * Mathf.Cos(angle));
            Add<SpinItem>(prize, ("textCount", Tmp("TextCount", prize, "", 0, -0.4f)), ("typeItemSpin", prizes[i].type),
                ("typeItem", prizes[i].item), ("count", prizes[i].count));
            MenuSprite("Avatar", prize, 0, 0);
        }
        MenuButton("ButtonSpin", boardGetGift, 0, -3.5f);
        Set(boardGetGift.GetComponent<BoardManager>(), ("buttonExit", MenuButton("ButtonExitGift", boardGetGift, 7.5f, 4)));
        GameObject countTimeSpin = Obj("CountTimeSpin", boardGetGift, 0, -2.5f);
        Add<CountDownTime>(countTimeSpin, ("keySaveTime", "TimeSpin"));
        Add<CountTimeSpin>(countTimeSpin, ("textCountTime", Tmp("TextCountTimeSpin", countTimeSpin)),
            ("noticeSpine", MenuSprite("NoticeSpin", buttons["ButtonGift"], 0.6f, 0.3f)));

        // The bonus map's button, off while its saved cooldown runs.
        GameObject bonusMap = MenuButton("ButtonBonusMap", ui, 7, -3);
        Add<CountDownTime>(bonusMap);
        Add<ButtonBonusMap>(bonusMap, ("image", MenuSprite("ImageBonusMap", bonusMap, 0, 0)), ("col", bonusMap.GetComponent<BoxCollider2D>()),
            ("textTime", Tmp("TextTimeBonusMap", bonusMap, "", 0, -0.6f)));
    }
}
