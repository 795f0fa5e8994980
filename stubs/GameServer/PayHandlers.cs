// Stands in for the game's server: what the player buys with gold or money.
//   buyCoin()             -> VIPConfig coinCount times a day, PurchaseConfig goldFinger gold (by today's
//                            count): PlayerUpdateGold, PlayerUpdateCoin, PlayerDailyCoin, BuyCoinSuc(coin, crit)
//   buyEnergy()           -> VIPConfig vigorCount times a day, PurchaseConfig energyPrice gold, 120 vigor
//                            (TextConfig 2000): PlayerUpdateGold, PlayerUpdateVigor, PlayerDailyVigor
//   buySp()               -> PurchaseConfig skillPointPrice gold, SP filled up to PlayerInitConfig spLimit (as
//                            far as PlayerProp.SP counts it): PlayerUpdateGold, PlayerUpdateSP, PlayerDailySP;
//                            PlayerError when SP is full
//   playerRecharge(wrap)  -> a store order the billing SDK reported paid (payOrders: its callback, whose
//                            signData names the pack and the order), credited once: the pack's gold
//                            (GoldStoreConfig price at RechargeFrame's gold rate, a first top-up with its bonus),
//                            the gold as VIP exp, a month card's 30 days, the pack's fund (FundConfig of the
//                            same number) on its first top-up: PlayerRechargeResp(pack, 0, 1), PlayerUpdateVIP,
//                            PlayerUpdateGold [, PlayerUpdateMonthCard] [, FundAddOrUpdate] (a month card also
//                            pays 100 gold on each of the next 30 days: NewDay);
//                            PlayerRechargeResp(pack, 2, 0) for a first top-up bought before, (pack, 4, 0) for an
//                            order that is not paid, not for this pack or credited before
//   playerGetFundBonus()  -> each fund with days left and today's bonus not taken: its bonus (BonusConfig
//                            300 + fund id): the awards, FundGetBouns(bonuses), FundAddOrUpdate(funds);
//                            PlayerError when there is none
using System;
using System.Collections.Generic;
using System.Text.Json;

internal partial class Handlers
{
    // RechargeFrame's rates (the client's defaults; the stand-in never sends PlayerUpdateRechargeRate).
    const int GoldPerMoney = 10;
    const int FirstTopUpBonusRate = 10;
    const int MonthCardDays = 30;
    const int MonthCardDailyGold = 100;
    const int FundDays = 30;
    const int FundBonusBase = 300;
    const int VigorBought = 120;
    const int MakeCoinBase = 10000;
    const int MakeCoinPerLevel = 500;

    public void buyCoin(Session s)
    {
        PlayerWrap w = PlayerOf(s).Player;
        RollDay(s);
        if (w.coinDaily >= VIPConfig.dic[w.vip].coinCount) throw new InvalidOperationException("no coin making left today");
        Spend(s, (int)PlayerProp.AwardType.GOLD, Purchase(w.coinDaily).goldFinger);
        int crit = s_Dice.Next(5) == 0 ? 2 : 1;
        int coin = (MakeCoinBase + MakeCoinPerLevel * (w.level - 1)) * crit;
        AddAward(s, (int)PlayerProp.AwardType.COIN, coin);
        w.coinDaily++;
        w.coinDailyTime = Now;
        s.Client.PlayerDailyCoin(w.coinDaily, w.coinDailyTime);
        TaskProgress(s, TaskConditionMakeCoin, 1);
        s.Client.BuyCoinSuc(coin, crit);
    }

    public void buyEnergy(Session s)
    {
        PlayerWrap w = PlayerOf(s).Player;
        RollDay(s);
        if (w.vigorDaily >= VIPConfig.dic[w.vip].vigorCount) throw new InvalidOperationException("no vigor purchase left today");
        Spend(s, (int)PlayerProp.AwardType.GOLD, Purchase(w.vigorDaily).energyPrice);
        AddAward(s, (int)PlayerProp.AwardType.VIGOR, VigorBought);
        w.vigorDaily++;
        w.vigorDailyTime = Now;
        s.Client.PlayerDailyVigor(w.vigorDaily, w.vigorDailyTime);
    }

    public void buySp(Session s)
    {
        PlayerWrap w = PlayerOf(s).Player;
        RollDay(s);
        SettleSP(w);
        int missing = PlayerInitConfig.arr[0].spLimit - w.sp;
        if (missing <= 0) throw new InvalidOperationException("skill points are full");
        Spend(s, (int)PlayerProp.AwardType.GOLD, Purchase(w.spDaily).skillPointPrice);
        AddAward(s, (int)PlayerProp.AwardType.SP, missing);
        w.spDaily++;
        w.spDailyTime = Now;
        s.Client.PlayerDailySP(w.spDaily, w.spDailyTime);
    }

