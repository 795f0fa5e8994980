// Stands in for the game's server: the shops, the gacha and the lucky plate (lotto).
//   openShop(id)          -> ShopUpdate([shop]); the goods are drawn again once one of ShopConfig's
//                            autoResetTime hours has passed since they were drawn. A random shop (openType 1:
//                            goblin, black market) opens only when bought for good (buyShop) or opened by
//                            chance within the hour; PlayerError when it is closed or the level is too low.
//   refreshShop(id)       -> the price of ShopResetConfig (resetPrices by today's refreshes, in its currency),
//                            new goods: PlayerUpdate<currency>, ShopUpdate([shop])
//   buyShopItem(id, uid)  -> the price in the commodity's currency, the item: PlayerUpdate<currency>,
//                            ItemAddOrUpdate, ShopUpdate([shop]) with the commodity sold out (counts 0)
//   buyShop(id)           -> ShopConfig's summonPrice in gold from a VIP of summonVipRequired or more: the shop
//                            stays open for good (status 1): PlayerUpdateGold, ShopUpdate([shop])
//   gachaSingleLoto(id)   -> free when GachaConfig allows (freeCount a day, freeCoolDown seconds since the last
//   gachaTenLoto(id)         free draw), else costOneCount/costTenCount (copper: coin, else gold); VIP of
//                            vipLvRequired (single, ten) for the mysterious box: PlayerUpdate<currency>,
//                            GachaStateUpdate, ItemAddOrUpdate/HeroAddOrUpdate, GachaResult
//   gachaGetHot()         -> GachaUpdateHot([the month's hero, the day's heroes])
//   luckPlateInfo()       -> LottoInfo(the plate's 14 slots, refreshes today)
//   luckPlateLoto()       -> one of today's free spins (LuckPlateConfig.dailyFreeCount) or a lucky coin: the
//                            slot's award, LottoResult(slot, the slot's new award, free spins left)
//   luckPlateRefresh()    -> refreshPrices by today's refreshes in gold: PlayerUpdateGold, LottoInfo
//   luckPlateBuy(n)       -> n lucky coins for coinPrice gold each: PlayerUpdateGold, ItemAddOrUpdate
// What a draw gives is not in the tables (a real server decides it); the stand-in draws the plainest awards
// the tables allow: see GachaAward and LottoSlot.
using System;
using System.Collections.Generic;

// What the shop, lotto, recharge and task handlers keep for a player beyond the wraps the client gets.
internal class ShopLedger
{
    // The server's day (days since 0001-01-01, local time) the daily counts were last reset.
    public long Day { get; set; }

    public LottoItemWrap[] Plate { get; set; }

    public int PlateRefreshes { get; set; }

    // The store orders already credited (playerRecharge).
    public List<string> Orders { get; set; } = new List<string>();

    // The achievements finished (taskReward): they leave the task list.
    public List<int> FinishedTasks { get; set; } = new List<int>();

    // The operating activity grades taken ("uid:grade").
    public List<string> ActivityAwards { get; set; } = new List<string>();
}

internal partial class Handlers
{
    const int PlateSize = 14;
    const int HotHeroes = 3;
    static readonly Random s_Dice = new Random();

    // ---- shops ----

    public void openShop(Session s, int shopID)
    {
        PlayerData p = PlayerOf(s);
        RollDay(s);
        ShopConfig conf = ShopConf(shopID);
        if (p.Player.level < conf.lvRequired) throw new InvalidOperationException(conf.name + " opens at team level " + conf.lvRequired);
        ShopWrap shop = FindShop(p, shopID);
        if (conf.openType == 1 && (shop == null || !ShopOpen(shop))) throw new InvalidOperationException(conf.name + " is closed");
        if (shop == null) shop = AddShop(p, shopID);
        if (shop.commodity.Length == 0 || LastAutoReset(conf) > shop.last_time) FillShop(p, shop, conf);
        s.Client.ShopUpdate(new[] { shop });
    }

