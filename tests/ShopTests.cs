/*
 * Plays the shops, the treasure draws, the lucky wheel, coin making, vigor and SP purchases,
 * top-ups and funds end to end, checking client state (App.Prop), labels and the server's stored
 * PlayerData. LoginWith edits a fresh account's server copy and logs in again so the client loads
 * the change. Relogin also syncs the clock, so the timers shown follow server time. Open clicks a
 * hall button and waits for the typed frame to load; Wait fails the test with "timed out" when
 * StepUntil gives up. ToastAfter clears the error label before acting, and direct Remote calls
 * check the server's own refusals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The shops, the treasure (gacha), the lucky wheel, coin making, vigor and SP, top-up and funds,
// played as a player plays them: the hall's buttons, the frames, the client's own network code and the game
// server stand-in in-process (GameSession). A test gives its new player what it needs on the server's copy
// and logs in again, as the server would have it at the next login.
[Collection("engine")]
public class ShopTests
{
    static GameServer Server { get { return GameSession.Server; } }

    internal static PlayerData Player(string account)
    {
        // The record is looked up by AndroidSdk.UserId(account), the same key the client's login
        // uses.
        return Server.Store.Find(AndroidSdk.UserId(account), true);
    }

    // A new account whose server copy `setup` changes before it logs in again.
    internal static string LoginWith(Action<PlayerData> setup)
    {
        string account = GameSession.LoginNewAccount();
        // setup changes the server copy after the first login. The client does not see the change
        // until Relogin.
        setup(Player(account));
        Relogin(account);
        return account;
    }

    // Logs the account in again, and takes the server's time as the client's heartbeat does (its clock starts
    // from the machine's, not in the game's time zone), for the timers the frames show.
    internal static void Relogin(string account)
    {
        GameSession.Login(account);
        // Server time is read before the sync request, and the wait requires the client clock to
        // come within 5 seconds of it.
        long now = Server.Now();
        App.RPC.Remote.playerSyncTime();
        Wait(() => Math.Abs(App.Clock.LocalUTCMillis - now) < 5000);
    }

    // A hall button, then frames until the frame is shown.
    internal static T Open<T>(string hallButton, FrameID id) where T : BaseFrame
    {
        GameSession.Click(hallButton);
        // The `is T` check covers both a missing frame and a wrong type before the cast, and
        // Loaded must also be true.
        Wait(() => App.UI.GetActivedFrame(id) is T && ((T)App.UI.GetActivedFrame(id)).Loaded);
        return (T)App.UI.GetActivedFrame(id);
    }

    internal static void Wait(Func<bool> done)
    {
        Assert.True(GameSession.StepUntil(done), "timed out");
    }

    internal static string Message { get { return GameSession.Label("MsgFrame/Offset/LabDescLabel"); } }

    internal static string Toast { get { return GameSession.Label("NGUIRoot/ErrorMsg/Label"); } }

    // The error toast (App.UI.ErrorMsg) that `act` brings up: its text once it changed.
    internal static string ToastAfter(Action act)
    {
        // The label is emptied first; a toast left over from an earlier step would otherwise end
        // the wait at once and its stale text would be returned.
        GameSession.Shown("NGUIRoot/ErrorMsg/Label").GetComponent<UILabel>().text = string.Empty;
        act();
        Wait(() => !string.IsNullOrEmpty(Toast));
        return Toast;
    }

    // The draw's result, closed once its animation is over (TreasureFrame takes no touch before); a new
    // hero is shown on its way (HeroShowFrame: the card, the hero, OK).
    static void CloseResult()
    {
        Wait(() => GameSession.Shown("result/buttonConfirm") != null);
        // Each step does one of three things. If the hero-show frame is up, it clicks that frame's
        // confirm button, or its background when no button is shown, and keeps waiting. If the
        // result confirm button is gone, the wait ends. Otherwise it clicks that confirm button
        // and keeps waiting.
        Wait(() =>
        {
            if (App.UI.GetActivedFrame(FrameID.HERO_SHOW_FRAME) != null)
            {
                GameSession.Click(GameSession.Shown("heroShowObj/btn_confirmListener") != null ? "heroShowObj/btn_confirmListener" : "HeroShowFrame/bgListener");
                return false;
            }
            if (GameSession.Shown("result/buttonConfirm") == null) return true;
            GameSession.Click("result/buttonConfirm");
            return false;
        });
    }

    static int Count(int itemID)
    {
        ItemProp item = App.Prop.GetItemByID(itemID);
        // An item the player does not own counts as 0.
        return item != null ? item.Count : 0;
    }

    [Fact]
    public void ShopSellsItsGoodsThroughTheBuyHint()
    {
        string account = LoginWith(p => p.Player.coin = 20000);
        Open<ShopFrame>("BtnShopListener", FrameID.SHOP_FRAME);
        Wait(() => GameSession.Shown("items/grid/00") != null);

        ShopProp shop = App.Prop.Shop[ShopProp.ShopType.normal];
        ShopConfig conf = ShopConfig.dic[1];
        // The shop holds as many goods as the config's per-slot counts add up to.
        Assert.Equal(conf.shopGoodsCount.Sum(), shop.Items.Count);
        CommodityProp goods = shop.Items[0];
        ShopGoodsConfig row = ShopGoodsConfig.dic[conf.shopGoodsIDs[0]];
        // The goods' position in the row's itemIDs array selects the count, price and award type
        // at the same index.
        int k = Array.IndexOf(row.itemIDs, goods.ItemID);
        Assert.Equal(new[] { row.itemCounts[k], row.priceValues[k], row.awardTypesIDs[k] }, new[] { goods.Counts, goods.Price, (int)goods.AwardType });
        Assert.Equal(goods.Price.ToString(), GameSession.Label("ShopFrame/items/grid/00/labelGoldNum"));
        Assert.Equal("Tom", GameSession.Label("ShopFrame/back/labelOwnerNameLeft"));

        GameSession.Click("items/grid/00");
        Wait(() => GameSession.Label("BuyHintFrame/Main/NameLabel") == ItemConfig.dic[goods.ItemID].name);
        Assert.Equal("Quantity: [3e7aff]" + goods.Counts, GameSession.Label("BuyHintFrame/Main/BuyCountLabel"));
        GameSession.Click("BtnBuyListener");
        // A count of 0 marks the first goods as sold out, which the sold-out sprite below
        // confirms.
        Wait(() => App.Prop.Shop[ShopProp.ShopType.normal].Items[0].Counts == 0);

        // The coin price is taken from the 20000 start, and the server copy must agree with the
        // client.
        Assert.Equal(20000 - goods.Price, App.Prop.Player.Coin);
        Assert.Equal(App.Prop.Player.Coin, Player(account).Player.coin);
        Assert.Equal(goods.Counts, Count(goods.ItemID));
        Assert.NotNull(GameSession.Shown("items/grid/00/sprSoldOut"));
        Wait(() => App.UI.GetActivedFrame(FrameID.BUY_HINT_FRAME) == null);
    }

    [Fact]
    public void ShopRefreshCostsMoreWithEachRefreshOfTheDay()
    {
        string account = LoginWith(p => p.Player.gold = 100);
        Open<ShopFrame>("BtnShopListener", FrameID.SHOP_FRAME);
        Wait(() => App.Prop.Shop.ContainsKey(ShopProp.ShopType.normal));
        // resetPrices is indexed by the day's refresh count. With 100 gold, two refreshes leave
        // 100 - prices[0] - prices[1].
        int[] prices = ShopResetConfig.dic[1].resetPrices;

        foreach (int price in prices.Take(2))
        {
            long gold = App.Prop.Player.Gold;
            int used = App.Prop.Shop[ShopProp.ShopType.normal].UsedFreshTime;
            long[] before = App.Prop.Shop[ShopProp.ShopType.normal].Items.Select(c => c.UID).ToArray();
            GameSession.Click("back/eventButtonFresh");
            Assert.Equal("Refresh the goods for " + price + " gold?", GameSession.Label("ShopFrame/tip/labelTip"));
            GameSession.Click("tip/eventButtonFresh");
            // The wait is on UsedFreshTime going up by one, which shows the server handled the
            // refresh.
            Wait(() => App.Prop.Shop[ShopProp.ShopType.normal].UsedFreshTime == used + 1);
            Assert.Equal(gold - price, App.Prop.Player.Gold);
            // No UID from before the refresh may survive it, so every item in the shop must be
            // new.
            Assert.Empty(App.Prop.Shop[ShopProp.ShopType.normal].Items.Select(c => c.UID).Intersect(before));
        }
        Assert.Equal(100 - prices[0] - prices[1], Player(account).Player.gold);
    }

    [Fact]
    public void ShopRefusesWhatThePlayerCannotPay()
    {
        string account = LoginWith(p => { });
        Open<ShopFrame>("BtnShopListener", FrameID.SHOP_FRAME);
        Wait(() => GameSession.Shown("items/grid/00") != null);

        // Coin goods without coin: the coin-lack question, nothing bought.
        GameSession.Click("items/grid/00");
        Wait(() => App.UI.GetActivedFrame(FrameID.BUY_HINT_FRAME) != null);
        GameSession.Click("BtnBuyListener");
        Wait(() => Message == TextConfig.dic[500].value);
        GameSession.Click("BtnNoListener");

        // A refresh without gold: the gold-lack question.
        GameSession.Click("back/eventButtonFresh");
        GameSession.Click("tip/eventButtonFresh");
        Wait(() => Message == TextConfig.dic[501].value);
        GameSession.Click("BtnNoListener");

        GameSession.Step(0.5f);
        // The server copy shows no refresh recorded, every commodity still in stock and no items
        // gained.
        ShopWrap shop = Player(account).Full.shops.Single(s => s.shop_id == 1);
        Assert.Equal(0, shop.refresh_daily);
        Assert.All(shop.commodity, c => Assert.True(c.counts > 0));
        Assert.DoesNotContain(Player(account).Full.items, i => i.itemCount > 0);

        // The server refuses too, and says why.
        Assert.Equal("not enough COIN", ToastAfter(() => App.RPC.Remote.buyShopItem(1, shop.commodity[0].uid)));
    }

    [Fact]
    public void ArenaShopSellsForArenaPointsFromItsLevel()
    {
        // As the arena screen opens it (HallFrame.ActiveFrame(new ShopData(abattoir))): below the shop's level
        // the server refuses.
        string account = LoginWith(p => p.Player.pvpScore = 500);
        ShopConfig conf = ShopConfig.dic[(int)ShopProp.ShopType.abattoir];
        // Below the shop's lvRequired the server's toast names the shop and the level it needs.
        Assert.Equal(conf.name + " opens at team level " + conf.lvRequired, ToastAfter(() => HallFrame.ActiveFrame(new ShopData(ShopProp.ShopType.abattoir))));

        // The level is raised on the server copy only, then logged in again.
        Player(account).Player.level = conf.lvRequired;
        Relogin(account);
        HallFrame.ActiveFrame(new ShopData(ShopProp.ShopType.abattoir));
        Wait(() => GameSession.Shown("items/grid/00") != null && GameSession.Label("ShopFrame/back/labelOwnerNameLeft") == "Arena");
        // The arena shop's currency label shows the 500 arena points set at login.
        Assert.Equal("500", GameSession.Label("ShopFrame/rightTop/goldNum"));
        CommodityProp goods = App.Prop.Shop[ShopProp.ShopType.abattoir].Items[0];
        Assert.Equal(PlayerProp.AwardType.PVP_SCORE, goods.AwardType);

        GameSession.Click("items/grid/00");
        Wait(() => App.UI.GetActivedFrame(FrameID.BUY_HINT_FRAME) != null && GameSession.Label("BuyHintFrame/Main/BuyPriceLabel") == goods.Price.ToString());
        GameSession.Click("BtnBuyListener");
        // The price is taken from the arena points, not from coin.
        Wait(() => App.Prop.Player.PVPScore == 500 - goods.Price);
        Assert.Equal((500 - goods.Price).ToString(), GameSession.Label("ShopFrame/rightTop/goldNum"));
        Assert.Equal(goods.Counts, Count(goods.ItemID));
    }

    [Fact]
    public void RandomShopIsBoughtForGoodWhenTheVipLevelAllowsIt()
    {
        string account = LoginWith(p =>
        {
            p.Player.vip = 3;
            // The VIP exp is set 10 short of VIP 4, so a single pack's exp lifts the player to
            // level 4.
            p.Player.vipExp = VIPConfig.dic[4].expRequired - 10;
            p.Player.gold = 600;
        });
        Assert.False(App.Prop.IsShopOpened(ShopProp.ShopType.goblin));

        // Below the VIP level the server refuses.
        Assert.Equal("VIP " + ShopConfig.dic[2].summonVipRequired + " is needed", ToastAfter(() => App.RPC.Remote.buyShop(2)));
        Assert.Equal(600, Player(account).Player.gold);

        // A top-up lifts the player to VIP 4: the game offers the goblin merchant for good.
        Open<RechargeFrame>("BtnRechargeListener", FrameID.RECHARGE_FRAME);
        // PayNext makes the next payment succeed; the top-up test shows it is back to false after
        // one payment.
        AndroidSdk.PayNext = true;
        GameSession.Click("RechargeGridGrid/00");
        string offer = string.Format(TextConfig.dic[380].value, ShopConfig.dic[2].summonPrice, ShopConfig.dic[2].name);
        Wait(() => App.Prop.Player.VIP == 4 && Message == offer);
        GameSession.Click("BtnYesListener");
        Wait(() => App.Prop.IsShopOpened(ShopProp.ShopType.goblin));

        Assert.Equal(ShopProp.ShopState.forever, App.Prop.Shop[ShopProp.ShopType.goblin].ShopStatus);
        // The first top-up of pack 00 adds 120 gold, then the goblin shop's summon price is taken,
        // so the gold is 600 + 120 - summonPrice.
        Assert.Equal(600 + 120 - ShopConfig.dic[2].summonPrice, App.Prop.Player.Gold);
        GameSession.Click("TopObj/BtnBackListener");
        Open<ShopFrame>("BtnGoblinShopListener", FrameID.SHOP_FRAME);
        // The wait checks both the goblin shop's owner name and that a fourth goods slot (03) is
        // shown.
        Wait(() => GameSession.Label("ShopFrame/back/labelOwnerNameLeft") == "Grizzle" && GameSession.Shown("items/grid/03") != null);
        Assert.Equal(App.Prop.Player.Gold.ToString(), GameSession.Label("ShopFrame/rightTop/goldNum"));
    }

    [Fact]
    public void TreasureGivesTheFreeCopperDrawThenChargesCoin()
    {
        string account = LoginWith(p => p.Player.coin = 15000);
        // The hint sprite must be shown before any draw is made.
        Assert.NotNull(GameSession.Shown("BtnTreasureListener/TreasureHintSprite"));   // the hall's "!": a free draw waits
        Open<TreasureFrame>("BtnTreasureListener", FrameID.TREASURE_FRAME);
        // Text entry 208 is the label shown while a free draw is available.
        Wait(() => GameSession.Label("copper/buttonBuyOne/labelSinglePayNum") == TextConfig.dic[208].value);
        int items = App.Prop.Items.Sum(i => i.Count);

        GameSession.Click("copper/buttonBuyOne");
        // The free draw adds one item and leaves the coin at 15000.
        Wait(() => GameSession.Shown("result/buttonConfirm") != null && App.Prop.Items.Sum(i => i.Count) == items + 1);
        Assert.Equal(15000, App.Prop.Player.Coin);
        Assert.Equal(1, App.Prop.GachaState[GachaStateProp.GachaType.copper].UsedFreeCount);
        // After one of five daily free draws, the tip reads "4/5".
        Assert.Equal(TextConfig.dic[202].value + "4/5", GameSession.Label("TreasureFrame/copper/labelTip"));
        // The label starts with "Free in 00:09:", showing a cool-down under ten minutes has begun.
        Assert.StartsWith("Free in 00:09:", GameSession.Label("copper/buttonBuyOne/labelBuyOneLeftTime"));
        // A copper draw advances task 204 and not task 207; the lucky wheel test shows the
        // reverse.
        Assert.Equal(1, Player(account).Full.tasks.Single(t => t.taskID == 204).progress);
        Assert.Equal(0, Player(account).Full.tasks.Single(t => t.taskID == 207).progress);

        // The cool-down runs: the next draw costs costOneCount coin.
        CloseResult();
        GameSession.Click("copper/buttonBuyOne");
        // With the cool-down running, the second draw costs costOneCount coin, and UsedFreeCount
        // stays at 1.
        Wait(() => App.Prop.Player.Coin == 15000 - GachaConfig.dic[1].costOneCount && App.Prop.Items.Sum(i => i.Count) == items + 2);
        Assert.Equal(1, App.Prop.GachaState[GachaStateProp.GachaType.copper].UsedFreeCount);

        // Not enough coin for a third: the coin-lack question.
        CloseResult();
        GameSession.Click("copper/buttonBuyOne");
        Wait(() => Message == TextConfig.dic[500].value);
        GameSession.Click("BtnNoListener");

        // Back to the hall, as the shop's Back goes.
        GameSession.Click("TreasureFrame/back/eventButtonBack");
        Wait(() => App.UI.GetActivedFrame(FrameID.TREASURE_FRAME) == null && GameSession.Shown("BtnTreasureListener") != null);
    }

    [Fact]
    public void GachaFreeDrawsFollowTheCoolDownAndTheDailyCount()
    {
        long now = Server.Now();
        GachaConfig copper = GachaConfig.dic[1];
        // The cool-down just over, one free draw left today.
        string account = LoginWith(p => p.Full.gachas = new[]
        {
            new GachaWrap { gachaID = 1, dailyCount = copper.freeCount - 1, lastTime = now - copper.freeCoolDown * 1000L - 1000, isFirst = false },
        });
        Open<TreasureFrame>("BtnTreasureListener", FrameID.TREASURE_FRAME);
        Wait(() => GameSession.Label("copper/buttonBuyOne/labelSinglePayNum") == TextConfig.dic[208].value);
        GameSession.Click("copper/buttonBuyOne");
        // The draw uses the last free count while the coin stays at 0.
        Wait(() => App.Prop.GachaState[GachaStateProp.GachaType.copper].UsedFreeCount == copper.freeCount);
        Assert.Equal(0, App.Prop.Player.Coin);
        CloseResult();

        // None left today: no free draw even once the cool-down is over, and the server charges.
        Player(account).Full.gachas[0].lastTime = now - copper.freeCoolDown * 1000L - 1000;
        Player(account).Player.coin = copper.costOneCount;
        Relogin(account);
        Open<TreasureFrame>("BtnTreasureListener", FrameID.TREASURE_FRAME);
        Wait(() => GameSession.Label("TreasureFrame/copper/labelTip") == TextConfig.dic[209].value);
        GameSession.Click("copper/buttonBuyOne");
        Wait(() => App.Prop.Player.Coin == 0);
        CloseResult();

        // The gold box: one free draw a day (freeCount 0, a day's cool-down); ten draws hold a hero.
        Player(account).Player.gold = GachaConfig.dic[2].costTenCount;
        Relogin(account);
        Open<TreasureFrame>("BtnTreasureListener", FrameID.TREASURE_FRAME);
        int heroes = App.Prop.Heros.Count;
        int stones = App.Prop.Items.Where(i => i.Conf.type == 1).Sum(i => i.Count);
        GameSession.Click("golden/buttonBuyTen");
        // Heroes plus items whose Conf.type is 1 must grow by at least ten.
        Wait(() => App.Prop.Player.Gold == 0 && App.Prop.Heros.Count + App.Prop.Items.Where(i => i.Conf.type == 1).Sum(i => i.Count) > heroes + stones + 9);
        // The single-draw label still shows text entry 208, so the ten-draw did not use up the
        // gold box's free draw.
        Assert.Equal(TextConfig.dic[208].value, GameSession.Label("golden/buttonBuyOne/labelSinglePayNum"));
        CloseResult();
    }

    [Fact]
    public void MysteriousBoxNeedsItsVipLevels()
    {
        LoginWith(p => p.Player.vip = 4);
        Open<TreasureFrame>("BtnTreasureListener", FrameID.TREASURE_FRAME);
        // At VIP 4 the mysterious box's ten-draw button is not shown.
        Assert.Null(GameSession.Shown("mysterious/buttonBuyTen"));

        string account = LoginWith(p => p.Player.vip = GachaConfig.dic[3].vipLvRequired[0]);
        Open<TreasureFrame>("BtnTreasureListener", FrameID.TREASURE_FRAME);
        GameSession.Click("mysterious/buttonBuyTen");
        // At vipLvRequired[0] the button is shown, but the ten-draw asks for vipLvRequired[1]. The
        // server records no draw.
        Wait(() => Message == "Vip" + GachaConfig.dic[3].vipLvRequired[1] + TextConfig.dic[10058].value);
        GameSession.Click("BtnOkListener");
        Assert.Empty(Player(account).Full.gachas);
    }

    [Fact]
    public void LuckyWheelSpinsFreeOnceADayThenWithLuckyCoins()
    {
        string account = LoginWith(p => p.Player.gold = 2 * LuckPlateConfig.arr[0].coinPrice);
        LuckPlateConfig conf = LuckPlateConfig.arr[0];
        Open<LottoFrame>("BtnLottoListener", FrameID.LOTTO_FRAME);
        Wait(() => GameSession.Shown("Plate/13") != null);
        // The player starts with the config's full daily free count.
        Assert.Equal(conf.dailyFreeCount, App.Prop.Player.FreeLottoCnt);
        Assert.Equal("Free (1 left)", GameSession.Label("Price/lotto_priceLabel"));

        GameSession.Click("btn_lottoOnceListener");
        Wait(() => App.Prop.Player.FreeLottoCnt == 0 && GameSession.Label("AwardHintFrame/TitleLabel") == TextConfig.dic[2400].value);
        GameSession.Click("AwardHintFrame/BtnBackListener");
        // The wheel spin advances task 207 and not task 204.
        Assert.Equal(new[] { 0, 1 }, Player(account).Full.tasks.Where(t => t.taskID == 204 || t.taskID == 207).OrderBy(t => t.taskID).Select(t => t.progress));

        // No free spin and no lucky coin: the buy panel; two coins for their gold.
        GameSession.Step(0.5f);
        int coins = Count(conf.coinItemID);
        // With no lucky coin, spinning shows toast 9106 and opens the buy panel. With coins, the
        // add button opens it instead. Either way the wait below expects the panel.
        if (coins == 0)
        {
            Assert.Equal(TextConfig.dic[9106].value, ToastAfter(() => GameSession.Click("btn_lottoOnceListener")));
        }
        else
        {
            GameSession.Click("BtnAddLuckyCoinListener");
        }
        Wait(() => GameSession.Shown("BuyRootObj/Main/BtnConfirmListener") != null);
        Assert.Equal("1", GameSession.Label("SaleCountLabel"));
        GameSession.Click("BtnAddListener");
        Assert.Equal("2", GameSession.Label("SaleCountLabel"));
        // Two coins cost 2 * coinPrice, which uses all the gold set at login.
        Assert.Equal((2 * conf.coinPrice).ToString(), GameSession.Label("LabTotalPriceLabel"));
        long gold = App.Prop.Player.Gold;
        GameSession.Click("BtnConfirmListener");
        Wait(() => Count(conf.coinItemID) == coins + 2 && App.Prop.Player.Gold == gold - 2 * conf.coinPrice);

        // A spin with a lucky coin: the prize's award again.
        Wait(() => App.UI.GetActivedFrame(FrameID.AWARD_HINT_FRAME) == null);
        GameSession.Click("btn_lottoOnceListener");
        Wait(() => App.UI.GetActivedFrame(FrameID.AWARD_HINT_FRAME) != null);
        // The server's free count stays at 0, so this spin was paid with a lucky coin.
        Assert.Equal(0, Player(account).Player.freeLottoCnt);

        // A new day gives the free spin again.
        Player(account).Ledger.Day--;
        Relogin(account);
        Assert.Equal(conf.dailyFreeCount, App.Prop.Player.FreeLottoCnt);
    }

    [Fact]
    public void MakingCoinsCostsGoldTheVipLevelsTimesADay()
    {
        string account = LoginWith(p => p.Player.gold = 100);
        Open<MakeCoinFrame>("BtnMakeCoinListener", FrameID.MAKE_COIN_FRAME);
        // VIP 0 allows VIPConfig.dic[0].coinCount makes a day.
        Assert.Equal("Made today: 0/" + VIPConfig.dic[0].coinCount, GameSession.Label("LabDailyLabel"));
        Assert.Equal(PurchaseConfig.dic[0].goldFinger.ToString(), GameSession.Label("LabGoldLabel"));

        GameSession.Click("BtnUseListener");
        Wait(() => App.Prop.Player.DailyCoin == 1 && GameSession.Label("LabGetLabel").Length > 0);
        // The label is read as "+N ...", and N is its first token without the plus sign.
        int made = int.Parse(GameSession.Label("LabGetLabel").Split(' ')[0].TrimStart('+'));
        Assert.Contains(made, new[] { 10000, 20000 });
        Assert.Equal(made, App.Prop.Player.Coin);
        Assert.Equal(100 - PurchaseConfig.dic[0].goldFinger, App.Prop.Player.Gold);
        Assert.Equal("Made today: 1/" + VIPConfig.dic[0].coinCount, GameSession.Label("LabDailyLabel"));

        // The day's count used up: the VIP question, nothing made.
        Player(account).Player.coinDaily = VIPConfig.dic[0].coinCount;
        Relogin(account);
        Open<MakeCoinFrame>("BtnMakeCoinListener", FrameID.MAKE_COIN_FRAME);
        GameSession.Click("BtnUseListener");
        Wait(() => Message == TextConfig.dic[9113].value);
        GameSession.Click("BtnNoListener");
        // The coin on the server is still the first make's amount.
        Assert.Equal(made, Player(account).Player.coin);
    }

    [Fact]
    public void VigorAndSpAreBoughtForGold()
    {
        string account = LoginWith(p =>
        {
            p.Player.gold = 200;
            p.Player.sp = 0;
            // SP is set to 0 with lastSPTime now, so no SP regenerates before the purchase.
            p.Player.lastSPTime = Server.Now();
        });
        int vigor = App.Prop.Player.Vigor;

        App.RPC.Remote.buyEnergy();
        Wait(() => App.Prop.Player.DailyVigor == 1);
        // Each vigor purchase adds 120. The price is looked up by the day's purchase count: dic[0]
        // first, then dic[1].
        Assert.Equal(vigor + 120, App.Prop.Player.Vigor);
        Assert.Equal(200 - PurchaseConfig.dic[0].energyPrice, App.Prop.Player.Gold);
        App.RPC.Remote.buyEnergy();
        Wait(() => App.Prop.Player.DailyVigor == 2);
        Assert.Equal(200 - PurchaseConfig.dic[0].energyPrice - PurchaseConfig.dic[1].energyPrice, App.Prop.Player.Gold);

        // VIP 0 buys vigor twice a day.
        Assert.Equal("no vigor purchase left today", ToastAfter(() => App.RPC.Remote.buyEnergy()));
        Assert.Equal(2, Player(account).Player.vigorDaily);

        // SP is filled up; a full bar is not sold.
        long gold = App.Prop.Player.Gold;
        App.RPC.Remote.buySp();
        Wait(() => App.Prop.Player.DailySPBuy == 1);
        Assert.Equal(gold - PurchaseConfig.dic[0].skillPointPrice, App.Prop.Player.Gold);
        // Buying SP fills it to MaxSP. Buying it again while full is refused.
        Assert.Equal(App.Prop.Player.MaxSP, App.Prop.Player.SP);
        Assert.Equal("skill points are full", ToastAfter(() => App.RPC.Remote.buySp()));
    }

    [Fact]
    public void TopUpIsUnpaidUntilTheStorePaysAndThenCreditsGoldAndVip()
    {
        string account = LoginWith(p => { });
        Open<RechargeFrame>("BtnRechargeListener", FrameID.RECHARGE_FRAME);
        GoldStoreConfig first = GoldStoreConfig.dic[101];
        // The first pack's description is formatted with 60.
        Assert.Equal(string.Format(first.desc, 60), GameSession.Label("RechargeGridGrid/00/Desc"));

        // The billing SDK stand-in answers unpaid: the pay-failed message, nothing credited.
        GameSession.Click("RechargeGridGrid/00");
        Wait(() => Message == TextConfig.dic[702].value);
        // A failed payment leaves no loading frame up, and nothing is credited on the client or
        // the server.
        Assert.Null(App.UI.GetActivedFrame(FrameID.SLOADING_FRAME));
        GameSession.Step(0.5f);
        Assert.Equal(0, App.Prop.Player.Gold);
        Assert.Empty(App.Prop.RechargeDic);
        Assert.Equal(0, Player(account).Player.gold);
        GameSession.Click("BtnOkListener");
        // So does the other payment, which passes the SDK's user id as the player's id.
        GameSession.Click("BtnPayListener");
        Wait(() => Message == TextConfig.dic[702].value);
        GameSession.Click("BtnOkListener");

        // A payment the test makes: playerRecharge, then the pack's gold with the first top-up's bonus.
        AndroidSdk.PayNext = true;
        GameSession.Click("RechargeGridGrid/00");
        // The 60-gold pack pays 120 on its first top-up, and its 60 VIP exp reaches VIP 1.
        Wait(() => App.Prop.Player.Gold == 120 && App.Prop.Player.VIP == 1);
        Assert.False(AndroidSdk.PayNext);
        Assert.Equal(60, App.Prop.Player.VIPExp);
        Assert.Equal(1, App.Prop.RechargeDic[101]);
        Assert.Equal(120, Player(account).Player.gold);

        // The new VIP level's message leads to the VIP page.
        Wait(() => Message != null && Message.EndsWith("VIP1级！！"));
        GameSession.Click("BtnYesListener");
        Wait(() => GameSession.Label("VipViewObj/VipMLabel") == "1");
        Assert.Equal("1", GameSession.Label("Top/VipNowLabel"));
        // The text after the prefix from entry 3702 is the exp still needed for VIP 2: expRequired
        // - 60.
        Assert.Equal((VIPConfig.dic[2].expRequired - 60).ToString(), GameSession.Label("Top/VipNextCountLabel").Substring(TextConfig.dic[3702].value.Length));
        Assert.Equal(VIPConfig.dic[1].desc.Replace("\\n", "\n"), GameSession.Label("VipDescLabel"));

        // Back to the packs: the first top-up is done, the pack is a regular one now; the next payment is
        // unpaid again.
        GameSession.Click("BtnStateListener");
        // After its first top-up, slot 00 shows the regular pack's description (GoldStoreConfig
        // 1).
        Wait(() => GameSession.Label("RechargeGridGrid/00/Desc") == GoldStoreConfig.dic[1].desc);
        // PayNext was used up by the last payment, so this one fails.
        GameSession.Click("RechargeGridGrid/02");
        Wait(() => Message == TextConfig.dic[702].value);
        Assert.Equal(120, Player(account).Player.gold);
    }

    [Fact]
    public void VipLevelFollowsTheTopUpTotalAndAnOrderIsCreditedOnce()
    {
        string account = LoginWith(p => { });
        Open<RechargeFrame>("BtnRechargeListener", FrameID.RECHARGE_FRAME);
        AndroidSdk.PayNext = true;
        GameSession.Click("RechargeGridGrid/04");
        // Pack 04 gives 980 VIP exp and twice that in gold on its first top-up, which CalcVIP puts
        // at VIP 2.
        Wait(() => App.Prop.Player.VIPExp == 980 && App.Prop.Player.Gold == 980 * 2);
        Assert.Equal(PlayerProp.CalcVIP(980), App.Prop.Player.VIP);
        Assert.Equal(2, App.Prop.Player.VIP);

        GameSession.Click("BtnNoListener");
        AndroidSdk.PayNext = true;
        GameSession.Click("RechargeGridGrid/00");
        // Pack 00 adds 60 exp, giving 1040 and VIP 3, and 120 gold.
        Wait(() => App.Prop.Player.VIPExp == 1040);
        Assert.Equal(3, App.Prop.Player.VIP);
        Assert.Equal(PlayerProp.CalcVIP(1040), Player(account).Player.vip);

        // The same store order again (a replayed callback) is not credited twice.
        string order = Player(account).Ledger.Orders[0];
        // The order id of an already credited payment is wrapped in signData, whose quotes are
        // escaped to nest inside payOrders.
        string signData = "{\"orderId\":\"" + order + "\",\"productId\":\"103\"}";
        App.RPC.Remote.playerRecharge(new RechargeWrap
        {
            platform = "GooglePlay_Android",
            payOrders = "{\"result\":\"success\",\"signData\":\"" + signData.Replace("\"", "\\\"") + "\",\"Signature\":\"\"}",
            goldStoreID = 103,
            gameAccount = account,
        });
        // The server answers with message 710 and changes neither VIP exp nor gold.
        Wait(() => Message == TextConfig.dic[710].value);
        Assert.Equal(1040, Player(account).Player.vipExp);
        Assert.Equal(980 * 2 + 120, Player(account).Player.gold);
        GameSession.Click("BtnOkListener");

        // The month card: its gold, 30 days; with days left another is refused.
        AndroidSdk.PayNext = true;
        GameSession.Click("RechargeGridGrid/12");
        // The month card adds 250 gold and 250 VIP exp and sets 30 days.
        Wait(() => App.Prop.Player.MonthCard == 30 && App.Prop.Player.Gold == 980 * 2 + 120 + 250);
        Assert.Equal(1040 + 250, App.Prop.Player.VIPExp);
        Assert.EndsWith(TextConfig.dic[10034].value + 30 + TextConfig.dic[10035].value, GameSession.Label("RechargeGridGrid/12/Desc"));
        // While days remain, buying another card is refused with toast 711.
        Assert.Equal(TextConfig.dic[711].value, ToastAfter(() => GameSession.Click("RechargeGridGrid/12")));
    }

    [Fact]
    public void FundPaysItsBonusOnceADay()
    {
        string account = LoginWith(p => p.Full.funds = new[] { new FundWrap { id = 1, remain = 30 } });
        BonusConfig bonus = BonusConfig.dic[301];
        Open<FundFrame>("BtnFundListener", FrameID.FUND_FRAME);
        Assert.Equal(GoldStoreConfig.dic[1].name + " Fund", GameSession.Label("FundGridGrid/01/NameLabel"));
        Assert.Equal("Days left: 30 days", GameSession.Label("FundGridGrid/01/RemainLabel"));
        Assert.Equal(TextConfig.dic[9125].value, GameSession.Label("FundGridGrid/01/StateLabel"));

        GameSession.Click("BtnGetListener");
        Wait(() => App.Prop.FundList[1].gotten && GameSession.Label("AwardHintFrame/TitleLabel") != null);
        // The coin gained equals the bonus amount at the position of award id 3 in awardIDs, and
        // the first listed item is granted too.
        Assert.Equal(bonus.awardCounts[Array.IndexOf(bonus.awardIDs, 3)], App.Prop.Player.Coin);
        Assert.Equal(bonus.itemCounts[0], Count(bonus.itemIDs[0]));
        // Collecting takes one day off the fund's remaining days, from 30 to 29.
        Assert.Equal(29, App.Prop.FundList[1].remain);
        Assert.Equal(TextConfig.dic[9124].value, GameSession.Label("FundGridGrid/01/StateLabel"));

        // Once a day: the frame says so, and so does the server.
        GameSession.Click("AwardHintFrame/BtnBackListener");
        // A second collection the same day is refused by the frame and then by the server, and the
        // server's remaining days stay at 29.
        Assert.Equal(TextConfig.dic[9122].value, ToastAfter(() => GameSession.Click("BtnGetListener")));
        Assert.Equal("no fund bonus to collect today", ToastAfter(() => App.RPC.Remote.playerGetFundBonus()));
        Assert.Equal(29, Player(account).Full.funds[0].remain);

        // The first top-up of a pack opens its fund.
        string buyer = LoginWith(p => { });
        Open<RechargeFrame>("BtnRechargeListener", FrameID.RECHARGE_FRAME);
        AndroidSdk.PayNext = true;
        // The first top-up of pack 02 on a fresh account opens fund 2 with 30 days.
        GameSession.Click("RechargeGridGrid/02");
        Wait(() => App.Prop.FundList.ContainsKey(2));
        Assert.Equal(30, App.Prop.FundList[2].remain);
    }
}