    // The price row for the count-th purchase of the day (the last row for every later one).
    static PurchaseConfig Purchase(int count)
    {
        return PurchaseConfig.dic[Math.Min(count, PurchaseConfig.arr.Count - 1)];
    }

    public void playerRecharge(Session s, RechargeWrap wrap)
    {
        PlayerData p = PlayerOf(s);
        int id = wrap.goldStoreID;
        string order = PaidOrder(wrap.payOrders, id);
        if (!GoldStoreConfig.dic.ContainsKey(id) || order == null || p.Ledger.Orders.Contains(order))
        {
            s.Client.PlayerRechargeResp(id, 4, 0);
            return;
        }
        GoldStoreConfig conf = GoldStoreConfig.dic[id];
        int index = Array.IndexOf(p.Full.rechargedIDs, id);
        if (conf.isFirstCharge && index >= 0 && p.Full.rechargedAmounts[index] > 0)
        {
            s.Client.PlayerRechargeResp(id, 2, 0);
            return;
        }
        p.Ledger.Orders.Add(order);
        if (index < 0)
        {
            p.Full.rechargedIDs = Append(p.Full.rechargedIDs, id);
            p.Full.rechargedAmounts = Append(p.Full.rechargedAmounts, 0);
            index = p.Full.rechargedIDs.Length - 1;
        }
        p.Full.rechargedAmounts[index]++;

        int gold = conf.isCent ? conf.price * GoldPerMoney / 100 : conf.price * GoldPerMoney;
        int bonus = conf.isFirstCharge && !conf.isRegular && Array.IndexOf(conf.bonusTypes, (int)PlayerProp.AwardType.GOLD) >= 0
            ? (conf.isCent ? conf.price / 100 : conf.price) * FirstTopUpBonusRate : 0;
        s.Client.PlayerRechargeResp(id, 0, 1);
        AddAward(s, (int)PlayerProp.AwardType.VIP_EXP, gold);
        AddAward(s, (int)PlayerProp.AwardType.GOLD, gold + bonus);
        if (conf.isMonthCard)
        {
            p.Player.monthCard += MonthCardDays;
            s.Client.PlayerUpdateMonthCard(p.Player.monthCard);
        }
        GoldStoreConfig pack = conf.isFirstCharge ? GoldStoreConfig.arr.Find(c => c.firstChargeID == id) : null;
        int fundID = pack != null ? pack.id : 0;
        if (FundConfig.dic.ContainsKey(fundID))
        {
            FundWrap fund = Array.Find(p.Full.funds, f => f.id == fundID);
            if (fund == null)
            {
                fund = new FundWrap { id = fundID };
                p.Full.funds = Append(p.Full.funds, fund);
            }
            fund.remain += FundDays;
            s.Client.FundAddOrUpdate(new[] { fund });
        }
    }

    // The order id of a billing callback that reports the pack paid ({"result":"success","signData":
    // "{...\"orderId\":...,\"productId\":\"<pack>\"...}"}), or null.
    static string PaidOrder(string payOrders, int goldStoreID)
    {
        try
        {
            using (JsonDocument callback = JsonDocument.Parse(payOrders))
            {
                if (callback.RootElement.GetProperty("result").GetString() != "success") return null;
                using (JsonDocument purchase = JsonDocument.Parse(callback.RootElement.GetProperty("signData").GetString()))
                {
                    if (purchase.RootElement.GetProperty("productId").GetString() != goldStoreID.ToString()) return null;
                    return purchase.RootElement.GetProperty("orderId").GetString();
                }
            }
        }
        catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException)
        {
            return null;
        }
    }

    public void playerGetFundBonus(Session s)
    {
        PlayerData p = PlayerOf(s);
        RollDay(s);
        FundWrap[] due = Array.FindAll(p.Full.funds, f => f.remain > 0 && !f.gotten);
        if (due.Length == 0) throw new InvalidOperationException("no fund bonus to collect today");
        var bonuses = new List<BonusWrap>();
        foreach (FundWrap fund in due)
        {
            BonusConfig b = BonusConfig.dic[FundBonusBase + fund.id];
            GiveBonus(s, b.awardIDs, b.awardCounts, b.itemIDs, b.itemCounts);
            bonuses.Add(new BonusWrap { bonusTypes = b.awardIDs, bonusCounts = b.awardCounts, itemIDs = b.itemIDs, itemCounts = b.itemCounts, heroIDs = new int[0] });
            fund.remain--;
            fund.gotten = true;
        }
        s.Client.FundGetBouns(bonuses.ToArray());
        s.Client.FundAddOrUpdate(due);
    }
}