    public void refreshShop(Session s, int shopID)
    {
        PlayerData p = PlayerOf(s);
        RollDay(s);
        ShopConfig conf = ShopConf(shopID);
        ShopWrap shop = FindShop(p, shopID);
        if (shop == null) throw new InvalidOperationException("open the shop first");
        ShopResetConfig reset = ShopResetConfig.dic[shopID];
        Spend(s, reset.awardTypes, reset.resetPrices[Math.Min(shop.refresh_daily, reset.resetPrices.Length - 1)]);
        shop.refresh_daily++;
        shop.refresh_daily_time = Now;
        FillShop(p, shop, conf);
        s.Client.ShopUpdate(new[] { shop });
    }

    public void buyShopItem(Session s, int shopID, long uid)
    {
        PlayerData p = PlayerOf(s);
        ShopWrap shop = FindShop(p, shopID);
        CommodityWrap goods = shop == null ? null : Array.Find(shop.commodity, c => c.uid == uid);
        if (goods == null || goods.counts == 0) throw new InvalidOperationException("this is sold out");
        Spend(s, goods.award_type, goods.price);
        AddItem(s, goods.item_id, goods.counts);
        goods.counts = 0;
        s.Client.ShopUpdate(new[] { shop });
    }

    public void buyShop(Session s, int shopID)
    {
        PlayerData p = PlayerOf(s);
        ShopConfig conf = ShopConf(shopID);
        if (conf.openType != 1) throw new InvalidOperationException(conf.name + " is always open");
        if (p.Player.vip < conf.summonVipRequired) throw new InvalidOperationException("VIP " + conf.summonVipRequired + " is needed");
        ShopWrap shop = FindShop(p, shopID) ?? AddShop(p, shopID);
        if (shop.status == (int)ShopProp.ShopState.forever) throw new InvalidOperationException(conf.name + " is open already");
        Spend(s, (int)PlayerProp.AwardType.GOLD, conf.summonPrice);
        shop.status = (int)ShopProp.ShopState.forever;
        FillShop(p, shop, conf);
        s.Client.ShopUpdate(new[] { shop });
    }

    static ShopConfig ShopConf(int shopID)
    {
        if (!ShopConfig.dic.ContainsKey(shopID)) throw new InvalidOperationException("no shop " + shopID);
        return ShopConfig.dic[shopID];
    }

    static ShopWrap FindShop(PlayerData p, int shopID)
    {
        return Array.Find(p.Full.shops, w => w.shop_id == shopID);
    }

    static ShopWrap AddShop(PlayerData p, int shopID)
    {
        var shop = new ShopWrap { shop_id = shopID, commodity = new CommodityWrap[0] };
        p.Full.shops = Append(p.Full.shops, shop);
        return shop;
    }

    // Open as PropMgr.IsShopOpened counts it: for good, or within the hour since it opened.
    bool ShopOpen(ShopWrap shop)
    {
        return shop.status == (int)ShopProp.ShopState.forever || Now - shop.last_time < 3600000;
    }

    // The last of ShopConfig's autoResetTime hours that has passed (UTC ms).
    long LastAutoReset(ShopConfig conf)
    {
        DateTime now = LocalTime(Now);
        DateTime last = DateTime.MinValue;
        foreach (int hour in conf.autoResetTime)
        {
            DateTime t = now.Date.AddHours(hour);
            if (t > now) t = t.AddDays(-1);
            if (t > last) last = t;
        }
        return last == DateTime.MinValue ? 0 : DateTimeUtils.GetUtcMsByDateTime(last);
    }

    // New goods: shopGoodsCount of each of the shop's ShopGoodsConfig rows, each one of the row's items
    // drawn by itemIDsWeights with that item's count, currency and price.
    void FillShop(PlayerData p, ShopWrap shop, ShopConfig conf)
    {
        var goods = new List<CommodityWrap>();
        for (int i = 0; i < conf.shopGoodsIDs.Length; i++)
        {
            ShopGoodsConfig row = ShopGoodsConfig.dic[conf.shopGoodsIDs[i]];
            for (int n = 0; n < conf.shopGoodsCount[i]; n++)
            {
                int k = Pick(row.itemIDsWeights);
                goods.Add(new CommodityWrap
                {
                    uid = p.NewUid(),
                    item_id = row.itemIDs[k],
                    award_type = row.awardTypesIDs[k],
                    counts = row.itemCounts[k],
                    price = row.priceValues[k],
                });
            }
        }
        shop.commodity = goods.ToArray();
        shop.last_time = Now;
    }

    // ---- gacha ----

    public void gachaSingleLoto(Session s, int gachaID)
    {
        Draw(s, gachaID, 1);
    }

    public void gachaTenLoto(Session s, int gachaID)
    {
        Draw(s, gachaID, 10);
    }

    public void gachaGetHot(Session s)
    {
        DateTime today = LocalTime(Now);
        var hot = new int[HotHeroes + 1];
        hot[0] = HeroConfig.arr[today.Month % HeroConfig.arr.Count].id;
        for (int i = 1; i < hot.Length; i++) hot[i] = HeroConfig.arr[(today.DayOfYear + i) % HeroConfig.arr.Count].id;
        s.Client.GachaUpdateHot(hot);
    }

    void Draw(Session s, int gachaID, int count)
    {
        PlayerData p = PlayerOf(s);
        RollDay(s);
        if (!GachaConfig.dic.ContainsKey(gachaID)) throw new InvalidOperationException("no gacha " + gachaID);
        GachaConfig conf = GachaConfig.dic[gachaID];
        int vipNeeded = conf.vipLvRequired.Length > (count == 1 ? 0 : 1) ? conf.vipLvRequired[count == 1 ? 0 : 1] : 0;
        if (p.Player.vip < vipNeeded) throw new InvalidOperationException("VIP " + vipNeeded + " is needed");
        GachaWrap state = Array.Find(p.Full.gachas, g => g.gachaID == gachaID);
        if (state == null)
        {
            state = new GachaWrap { gachaID = gachaID, isFirst = true };
            p.Full.gachas = Append(p.Full.gachas, state);
        }
        if (count == 1 && GachaFree(conf, state))
        {
            state.dailyCount++;
            state.lastTime = Now;
        }
        else
        {
            Spend(s, (int)(gachaID == (int)GachaStateProp.GachaType.copper ? PlayerProp.AwardType.COIN : PlayerProp.AwardType.GOLD),
                count == 1 ? conf.costOneCount : conf.costTenCount);
            state.isFirst = false;
        }
        s.Client.GachaStateUpdate(state);

        var items = new List<int>();
        var heroes = new List<int>();
        for (int i = 0; i < count; i++) GachaAward(gachaID, i == 9 && heroes.Count == 0, items, heroes);
        var result = new GachaResultWrap
        {
            awardTypes = new int[0],
            awardCounts = new int[0],
            awardItems = items.ToArray(),
            awardItemCounts = items.ConvertAll(id => 1).ToArray(),
            awardHeros = heroes.ToArray(),
            awardHeroExist = heroes.ConvertAll(id => GiveHero(s, id)).ToArray(),
        };
        foreach (int id in items) AddItem(s, id, 1);
        TaskProgress(s, TaskConditionDraw, count);
        s.Client.GachaResult(result);
    }

    // As TreasureFrame.IsFree counts it: a free draw left today (or no daily limit) and the cool-down over.
    bool GachaFree(GachaConfig conf, GachaWrap state)
    {
        if (conf.freeCount > 0 && state.dailyCount >= conf.freeCount) return false;
        return state.lastTime == 0 || Now - state.lastTime > conf.freeCoolDown * 1000L;
    }

    // One draw. Copper: a consumable (ItemConfig type 6, not junk), and the tenth of ten draws a soul stone
    // (TextConfig 204). Gold and mysterious: a hero one time in ten, else a soul stone; the tenth of ten draws
    // is a hero if none came before (TextConfig 205).
    void GachaAward(int gachaID, bool tenth, List<int> items, List<int> heroes)
    {
        if (gachaID == (int)GachaStateProp.GachaType.copper)
        {
            items.Add(RandomItem(tenth ? ItemTypeSoulStone : ItemTypeConsume));
        }
        else if (tenth || s_Dice.Next(10) == 0)
        {
            heroes.Add(HeroConfig.arr[s_Dice.Next(HeroConfig.arr.Count)].id);
        }
        else
        {
            items.Add(RandomItem(ItemTypeSoulStone));
        }
    }

    const int ItemTypeSoulStone = 1;
    const int ItemTypeConsume = 6;

    // An item of that ItemConfig type, junk (sold for coins, useType 2) left out.
    static int RandomItem(int type)
    {
        List<ItemConfig> pool = ItemConfig.arr.FindAll(c => c.type == type && c.useType != 2);
        return pool[s_Dice.Next(pool.Count)].id;
    }

    // Gives a hero; one the player has already becomes its soul stones (HeroConfig returnCount of
    // unlockItemID), as the client shows it. True when the player had it.
    bool GiveHero(Session s, int heroID)
    {
        PlayerData p = PlayerOf(s);
        HeroConfig conf = HeroConfig.dic[heroID];
        if (Array.Exists(p.Full.heros, h => h.hero_id == heroID))
        {
            AddItem(s, conf.unlockItemID, conf.returnCount);
            return true;
        }
        HeroWrap hero = NewHero(p, heroID);
        p.Full.heros = Append(p.Full.heros, hero);
        s.Client.HeroAddOrUpdate(new[] { hero });
        return false;
    }

    // ---- lucky plate ----

    public void luckPlateInfo(Session s)
    {
        PlayerData p = PlayerOf(s);
        RollDay(s);
        if (p.Ledger.Plate == null) p.Ledger.Plate = NewPlate();
        s.Client.LottoInfo(p.Ledger.Plate, p.Ledger.PlateRefreshes);
    }

    public void luckPlateLoto(Session s)
    {
        PlayerData p = PlayerOf(s);
        RollDay(s);
        LuckPlateConfig conf = LuckPlateConfig.arr[0];
        if (p.Ledger.Plate == null) p.Ledger.Plate = NewPlate();
        if (p.Player.freeLottoCnt > 0) p.Player.freeLottoCnt--;
        else AddItem(s, conf.coinItemID, -1);
        int idx = s_Dice.Next(PlateSize);
        LottoItemWrap won = p.Ledger.Plate[idx];
        if (won.type == LottoAward) AddAward(s, won.awardType, won.count);
        else AddItem(s, won.id, won.count);
        p.Ledger.Plate[idx] = LottoSlot();
        TaskProgress(s, TaskConditionSpin, 1);
        s.Client.LottoResult(idx, p.Ledger.Plate[idx], p.Player.freeLottoCnt);
    }

    public void luckPlateRefresh(Session s)
    {
        PlayerData p = PlayerOf(s);
        RollDay(s);
        int[] prices = LuckPlateConfig.arr[0].refreshPrices;
        Spend(s, (int)PlayerProp.AwardType.GOLD, prices[Math.Min(p.Ledger.PlateRefreshes, prices.Length - 1)]);
        p.Ledger.PlateRefreshes++;
        p.Ledger.Plate = NewPlate();
        s.Client.LottoInfo(p.Ledger.Plate, p.Ledger.PlateRefreshes);
    }

    public void luckPlateBuy(Session s, int count)
    {
        if (count <= 0) throw new InvalidOperationException("buy one lucky coin or more");
        LuckPlateConfig conf = LuckPlateConfig.arr[0];
        Spend(s, (int)PlayerProp.AwardType.GOLD, (long)conf.coinPrice * count);
        AddItem(s, conf.coinItemID, count);
    }

    // LottoItemWrap.type: an award of PlayerProp.AwardType (awardType, count) or an item (id, count).
    const int LottoAward = 1;
    const int LottoItem = 2;

    static LottoItemWrap[] NewPlate()
    {
        var plate = new LottoItemWrap[PlateSize];
        for (int i = 0; i < plate.Length; i++) plate[i] = LottoSlot();
        return plate;
    }

    // A slot: coin (1000 to 5000), gold (10 to 50), a consumable (1 to 3) or a soul stone, alike often.
    static LottoItemWrap LottoSlot()
    {
        switch (s_Dice.Next(4))
        {
            case 0: return new LottoItemWrap { type = LottoAward, awardType = (int)PlayerProp.AwardType.COIN, count = 1000 * (1 + s_Dice.Next(5)) };
            case 1: return new LottoItemWrap { type = LottoAward, awardType = (int)PlayerProp.AwardType.GOLD, count = 10 * (1 + s_Dice.Next(5)) };
            case 2: return new LottoItemWrap { type = LottoItem, id = RandomItem(ItemTypeConsume), count = 1 + s_Dice.Next(3) };
            default: return new LottoItemWrap { type = LottoItem, id = RandomItem(ItemTypeSoulStone), count = 1 };
        }
    }

    // ---- shared ----

    // Takes a price in a currency of PlayerProp.AwardType; refuses what the player cannot pay.
    void Spend(Session s, int awardType, long price)
    {
        PlayerWrap w = PlayerOf(s).Player;
        long has;
        switch ((PlayerProp.AwardType)awardType)
        {
            case PlayerProp.AwardType.GOLD: has = w.gold; break;
            case PlayerProp.AwardType.COIN: has = w.coin; break;
            case PlayerProp.AwardType.PVP_SCORE: has = w.pvpScore; break;
            case PlayerProp.AwardType.CAMP_SCORE: has = w.campScore; break;
            default: throw new NotSupportedException("nothing is paid in award type " + awardType);
        }
        if (has < price) throw new InvalidOperationException("not enough " + (PlayerProp.AwardType)awardType);
        AddAward(s, awardType, (int)-price);
    }

    // Awards of PlayerProp.AwardType and items, as a BonusWrap or BonusConfig holds them.
    void GiveBonus(Session s, int[] types, int[] counts, int[] itemIDs, int[] itemCounts)
    {
        for (int i = 0; i < types.Length; i++) AddAward(s, types[i], counts[i]);
        for (int i = 0; i < itemIDs.Length; i++) AddItem(s, itemIDs[i], itemCounts[i]);
    }

    // An index drawn by weight.
    static int Pick(int[] weights)
    {
        int total = 0;
        foreach (int w in weights) total += w;
        int roll = s_Dice.Next(Math.Max(1, total));
        for (int i = 0; i < weights.Length; i++)
        {
            roll -= weights[i];
            if (roll < 0) return i;
        }
        return weights.Length - 1;
    }

    // A new day since the daily counts were last reset: they are reset (free lotto spins, plate and shop
    // refreshes, gacha free draws, coin/vigor/SP purchases, fund bonuses, daily tasks), and a month card
    // pays its day (GoldStoreConfig's month card: 100 gold a day). True if so.
    bool NewDay(PlayerData p)
    {
        long today = LocalTime(Now).Date.Ticks / TimeSpan.TicksPerDay;
        if (p.Ledger.Day == today) return false;
        p.Ledger.Day = today;
        PlayerWrap w = p.Player;
        w.freeLottoCnt = LuckPlateConfig.arr[0].dailyFreeCount;
        w.coinDaily = 0;
        w.vigorDaily = 0;
        w.spDaily = 0;
        if (w.monthCard > 0)
        {
            w.monthCard--;
            w.gold += MonthCardDailyGold;
        }
        p.Ledger.PlateRefreshes = 0;
        foreach (ShopWrap shop in p.Full.shops) shop.refresh_daily = 0;
        foreach (GachaWrap g in p.Full.gachas) g.dailyCount = 0;
        foreach (FundWrap f in p.Full.funds) f.gotten = false;
        ResetDailyTasks(p);
        return true;
    }

    // NewDay in a session: the client clears its daily counts too (PlayerResetDaily) and gets the daily tasks
    // and the month card's day.
    void RollDay(Session s)
    {
        PlayerData p = PlayerOf(s);
        int monthCard = p.Player.monthCard;
        if (!NewDay(p)) return;
        s.Client.PlayerResetDaily();
        if (p.Player.monthCard != monthCard)
        {
            s.Client.PlayerUpdateGold(p.Player.gold);
            s.Client.PlayerUpdateMonthCard(p.Player.monthCard);
        }
        TaskWrap[] daily = Array.FindAll(p.Full.tasks, t => TaskConfig.dic[t.taskID].type != TaskTypeCommon);
        if (daily.Length > 0) s.Client.TaskAddOrUpdate(daily);
    }
}
