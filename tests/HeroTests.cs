/*
 * Each test gets a new player through ShopTests.LoginWith, whose callback edits the server's
 * record before the login that loads it, then drives the hall and its frames with GameSession
 * clicks. Results are checked three ways: client state through App.Prop, on-screen labels, and the
 * server's record through Player(account). The helpers split the same way: Give, ServerCount and
 * ServerHero read or write the server record, while Count and Hero read the client's copy, so a
 * test can show that both sides agree after an action. Results of clicks are awaited with Wait or
 * Frame before any assert. Refusals are checked twice: a click shows the client's own toast, and a
 * direct App.RPC.Remote call, which skips the client's checks, shows the server's message.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Heroes, equipment, skins, items, the team and the player's name and icon, played as a player
// plays them: the hall's buttons, the frames, the client's own network code and the game server stand-in
// in-process (GameSession). A test gives its new player what it needs on the server's copy and logs in
// again (ShopTests.LoginWith), as the server would have it at the next login.
[Collection("engine")]
public class HeroTests
{
    /// <summary>
    /// Hero ids, used as HeroConfig keys and, through Give, Count and ServerCount, also as the item
    /// ids of each hero's soul stones; that is how Give(p, ShieldGuard, 12) hands out twelve of
    /// Shield Guard's stones.
    /// </summary>
    const int BladeKnight = 1001;
    const int ShieldGuard = 1002;
    const int FireMage = 1003;
    const int Priestess = 1004;
    /// <summary>
    /// Item ids for skin essence, enhancement stones and the universal fragment, handed out with
    /// Give and counted with Count or ServerCount.
    /// </summary>
    const int SkinEssence = 6401;
    const int EnhanceStone = 6101;
    const int UniversalFragment = 49999;

    /// <summary>
    /// The server's record for an account, as ShopTests.Player finds it; tests compare its fields
    /// with the client's App.Prop values after an action.
    /// </summary>
    static PlayerData Player(string account) { return ShopTests.Player(account); }

    static string Toast { get { return ShopTests.Toast; } }

    /// <summary>
    /// Every wait in this class, Frame's included, goes through ShopTests.Wait, so its time-out and
    /// failure behaviour apply to all of them.
    /// </summary>
    static void Wait(Func<bool> done) { ShopTests.Wait(done); }

    /// <summary>
    /// Adds count to the first server-side stack of itemID. When there is no stack, a new ItemWrap
    /// with a uid from p.NewUid() is added first, so two calls for one id build a single stack
    /// holding both amounts.
    /// </summary>
    static void Give(PlayerData p, int itemID, int count)
    {
        ItemWrap item = Array.Find(p.Full.items, i => i.itemID == itemID);
        if (item == null)
        {
            item = new ItemWrap { uid = p.NewUid(), itemID = itemID };
            // Arrays cannot grow, so the items array is rebuilt with the new stack at its end and
            // stored back on the player.
            p.Full.items = p.Full.items.Append(item).ToArray();
        }
        item.itemCount += count;
    }

    /// <summary>
    /// The server-side count of itemID, 0 when the player has no stack of it, so an item spent to
    /// nothing and one never owned read the same.
    /// </summary>
    static int ServerCount(PlayerData p, int itemID)
    {
        ItemWrap item = Array.Find(p.Full.items, i => i.itemID == itemID);
        return item != null ? item.itemCount : 0;
    }

    /// <summary>
    /// The client-side count of itemID from App.Prop, 0 when the client holds no such item.
    /// </summary>
    static int Count(int itemID)
    {
        ItemProp item = App.Prop.GetItemByID(itemID);
        return item != null ? item.Count : 0;
    }

    /// <summary>
    /// The server's hero with that config id, or null when the player does not own it on the
    /// server.
    /// </summary>
    static HeroWrap ServerHero(PlayerData p, int heroID) { return Array.Find(p.Full.heros, h => h.hero_id == heroID); }

    /// <summary>
    /// The client's hero with that config id; it can be null before a summon, which is why the
    /// summon test waits for Hero(ShieldGuard) != null.
    /// </summary>
    static HeroProp Hero(int heroID) { return App.Prop.GetHeroByID(heroID); }

    // The grade's six equipments of a hero (HeroGradeConfig).
    static int[] GradeEquips(int heroID, int grade) { return HeroGradeConfig.dic[HeroConfig.dic[heroID].gradeIDs[grade - 1]].equipIDs; }

    /// <summary>
    /// Waits until the frame shown under id is of type T and has finished loading, then returns it;
    /// the cast inside the wait runs only after the is-test passes, as &amp;&amp; stops on the
    /// first false.
    /// </summary>
    static T Frame<T>(FrameID id) where T : BaseFrame
    {
        Wait(() => App.UI.GetActivedFrame(id) is T && ((T)App.UI.GetActivedFrame(id)).Loaded);
        return (T)App.UI.GetActivedFrame(id);
    }

    // The hero bag from the hall, then the hero's screen.
    static HeroInfoFrame OpenHero(int heroID)
    {
        // Opens the hero bag from the hall, then clicks the hero's cell; the grid cell is waited
        // for first because Click fails its assert on an object that is not shown yet.
        ShopTests.Open<HeroBagFrame>("BtnHeroListener", FrameID.HERO_BAG_FRAME);
        Wait(() => GameSession.Shown("HeroGridGrid/" + heroID) != null);
        GameSession.Click("HeroGridGrid/" + heroID);
        HeroInfoFrame frame = Frame<HeroInfoFrame>(FrameID.HERO_INFO_FRAME);
        // The name label is checked to end with this hero's config name, so the test goes on only
        // once the info frame shows this hero and not the content it held before.
        Wait(() => GameSession.Label("HeroInfoFrame/MainObj/NameLabel") != null && GameSession.Label("HeroInfoFrame/MainObj/NameLabel").EndsWith(HeroConfig.dic[heroID].name));
        return frame;
    }

    // ---- heroes ----

    [Fact]
    public void HeroBagSummonsAHeroWhoseSoulStonesSuffice()
    {
        // Booting is asserted in every test, whichever runs first in the collection.
        Assert.True(BootTests.Boot());
        // Twelve stones are given where the bag's label shows ten are needed, so two are left over
        // after the summon.
        string account = ShopTests.LoginWith(p => Give(p, ShieldGuard, 12));
        ShopTests.Open<HeroBagFrame>("BtnHeroListener", FrameID.HERO_BAG_FRAME);
        Wait(() => GameSession.Label("HeroGridGrid/1002/FlagLab") != null);
        // The label reads owned/needed with a colour prefix; the prefix differs between a hero
        // whose stones suffice (12 of 10) and one with none (0 of 10).
        Assert.Equal("[00dc86]12/10", GameSession.Label("HeroGridGrid/1002/FlagLab"));
        Assert.Equal("[96afd2]0/10", GameSession.Label("HeroGridGrid/1005/FlagLab"));

        GameSession.Click("HeroGridGrid/1002");
        Wait(() => Hero(ShieldGuard) != null && App.UI.GetActivedFrame(FrameID.HERO_SHOW_FRAME) != null);

        // The summon spends the ten needed stones: 12 - 10 = 2 left, on the client and on the
        // server alike.
        Assert.Equal(2, Count(ShieldGuard));
        Assert.Equal(2, ServerCount(Player(account), ShieldGuard));
        Assert.Equal(HeroConfig.dic[ShieldGuard].initStar, Hero(ShieldGuard).Star);
        // The client's new hero carries the uid the server gave it, so both sides name the same
        // hero.
        Assert.Equal(Hero(ShieldGuard).UID, ServerHero(Player(account), ShieldGuard).uid);
        // The achievement that counts heroes ("Own 4 heroes") counts this one.
        Assert.Equal(4, Player(account).Full.tasks.Single(t => TaskConfig.dic[t.taskID].condition == 4).progress);
        // Owned now: it shows the stones of its next star.
        Assert.Equal("[96afd2]2/" + HeroStarConfig.dic[HeroConfig.dic[ShieldGuard].starIDs[0]].upgradeItemCount, GameSession.Label("HeroGridGrid/1002/FlagLab"));
    }

    [Fact]
    public void HeroStarsUpWithItsSoulStonesAndNotWithout()
    {
        Assert.True(BootTests.Boot());
        // The star config for the hero's starting star; starIDs is indexed by star - 1, so a
        // starting star of 1 reads starIDs[0]. Exactly its upgradeItemCount stones are given,
        // which leaves 0 after one star-up.
        HeroStarConfig star = HeroStarConfig.dic[HeroConfig.dic[BladeKnight].starIDs[HeroConfig.dic[BladeKnight].initStar - 1]];
        string account = ShopTests.LoginWith(p => Give(p, BladeKnight, star.upgradeItemCount));
        OpenHero(BladeKnight);
        int initStar = Hero(BladeKnight).Star;
        // HP growth read before the star-up; the star-up panel's first "From" label must show this
        // old value with one decimal.
        double hpGrow = Hero(BladeKnight).GetProp(UnitProp.PropDef.HP_MAX_GROW);

        GameSession.Click("BtnStarUPListener");
        Wait(() => Hero(BladeKnight).Star == initStar + 1);
        Assert.Equal(0, Count(BladeKnight));
        Assert.Equal(initStar + 1, ServerHero(Player(account), BladeKnight).star);
        Assert.True(Hero(BladeKnight).GetProp(UnitProp.PropDef.HP_MAX_GROW) > hpGrow);
        Wait(() => GameSession.Label("StarUpObj/StarUpMainObj/StarUpPropScript/0/From") != null);
        Assert.Equal(hpGrow.ToString("F1"), GameSession.Label("StarUpObj/StarUpMainObj/StarUpPropScript/0/From"));

        // No stones left for the next star: the screen says so, and so does the server.
        GameSession.Click("BtnStarUpCloseListener");
        // The first toast comes from the client's own check on the button; the RPC call after it
        // goes straight to the server to show that the server refuses too and leaves the star
        // unchanged.
        Assert.Equal(TextConfig.dic[11004].value, ShopTests.ToastAfter(() => GameSession.Click("BtnStarUPListener")));
        Assert.Equal("Not enough soul stones to star up Blade Knight.", ShopTests.ToastAfter(() => App.RPC.Remote.heroEvolution(Hero(BladeKnight).UID)));
        Assert.Equal(initStar + 1, ServerHero(Player(account), BladeKnight).star);
    }

    [Fact]
    public void EquipmentIsWornThroughTheEquipHintAndAddsItsAttributes()
    {
        Assert.True(BootTests.Boot());
        // The first equipment of grade 1, the one that belongs in slot 0 of the hero's screen,
        // which is the slot clicked below.
        int sword = GradeEquips(BladeKnight, 1)[0];
        string account = ShopTests.LoginWith(p => Give(p, sword, 1));
        OpenHero(BladeKnight);
        // An empty slot whose equipment is in the bag shows "+"; after wearing, the same slot's
        // icon label reads "Worn".
        Assert.Equal("+", GameSession.Label("MainObj/EquipsScript/0/Add/Label"));
        double atk = Hero(BladeKnight).GetProp(UnitProp.PropDef.ATK_PHY);

        GameSession.Click("MainObj/EquipsScript/0");
        Frame<EquipHintFrame>(FrameID.EQUIP_HINT_FRAME);
        Assert.Equal(ItemConfig.dic[sword].name, GameSession.Label("EquipHintFrame/MainObj/NameLabel"));
        Assert.Equal("[ffffff]" + TextConfig.dic[2904].value, GameSession.Label("BtnMainListener/Label"));
        GameSession.Click("BtnMainListener");
        Wait(() => Hero(BladeKnight).EquipDic.ContainsKey(sword) && App.UI.GetActivedFrame(FrameID.EQUIP_HINT_FRAME) == null);

        EquipConfig conf = EquipConfig.dic[sword];
        // The new ATK_PHY is the old value plus the sword's ATK_PHY value, found at the position
        // of ATK_PHY in the sword's propIDs.
        Assert.Equal(atk + conf.propValues[Array.IndexOf(conf.propIDs, (int)UnitProp.PropDef.ATK_PHY)], Hero(BladeKnight).GetProp(UnitProp.PropDef.ATK_PHY));
        // A worn equipment leaves the bag; the server lists it among the hero's equipIDs instead.
        Assert.Equal(0, Count(sword));
        Assert.Contains(sword, ServerHero(Player(account), BladeKnight).equipIDs);
        Assert.NotNull(App.UI.GetActivedFrame(FrameID.HERO_INFO_FRAME));
        Wait(() => GameSession.Label("MainObj/EquipsScript/0/Icon/Label") == "Worn");
    }

    [Fact]
    public void GradeUpNeedsEveryEquipmentOfTheGradeAndTeachesItsSkills()
    {
        Assert.True(BootTests.Boot());
        int[] equips = GradeEquips(BladeKnight, 1);
        // Server setup: five of the six grade-1 equipments already worn, with one enhancement exp
        // per worn id (the two arrays run in parallel), and the sixth in the bag.
        string account = ShopTests.LoginWith(p =>
        {
            HeroWrap h = ServerHero(p, BladeKnight);
            h.equipIDs = equips.Take(5).ToArray();
            h.equipExps = new int[5];
            Give(p, equips[5], 1);
        });
        OpenHero(BladeKnight);

        // Five of six: refused by the screen and by the server.
        Assert.Equal(TextConfig.dic[11001].value, ShopTests.ToastAfter(() => GameSession.Click("BtnGradeUPListener")));
        // Sent straight to the server, the grade-up is refused with five of six worn, just as the
        // button refused it.
        Assert.Equal("Blade Knight needs all six pieces of equipment to grade up.", ShopTests.ToastAfter(() => App.RPC.Remote.heroAdvanced(Hero(BladeKnight).UID)));

        GameSession.Click("MainObj/EquipsScript/5");
        Frame<EquipHintFrame>(FrameID.EQUIP_HINT_FRAME);
        GameSession.Click("BtnMainListener");
        // Wearing the sixth brings EquipDic to six entries, the condition the grade-up button
        // needs.
        Wait(() => Hero(BladeKnight).EquipDic.Count == 6 && App.UI.GetActivedFrame(FrameID.EQUIP_HINT_FRAME) == null);
        GameSession.Click("BtnGradeUPListener");
        Wait(() => Hero(BladeKnight).Grade == 2);

        // The first skill of grade 2; gradeIDs is indexed by grade - 1, so gradeIDs[1] is grade 2.
        int newSkill = HeroGradeConfig.dic[HeroConfig.dic[BladeKnight].gradeIDs[1]].skillIDs[0];
        // The grade-up consumes all worn equipment, on the client and in the server's equipIDs,
        // and teaches the new grade's skill at level 1.
        Assert.Empty(Hero(BladeKnight).EquipDic);
        Assert.Equal(1, Hero(BladeKnight).GetSkillLv(newSkill));
        HeroWrap server = ServerHero(Player(account), BladeKnight);
        Assert.Equal(2, server.grade);
        Assert.Empty(server.equipIDs);
        Wait(() => GameSession.Label("NewSkillObj/NewSkillDescLabel") != null);
        Assert.StartsWith(SkillConfig.dic[newSkill].name, GameSession.Label("NewSkillObj/NewSkillDescLabel"));
        // The new grade's equipment slots.
        Assert.Equal(GradeEquips(BladeKnight, 2), Hero(BladeKnight).GradeConf.equipIDs);
    }

    [Fact]
    public void SkillUpSpendsASkillPointAndCoinUpToTheHeroLevel()
    {
        Assert.True(BootTests.Boot());
        // The hero's main skill, starting at level 1, is raised twice below.
        int skill = HeroConfig.dic[BladeKnight].mainSkillID;
        // Server setup: 1000 coin, hero exp exactly at the level-3 threshold so the hero is level
        // 3, and a level-5 player with matching exp; the hero's level 3 becomes the skill's cap.
        string account = ShopTests.LoginWith(p =>
        {
            p.Player.coin = 1000;
            ServerHero(p, BladeKnight).hero_exp = HeroLevelConfig.dic[3].expRequire;
            p.Player.exp = LevelConfig.dic[5].expRequire;
            p.Player.level = 5;
        });
        OpenHero(BladeKnight);
        Assert.Equal(3, Hero(BladeKnight).Level);
        // Skill points before spending; each raise costs one.
        int sp = App.Prop.Player.SP;
        // The pages are tabs of one group: Stats first; Skills in its place, and kept by a second click.
        Assert.NotNull(GameSession.Shown("InfoObj/HeroPropLabel"));
        Assert.Null(GameSession.Shown("SkillsScript/0/BtnAdd"));
        GameSession.Click("CBSkillCheckbox");
        GameSession.Click("CBSkillCheckbox");
        Assert.Null(GameSession.Shown("InfoObj/HeroPropLabel"));

        // Each wait holds the next click back until the previous raise has come back from the
        // server.
        GameSession.Click("SkillsScript/0/BtnAdd");
        Wait(() => Hero(BladeKnight).GetSkillLv(skill) == 2);
        GameSession.Click("SkillsScript/0/BtnAdd");
        Wait(() => Hero(BladeKnight).GetSkillLv(skill) == 3);

        // Raising from 1 to 2 costs SkillUpCostConfig[1] and from 2 to 3 costs
        // SkillUpCostConfig[2]; with costs of 100 and 200 the player would keep 1000 - 100 - 200 =
        // 700 coin.
        Assert.Equal(1000 - SkillUpCostConfig.dic[1].cost - SkillUpCostConfig.dic[2].cost, App.Prop.Player.Coin);
        Assert.Equal(sp - 2, App.Prop.Player.SP);
        // skillLvs runs in parallel with skillIDs, so the skill's level is read at the skill's
        // position in skillIDs.
        Assert.Equal(3, ServerHero(Player(account), BladeKnight).skillLvs[Array.IndexOf(ServerHero(Player(account), BladeKnight).skillIDs, skill)]);
        Assert.Equal(string.Format(TextConfig.dic[11009].value, sp - 2, App.Prop.Player.MaxSP), GameSession.Label("SPRemainLabel"));

        // Level 3 is the hero's: the screen refuses, and so does the server.
        Assert.Equal(TextConfig.dic[11005].value, ShopTests.ToastAfter(() => GameSession.Click("SkillsScript/0/BtnAdd")));
        // heroSkillUp takes the skill id and the hero's config id, unlike heroEvolution and
        // heroAdvanced, which take the hero's uid.
        Assert.Equal("A skill cannot pass the hero's level.", ShopTests.ToastAfter(() => App.RPC.Remote.heroSkillUp(skill, BladeKnight)));
        // A skill the grade has not taught yet cannot be raised.
        int later = HeroGradeConfig.dic[HeroConfig.dic[BladeKnight].gradeIDs[1]].skillIDs[0];
        // The first skill of grade 2 is not among the grade-1 hero's skills, so the server refuses
        // it.
        Assert.Equal("The hero has not learnt this skill yet.", ShopTests.ToastAfter(() => App.RPC.Remote.heroSkillUp(later, BladeKnight)));
    }

    [Fact]
    public void SkillPointsAreBoughtForGoldWhenNoneAreLeft()
    {
        Assert.True(BootTests.Boot());
        // No skill points and a last-point time of the server's now, so the screen shows the
        // countdown to the next point and the buy button has points to buy.
        string account = ShopTests.LoginWith(p =>
        {
            p.Player.gold = 100;
            p.Player.sp = 0;
            p.Player.lastSPTime = GameSession.Server.Now();
        });
        OpenHero(BladeKnight);
        GameSession.Click("CBSkillCheckbox");
        Assert.StartsWith("Next point in ", GameSession.Label("BuyObj/SPCDLabel"));
        // The price of one skill-point refill, from the first PurchaseConfig entry; the
        // confirmation names it with MaxSP.
        int price = PurchaseConfig.dic[0].skillPointPrice;

        GameSession.Click("BtnBuySPListener");
        // The confirmation text is built the same way as the client builds it, from TextConfig
        // with MaxSP and the price.
        Wait(() => ShopTests.Message == string.Format(TextConfig.dic[11011].value, App.Prop.Player.MaxSP, price));
        GameSession.Click("BtnYesListener");
        // One purchase fills SP to MaxSP and counts as one daily purchase.
        Wait(() => App.Prop.Player.SP == App.Prop.Player.MaxSP && App.Prop.Player.DailySPBuy == 1);

        Assert.Equal(100 - price, App.Prop.Player.Gold);
        Assert.Equal(1, App.Prop.Player.DailySPBuy);
        // The gold is taken on the server as well as on the client.
        Assert.Equal(100 - price, Player(account).Player.gold);
        Wait(() => GameSession.Label("SPRemainLabel") == string.Format(TextConfig.dic[11009].value, App.Prop.Player.MaxSP, App.Prop.Player.MaxSP));
    }

    [Fact]
    public void LockedHeroShowsWhereItsSoulStonesDrop()
    {
        Assert.True(BootTests.Boot());
        const int IceWitch = 1007;
        // Five stones of a hero the new player does not own; the unlock count shown below is the
        // config's unlockItemCount.
        string account = ShopTests.LoginWith(p => Give(p, IceWitch, 5));
        OpenHero(IceWitch);
        Assert.Equal("Locked", GameSession.Label("heroLockedSprite/Label"));
        // A locked hero has no star-up button.
        Assert.Null(GameSession.Shown("BtnStarUPListener"));
        Assert.Equal("[96afd2]5/" + HeroConfig.dic[IceWitch].unlockItemCount, GameSession.Label("FlagLabLabel"));

        GameSession.Click("BtnAddFlagListener");
        Frame<HeroHintFrame>(FrameID.HERO_HINT_FRAME);
        Assert.Equal(HeroConfig.dic[IceWitch].name, GameSession.Label("HeroHintFrame/NameLabel"));
        Assert.Equal("5/" + HeroConfig.dic[IceWitch].unlockItemCount, GameSession.Label("HeroHintFrame/CountLabel"));
        // The stages that drop the hero's stones come from the ItemConfig of the hero's id, the
        // stone item.
        int[] pves = ItemConfig.dic[IceWitch].getPVEIDs;
        Assert.Equal("[00dc86]" + PVEConfig.dic[pves[0]].name, GameSession.Label("PVEsGrid/0/PVELab"));
        // The hint has three stage cells; as many are shown as there are drop stages.
        Assert.Equal(pves.Length, Enumerable.Range(0, 3).Count(i => GameSession.Shown("PVEsGrid/" + i) != null));

        GameSession.Click("HeroHintFrame/BtnBackListener");
        // Leaving the hint returns to the hero's screen, which stays active.
        Wait(() => App.UI.GetActivedFrame(FrameID.HERO_HINT_FRAME) == null && App.UI.GetActivedFrame(FrameID.HERO_INFO_FRAME) != null);
    }

    [Fact]
    public void ItemDetailsShowWhoWearsAnEquipmentAndWhereItDrops()
    {
        Assert.True(BootTests.Boot());
        int sword = GradeEquips(BladeKnight, 1)[0];
        string account = ShopTests.LoginWith(p => Give(p, sword, 1));
        ShopTests.Open<ItemBagFrame>("BtnBagListener", FrameID.ITEM_BAG_FRAME);
        // The first bag cell, holding the single sword given, is waited for before clicking it.
        Wait(() => GameSession.Label("OffsetGrid/00000000/Count") == "1");
        GameSession.Click("OffsetGrid/00000000");
        Assert.Equal("[ffffff]" + TextConfig.dic[3402].value, GameSession.Label("ItemBagFrame/SubObj/BtnInfoListener/Label"));
        GameSession.Click("ItemBagFrame/SubObj/BtnInfoListener");
        Frame<ItemInfoFrame>(FrameID.ITEM_INFO_FRAME);

        // Every hero whose grade wears it, with the grade; the stages that drop it.
        Assert.All(App.Prop.EquipHeroListDic[sword], gh => Assert.StartsWith(HeroConfig.dic[gh.HeroID].name, GameSession.Label("EquipGridGrid/" + gh.HeroID + "/NameLabel")));
        // The first drop stage of the sword is shown in the first stage cell.
        Assert.Equal(PVEConfig.dic[ItemConfig.dic[sword].getPVEIDs[0]].name, GameSession.Label("PVEGridGrid/0000/NameLabel"));
        GameSession.Click("ItemInfoFrame/MainObj/BtnBackListener");
        Wait(() => App.UI.GetActivedFrame(FrameID.ITEM_INFO_FRAME) == null);
    }

    [Fact]
    public void EquipToolTipShowsAnItemOrAHeroWhilePressedAndHidesAfter()
    {
        Assert.True(BootTests.Boot());
        // The tooltip is called directly, with no clicks, once a player is logged in.
        GameSession.LoginNewAccount();
        ItemConfig potion = ItemConfig.dic[6001];

        EquipToolTip.Instance.Show(potion);
        // For an item the tooltip shows its name, a line break and its description, with the
        // description's literal backslash-n pairs turned into line breaks; a hero's description is
        // shown as it stands.
        Assert.Equal(potion.name + "\n" + potion.desc.Replace("\\n", "\n"), GameSession.Label("NGUIRoot/Tooltip/Label"));
        EquipToolTip.Instance.Show(BladeKnight);
        Assert.Equal(HeroConfig.dic[BladeKnight].name + "\n" + HeroConfig.dic[BladeKnight].desc, GameSession.Label("NGUIRoot/Tooltip/Label"));
        EquipToolTip.Instance.Show(0);
        // Show(0) hides the tooltip by setting its panel's alpha to 0; the object stays shown,
        // which is why Shown still finds it here.
        Assert.Equal(0f, GameSession.Shown("NGUIRoot/Tooltip").GetComponent<UIPanel>().alpha);   // hidden from view
    }

    [Fact]
    public void PlayerRenamesButNotToAnEmptyOrTakenName()
    {
        Assert.True(BootTests.Boot());
        // The first account only lends its name; the second is logged in last, so the screens
        // below belong to it.
        string other = GameSession.LoginNewAccount();
        string account = GameSession.LoginNewAccount();
        GameSession.Click("BtnHeadListener");
        Frame<PlayerInfoFrame>(FrameID.PLAYER_INFO_FRAME);
        GameSession.Click("BtnChangeNameListener");
        Frame<PlayerNameFrame>(FrameID.PLAYER_NAME_FRAME);
        Assert.Equal(TextConfig.dic[11021].value, GameSession.Label("NameObj/TitleLabel"));
        // It starts with a random name of RandNameConfig.
        string random = GameSession.Shown("NameInInput").GetComponent<UIInput>().text;
        Assert.Contains(RandNameConfig.arr, r => random.StartsWith(r.firstName + " "));

        // An empty name is refused by the client's own check, before any request.
        UIInput.Type(GameSession.Shown("NameInInput"), string.Empty);
        Assert.Equal(TextConfig.dic[11020].value, ShopTests.ToastAfter(() => GameSession.Click("BtnNameOKListener")));
        // A player is named by its SDK user id, so the first account's user id is a name already
        // taken.
        UIInput.Type(GameSession.Shown("NameInInput"), AndroidSdk.UserId(other));
        Assert.Equal("This name is taken.", ShopTests.ToastAfter(() => GameSession.Click("BtnNameOKListener")));
        // After both refusals the name frame stays open for another try.
        Assert.NotNull(App.UI.GetActivedFrame(FrameID.PLAYER_NAME_FRAME));

        UIInput.Type(GameSession.Shown("NameInInput"), "Sir Lancelot");
        GameSession.Click("BtnNameOKListener");
        // The new name shows on the client, in the info frame, in the hall's top bar and on the
        // server.
        Wait(() => App.Prop.Player.Name == "Sir Lancelot" && App.UI.GetActivedFrame(FrameID.PLAYER_NAME_FRAME) == null);
        Assert.Equal("Sir Lancelot", GameSession.Label("PlayerInfoFrame/MainObj/LabNameLabel"));
        Assert.Equal("Sir Lancelot", GameSession.Label("HallFrame/TopObj/NameLabel"));
        Assert.Equal("Sir Lancelot", Player(account).Player.name);
    }

    [Fact]
    public void PlayerIconIsTheIconOfAChosenHero()
    {
        Assert.True(BootTests.Boot());
        string account = GameSession.LoginNewAccount();
        GameSession.Click("BtnHeadListener");
        Frame<PlayerInfoFrame>(FrameID.PLAYER_INFO_FRAME);
        GameSession.Click("BtnChangeIconListener");
        Frame<SelectHeroFrame>(FrameID.SELECT_HERO_FRAME);
        Wait(() => GameSession.Shown("HeroGridGrid/1003") != null);

        GameSession.Click("HeroGridGrid/1003");
        // The icon expected after clicking cell 1003 is the first icon of the figure of Fire Mage,
        // whose id that cell carries.
        string icon = FigureUnitConfig.dic[HeroConfig.dic[FireMage].figureID].icon[0];
        Wait(() => App.Prop.Player.Icon == icon && App.UI.GetActivedFrame(FrameID.SELECT_HERO_FRAME) == null);
        Assert.Equal(icon, Player(account).Player.icon);

        // Only the icon of an owned hero.
        string notOwned = FigureUnitConfig.dic[HeroConfig.dic[ShieldGuard].figureID].icon[0];
        Assert.Equal("Choose the icon of one of your heroes.", ShopTests.ToastAfter(() => App.RPC.Remote.playerResetIcon(notOwned)));
    }

    [Fact]
    public void GiftCodeGivesItsAwardsOnceAndRefusesUnknownCodes()
    {
        Assert.True(BootTests.Boot());
        string account = GameSession.LoginNewAccount();
        GameSession.Click("BtnHeadListener");
        Frame<PlayerInfoFrame>(FrameID.PLAYER_INFO_FRAME);
        GameSession.Click("BtnGiftKeyListener");
        Frame<PlayerNameFrame>(FrameID.PLAYER_NAME_FRAME);
        Assert.Equal(TextConfig.dic[11022].value, GameSession.Label("NameObj/TitleLabel"));
        // In gift-code mode the random-name button is not shown.
        Assert.Null(GameSession.Shown("BtnRandListener"));

        // The code is typed in lower case here and sent in upper case below; the server treats
        // both as the same used code.
        UIInput.Type(GameSession.Shown("NameInInput"), "heropack");
        GameSession.Click("BtnNameOKListener");
        // The gift's awards: player level 10, twenty skin essence, 100000 coin and ten Shield
        // Guard stones, followed by the award hint frame.
        Wait(() => App.Prop.Player.Level == 10 && Count(SkinEssence) == 20 && App.UI.GetActivedFrame(FrameID.AWARD_HINT_FRAME) != null);
        Assert.Equal(100000, App.Prop.Player.Coin);
        Assert.Equal(10, Count(ShieldGuard));
        Assert.Equal(10, ServerCount(Player(account), ShieldGuard));
        // Taking the awards closes the code frame.
        Assert.Null(App.UI.GetActivedFrame(FrameID.PLAYER_NAME_FRAME));
        Assert.Equal("10", GameSession.Label("PlayerInfoFrame/MainObj/LabLevelLabel"));

        Assert.Equal("This gift code has already been used.", ShopTests.ToastAfter(() => App.RPC.Remote.getAcAward("HEROPACK")));
        Assert.Equal("This gift code is not valid.", ShopTests.ToastAfter(() => App.RPC.Remote.getAcAward("NOPE")));
        // Neither refused code changes the server's coin.
        Assert.Equal(100000, Player(account).Player.coin);
    }

    [Fact]
    public void ArenaTeamIsNamedWithTheFirstHeroesAsItsDefence()
    {
        Assert.True(BootTests.Boot());
        string account = GameSession.LoginNewAccount();
        // The name frame is opened directly in the mode whose title is TextConfig 11023, apart
        // from 11021 for renaming and 11022 for gift codes.
        PlayerNameFrame.ActiveFrame(false, true);
        Frame<PlayerNameFrame>(FrameID.PLAYER_NAME_FRAME);
        Assert.Equal(TextConfig.dic[11023].value, GameSession.Label("NameObj/TitleLabel"));

        UIInput.Type(GameSession.Shown("NameInInput"), "Iron Wolves");
        GameSession.Click("BtnNameOKListener");
        // Team 7 is the one the client reads as the arena team; the wait also needs the arena uid
        // from the server.
        Wait(() => App.Prop.Player.ArenaUID > 0 && App.Prop.GetTeamByID(7) != null);

        Assert.Equal(Player(account).Player.arenaRank, App.Prop.Player.ArenaRank);
        // The defence is the first five heroes in App.Prop.Heros order; empty slots are skipped
        // before comparing uids.
        Assert.Equal(App.Prop.Heros.Take(5).Select(h => h.UID), App.Prop.GetTeamByID(7).Heros.Where(h => h != null).Select(h => h.UID));
        Assert.Equal("Iron Wolves", Player(account).ArenaName);
        // A second arena team is refused by the server.
        Assert.Equal("You already have an arena team.", ShopTests.ToastAfter(() => App.RPC.Remote.pvpCreateTeam("Again", new[] { App.Prop.Heros[0].UID })));
    }

    // ---- equipment ----

    [Fact]
    public void EnhancementFeedsStonesIntoAWornEquipmentForCoin()
    {
        Assert.True(BootTests.Boot());
        int sword = GradeEquips(BladeKnight, 1)[0];
        // Server setup: the sword worn at 0 enhancement exp, three enhancement stones, 1000 coin
        // and a level-3 player.
        string account = ShopTests.LoginWith(p =>
        {
            HeroWrap h = ServerHero(p, BladeKnight);
            h.equipIDs = new[] { sword };
            h.equipExps = new[] { 0 };
            Give(p, EnhanceStone, 3);
            p.Player.coin = 1000;
            p.Player.exp = LevelConfig.dic[3].expRequire;
            p.Player.level = 3;
        });
        ShopTests.Open<EquipEnhanceframe>("BtnEnhanceListener", FrameID.EQUIP_ENHANCE_FRAME);
        GameSession.Click("btn_selectHeroListener");
        Frame<SelectHeroFrame>(FrameID.SELECT_HERO_FRAME);
        Wait(() => GameSession.Shown("HeroGridGrid/1001") != null);
        GameSession.Click("HeroGridGrid/1001");
        Wait(() => App.UI.GetActivedFrame(FrameID.SELECT_HERO_FRAME) == null);
        // The worn slot; once chosen, the stuff panel lists the three stones.
        GameSession.Click("ItemIconListener/0");
        Wait(() => GameSession.Label("StuffPanel/OffsetGrid/001/Count") == "3");

        // Two clicks select two stones, so the cell reads selected/owned as 2/3.
        GameSession.Click("StuffPanel/OffsetGrid/001");
        GameSession.Click("StuffPanel/OffsetGrid/001");
        Assert.Equal("2/3", GameSession.Label("StuffPanel/OffsetGrid/001/Count"));
        GameSession.Click("btn_enhanceListener");
        // Each stone adds enchantExp; with enchantExp 50 and enchantCoinCost 2 the sword gets 100
        // exp and costs 200 coin, leaving 800.
        int exp = 2 * ItemConfig.dic[EnhanceStone].enchantExp;
        Wait(() => Hero(BladeKnight).EquipDic[sword] == exp);

        Assert.Equal(1000 - exp * EquipConfig.dic[sword].enchantCoinCost, App.Prop.Player.Coin);
        Assert.Equal(1, Count(EnhanceStone));
        Assert.Equal(exp, ServerHero(Player(account), BladeKnight).equipExps[0]);
        // The achievement whose condition is 5 counts one enhancement.
        Assert.Equal(1, Player(account).Full.tasks.Single(t => TaskConfig.dic[t.taskID].condition == 5).progress);
        Assert.Equal(2, Hero(BladeKnight).GetEquipLv(sword));
        EquipConfig conf = EquipConfig.dic[sword];
        // ATK is the hero's own grade and star part plus the sword's base ATK and one enchantValue
        // per enhancement level, two here; propValues[0] and enchantValues[0] are read as
        // ATK_PHY's, and the comparison is to 6 digits.
        Assert.Equal(HeroGradeAtk() + conf.propValues[0] + 2 * conf.enchantValues[0], Hero(BladeKnight).GetProp(UnitProp.PropDef.ATK_PHY), 6);
    }

    /// <summary>
    /// The hero's ATK without equipment: the grade's value plus the star's growth times the level
    /// above 1, with HeroSkinMaxLevel added to the level; at level 1 with skin level 0 the growth
    /// counts zero times.
    /// </summary>
    static double HeroGradeAtk()
    {
        HeroProp hero = Hero(BladeKnight);
        return hero.GetGradeProp(UnitProp.PropDef.ATK_PHY) + hero.GetStarProp(UnitProp.PropDef.ATK_PHY) * (hero.Level + hero.HeroSkinMaxLevel - 1);
    }

    [Fact]
    public void EquipCatalogueShowsAnEquipmentWhosePartsAreForged()
    {
        Assert.True(BootTests.Boot());
        // The first equipment of grade 2 and the first material of its recipe, given in exactly
        // the recipe's count.
        int ironSword = GradeEquips(BladeKnight, 2)[0];
        int fragment = ItemConfig.dic[ironSword].mixRequreIDs[0];
        string account = ShopTests.LoginWith(p =>
        {
            Give(p, fragment, ItemConfig.dic[ironSword].mixRequreCounts[0]);
            p.Player.coin = 1000;
            p.Player.exp = LevelConfig.dic[3].expRequire;
            p.Player.level = 3;
        });
        ShopTests.Open<EquipExibitionFrame>("BtnEquipListener", FrameID.EQUIP_EXIBITION_FRAME);
        // The first page: the equipments of the lowest levels, in no order among the same level.
        string item = null;
        // The first page's eight cells are searched because the order among equipment of one level
        // is not fixed; the assignment inside the lambda keeps the path of the cell whose name
        // matches.
        Wait(() => (item = Enumerable.Range(0, 8).Select(i => "equipListScript/ItemGrid/" + i.ToString("D4"))
            .FirstOrDefault(path => GameSession.Label(path + "/EquipName") == ItemConfig.dic[ironSword].name)) != null);

        GameSession.Click(item + "/Icon");
        Frame<EquipHintFrame>(FrameID.EQUIP_HINT_FRAME);
        // The main button of a missing equipment opens its recipe, after which the sub button
        // forges it.
        Assert.Equal(TextConfig.dic[10016].value, GameSession.Label("BtnMainListener/Label"));
        GameSession.Click("BtnMainListener");
        Wait(() => GameSession.Label("BtnSubListener/Label") == "[ffffff]" + TextConfig.dic[2905].value);
        GameSession.Click("EquipHintFrame/SubObj/BtnSubListener");
        Wait(() => Count(ironSword) == 1);

        Assert.Equal(0, Count(fragment));
        // Forging spends the fragments and mixCost coin.
        Assert.Equal(1000 - ItemConfig.dic[ironSword].mixCost, App.Prop.Player.Coin);
        Assert.Equal(1, ServerCount(Player(account), ironSword));
    }

    // ---- skins ----

    [Fact]
    public void SkinIsUnlockedWornAndStrengthened()
    {
        Assert.True(BootTests.Boot());
        // Blade Knight's first skin; its card is the second in the grid, after the hero's own
        // look.
        HeroSkinConfig skin = HeroSkinConfig.dic[HeroConfig.dic[BladeKnight].heroSkinId[0]];
        string account = ShopTests.LoginWith(p =>
        {
            // Gold is the unlock price plus 100, so exactly 100 is left after unlocking.
            p.Player.gold = skin.unlockGold + 100;
            Give(p, SkinEssence, 3);
        });
        ShopTests.Open<SkinSysFrame>("BtnSkinListener", FrameID.SKIN_SYS_FRAME);
        GameSession.Step(0.2f);   // the tabs' first frame
        if (GameSession.Shown("skinChangeObj") == null)
        {
            GameSession.Click("SkinSysFrame/Tabs/0");   // the screen keeps the tab it was left on
        }
        Wait(() => GameSession.Shown("cardObj/cardGridGrid/1") != null);
        GameSession.Click("cardGridGrid/1");
        // The level description names the unlock price once the skin's card is chosen.
        Wait(() => GameSession.Label("levelDescLabel") == string.Format(TextConfig.dic[11053].value, skin.unlockGold));

        GameSession.Click("BtnBuyListener");
        Wait(() => ShopTests.Message == string.Format(TextConfig.dic[11052].value, skin.unlockGold));
        Assert.Equal(new[] { "OK", "Cancel" }, new[] { GameSession.Label("BtnYesListener/Label"), GameSession.Label("BtnNoListener/Label") });
        GameSession.Click("BtnYesListener");
        // An unlocked skin starts at level 0, is worn at once (SkinIdx 1) and the hero show frame
        // opens.
        Wait(() => Hero(BladeKnight).SkinsLevel[0] == 0 && App.UI.GetActivedFrame(FrameID.HERO_SHOW_FRAME) is HeroShowFrame show && show.Loaded);
        Assert.Equal(1, Hero(BladeKnight).SkinIdx);
        Assert.Equal(100, App.Prop.Player.Gold);
        // At skin level 0 the hero's skin level bonus is HeroSkinStrength.arr[0].levelHero.
        Assert.Equal(HeroSkinStrength.arr[0].levelHero, Hero(BladeKnight).HeroSkinMaxLevel);
        // The show frame is closed by its background and then by the confirm button.
        GameSession.Click("bgListener");
        GameSession.Click("btn_confirmListener");

        // Its own look again, then the skin.
        GameSession.Click("cardGridGrid/0");
        GameSession.Click("Btn1Listener");
        Wait(() => Hero(BladeKnight).SkinIdx == 0);
        Wait(() => GameSession.Shown("Btn1Listener") == null);   // worn: nothing to wear
        GameSession.Click("cardGridGrid/1");
        GameSession.Click("Btn1Listener");
        Wait(() => Hero(BladeKnight).SkinIdx == 1);

        // One level with skin essence, then as far as the rest goes.
        GameSession.Click("SkinSysFrame/Tabs/1");
        Wait(() => GameSession.Shown("BtnStrengthListener") != null);
        // One strengthening click raises the skin one level; the automatic one then spends the
        // rest of the essence, three in all, to reach level 2.
        GameSession.Click("BtnStrengthListener");
        Wait(() => Hero(BladeKnight).SkinsLevel[0] == 1);
        GameSession.Click("BtnAutoStrengthListener");
        Wait(() => Hero(BladeKnight).SkinsLevel[0] == 2);
        Assert.Equal(0, Count(SkinEssence));
        // The server keeps the first skin at 2 and -1 for the second skin, which this player has
        // not unlocked.
        Assert.Equal(new[] { 2, -1 }, ServerHero(Player(account), BladeKnight).skinLvs);
        Assert.Equal(HeroSkinStrength.arr[2].levelHero, Hero(BladeKnight).HeroSkinMaxLevel);
        Assert.Equal(string.Format(TextConfig.dic[11054].value, HeroSkinStrength.arr[2].levelHero), GameSession.Label("strengthedDescLabel"));

        // Out of essence: gold instead, when the player says yes.
        GameSession.Click("BtnStrengthListener");
        // With no essence left, the cost of the next level comes in gold, from the strength entry
        // at the current level, index 2.
        int gold = HeroSkinStrength.dic[skin.strengthIDs[2]].costGold;
        Wait(() => ShopTests.Message == string.Format(TextConfig.dic[11059].value, ItemConfig.dic[SkinEssence].name, gold));
        GameSession.Click("BtnYesListener");
        Wait(() => Hero(BladeKnight).SkinsLevel[0] == 3);
        // Of the 100 gold kept after unlocking, the level's gold price is spent.
        Assert.Equal(100 - gold, App.Prop.Player.Gold);
    }

    [Fact]
    public void SkinLevelIsTransferredToAnotherHerosSkinForGold()
    {
        Assert.True(BootTests.Boot());
        int skinA = HeroConfig.dic[BladeKnight].heroSkinId[0];
        int skinB = HeroConfig.dic[FireMage].heroSkinId[0];
        // Server setup: Blade Knight's first skin at level 3, Fire Mage's first skin unlocked at
        // level 0, and 500 gold.
        string account = ShopTests.LoginWith(p =>
        {
            ServerHero(p, BladeKnight).skinLvs[0] = 3;
            ServerHero(p, FireMage).skinLvs[0] = 0;
            p.Player.gold = 500;
        });
        ShopTests.Open<SkinSysFrame>("BtnSkinListener", FrameID.SKIN_SYS_FRAME);
        Wait(() => GameSession.Shown("cardGridGrid/1") != null);
        GameSession.Step(0.2f);   // the tabs' first frame
        GameSession.Click("SkinSysFrame/Tabs/2");
        GameSession.Click("BtnSelect1Listener");
        Frame<SelectHeroFrame>(FrameID.SELECT_HERO_FRAME);
        GameSession.Click("HeroGridGrid/1001");
        Wait(() => App.UI.GetActivedFrame(FrameID.SELECT_HERO_FRAME) == null);
        GameSession.Click("transLeCardGridGrid/1");
        // With only the first hero and skin chosen, the client refuses the transfer.
        Assert.Equal(TextConfig.dic[11062].value, ShopTests.ToastAfter(() => GameSession.Click("BtnTransformListener")));
        GameSession.Click("BtnSelect2Listener");
        Frame<SelectHeroFrame>(FrameID.SELECT_HERO_FRAME);
        GameSession.Click("HeroGridGrid/1003");
        Wait(() => GameSession.Shown("transRiCardGridGrid/1") != null);
        GameSession.Click("transRiCardGridGrid/1");
        // The cost label shows the gold of the HeroSkinTransfer entry for level 3, the level being
        // moved.
        Wait(() => GameSession.Label("costStoneLabel") == HeroSkinTransfer.dic[3].costGold.ToString());

        GameSession.Click("BtnTransformListener");
        // The level moves whole: Fire Mage's skin goes to 3 and Blade Knight's to 0, on both
        // sides.
        Wait(() => Hero(FireMage).SkinsLevel[0] == 3);
        Assert.Equal(0, Hero(BladeKnight).SkinsLevel[0]);
        Assert.Equal(500 - HeroSkinTransfer.dic[3].costGold, App.Prop.Player.Gold);
        Assert.Equal(0, ServerHero(Player(account), BladeKnight).skinLvs[0]);
        Assert.Equal(3, ServerHero(Player(account), FireMage).skinLvs[0]);
        // Back again would move nothing up: the server refuses.
        Assert.Equal("The second skin is already as strong.", ShopTests.ToastAfter(() => App.RPC.Remote.heroTransferSkin(Hero(BladeKnight).UID, skinA, Hero(FireMage).UID, skinB)));
    }

    // ---- items ----

    [Fact]
    public void ExpPotionsAreFedToAHeroFromTheBag()
    {
        Assert.True(BootTests.Boot());
        int potion = 6001;
        // Server setup: three potions 6001, one 6003, a level-5 player and Fire Mage at exactly
        // the level-5 exp, the level the player's level allows.
        string account = ShopTests.LoginWith(p =>
        {
            Give(p, potion, 3);
            Give(p, 6003, 1);
            p.Player.exp = LevelConfig.dic[5].expRequire;
            p.Player.level = 5;
            ServerHero(p, FireMage).hero_exp = HeroLevelConfig.dic[5].expRequire;
        });
        ShopTests.Open<ItemBagFrame>("BtnBagListener", FrameID.ITEM_BAG_FRAME);
        Wait(() => GameSession.Label("OffsetGrid/00000000/Count") == "3");   // the bag shows this player's items
        GameSession.Click("OffsetGrid/00000000");
        Wait(() => GameSession.Label("SubNameLabel") == "[eef8ff]" + ItemConfig.dic[potion].name);
        GameSession.Click("ItemBagFrame/SubObj/BtnInfoListener");
        ItemUseFrame use = Frame<ItemUseFrame>(FrameID.ITEM_USE_FRAME);
        Wait(() => GameSession.Shown("OpenGGrid/99887") != null);

        // The level-1 heroes are named alike (by level, grade and star); the first is Blade Knight.
        GameSession.Click("OpenGGrid/99887");
        GameSession.Step(1f);
        GameSession.Click("OpenGGrid/99887");
        GameSession.Step(1f);
        GameSession.Click("ItemUseFrame/BtnBackListener");
        // Two potions were used on Blade Knight, each giving useParam exp to a hero that starts at
        // 0.
        int exp = 2 * ItemConfig.dic[potion].useParam;
        Wait(() => Hero(BladeKnight).Exp == exp);

        // Two of the three potions are used, one remains.
        Assert.Equal(1, Count(potion));
        Assert.Equal(HeroProp.CalcLevel(exp), Hero(BladeKnight).Level);
        Assert.Equal(exp, ServerHero(Player(account), BladeKnight).hero_exp);
        // The team level caps the hero's level: nothing for a hero at the cap, the last exp of the cap at most.
        Assert.Equal("The hero has reached the highest level your team allows.", ShopTests.ToastAfter(() => App.RPC.Remote.heroUseItem(Hero(FireMage).UID, potion, 1)));
        // Priestess is below the cap, so the bigger potion is accepted but its exp stops one short
        // of level 6.
        App.RPC.Remote.heroUseItem(Hero(Priestess).UID, 6003, 1);
        Wait(() => Hero(Priestess).Exp > 0);
        // The exp ends at the level-6 threshold minus one, which keeps the hero at level 5.
        Assert.Equal(HeroLevelConfig.dic[6].expRequire - 1, Hero(Priestess).Exp);
        Assert.Equal(5, Hero(Priestess).Level);
    }

    [Fact]
    public void SaleHintSellsTheChosenCount()
    {
        Assert.True(BootTests.Boot());
        int junk = 6201;
        // Five junk items, the only stack in the bag, so it is the first cell.
        string account = ShopTests.LoginWith(p => Give(p, junk, 5));
        ShopTests.Open<ItemBagFrame>("BtnBagListener", FrameID.ITEM_BAG_FRAME);
        Wait(() => GameSession.Label("OffsetGrid/00000000/Count") == "5");   // the bag shows this player's items
        long coin = App.Prop.Player.Coin;
        GameSession.Click("OffsetGrid/00000000");
        GameSession.Click("ItemBagFrame/SubObj/BtnSaleListener");
        Frame<SaleHintFrame>(FrameID.SALE_HINT_FRAME);
        // The sale count starts at 1, so two presses give 3 and the gold label shows three times
        // the sale price.
        GameSession.Click("SaleHintFrame/MainObj/BtnAddListener");
        GameSession.Click("SaleHintFrame/MainObj/BtnAddListener");
        Assert.Equal("3", GameSession.Label("SaleHintFrame/MainObj/SaleCountLabel"));
        Assert.Equal((3 * ItemConfig.dic[junk].salePrice).ToString(), GameSession.Label("SaleHintFrame/MainObj/GoldCountLabel"));
        // Max sets the count to all five; one press down leaves 4.
        GameSession.Click("SaleHintFrame/MainObj/BtnMaxListener");
        GameSession.Click("SaleHintFrame/MainObj/BtnSubListener");
        Assert.Equal("4", GameSession.Label("SaleHintFrame/MainObj/SaleCountLabel"));

        GameSession.Click("SaleHintFrame/MainObj/BtnConfirmListener");
        // The coin check makes the wait last until the coin update has arrived too.
        Wait(() => Count(junk) == 1 && App.UI.GetActivedFrame(FrameID.SALE_HINT_FRAME) == null && App.Prop.Player.Coin > coin);
        Assert.Equal(coin + 4 * ItemConfig.dic[junk].salePrice, App.Prop.Player.Coin);
        Assert.Equal(1, ServerCount(Player(account), junk));
        // One item is left, so selling two is refused by the server.
        Assert.Equal("You do not have that many to sell.", ShopTests.ToastAfter(() => App.RPC.Remote.itemSale(junk, 2)));
    }

    [Fact]
    public void FragmentsAreForgedFromTheFragmentBag()
    {
        Assert.True(BootTests.Boot());
        int ironSword = GradeEquips(BladeKnight, 2)[0];
        int fragment = ItemConfig.dic[ironSword].mixRequreIDs[0];
        int need = ItemConfig.dic[ironSword].mixRequreCounts[0];
        // One fragment more than the recipe needs, so one is left after forging.
        string account = ShopTests.LoginWith(p =>
        {
            Give(p, fragment, need + 1);
            p.Player.coin = 1000;
        });
        // The bag is opened directly with ItemBagData(true), whose cells carry the longer path
        // used below.
        HallFrame.ActiveFrame(new ItemBagData(true));
        Frame<ItemBagFrame>(FrameID.ITEM_BAG_FRAME);
        Wait(() => GameSession.Label("OffsetGrid/99999993_00000000/Count") == (need + 1).ToString());
        GameSession.Click("OffsetGrid/99999993_00000000");
        Assert.Equal("[ffffff]" + TextConfig.dic[3400].value, GameSession.Label("BtnInfoListener/Label"));
        GameSession.Click("ItemBagFrame/SubObj/BtnInfoListener");
        Frame<ComposeHintFrame>(FrameID.COMPOSE_HINT_FRAME);
        Assert.Equal("[f0dcbe]" + ItemConfig.dic[ironSword].name, GameSession.Label("ComposeHintFrame/MainObj/NameLabel"));
        // The count label reads fragment name, owned count and needed count.
        Assert.Equal(ItemConfig.dic[fragment].name + " [96afd2]" + (need + 1) + " / " + need, GameSession.Label("ComposeHintFrame/MainObj/CountLabel"));

        GameSession.Click("BtnComposeListener");
        Wait(() => Count(ironSword) == 1);
        Assert.Equal(1, Count(fragment));
        Assert.Equal(1000 - ItemConfig.dic[ironSword].mixCost, App.Prop.Player.Coin);
        Assert.Equal(1, ServerCount(Player(account), ironSword));
        // With one fragment left the owned count takes another colour and closes its colour tag.
        Wait(() => GameSession.Label("ComposeHintFrame/MainObj/CountLabel") == ItemConfig.dic[fragment].name + " [ff0000]1[-] / " + need);
        // A second forge with one fragment is refused by the client.
        Assert.Equal(TextConfig.dic[2503].value, ShopTests.ToastAfter(() => GameSession.Click("BtnComposeListener")));
    }

    [Fact]
    public void GarbageSaleSellsAllTheJunk()
    {
        Assert.True(BootTests.Boot());
        string account = ShopTests.LoginWith(p =>
        {
            Give(p, 6201, 3);
            Give(p, 6202, 2);
        });
        long before = App.Prop.Player.Coin;
        ShopTests.Open<GarbageSaleFrame>("BtnGarbageSaleListener", FrameID.GARBAGE_SALE_FRAME);
        // Three of 6201 and two of 6202 at their sale prices, the total the frame shows in its
        // coin label.
        int coin = 3 * ItemConfig.dic[6201].salePrice + 2 * ItemConfig.dic[6202].salePrice;
        Wait(() => GameSession.Label("GarbageSaleFrame/MainObj/CoinLabel") == "[19f5ff]" + coin);

        GameSession.Click("GarbageSaleFrame/MainObj/BtnSaleListener");
        Wait(() => App.Prop.Player.Coin == before + coin);
        Assert.Equal(0, Count(6201) + Count(6202));
        Assert.Null(App.UI.GetActivedFrame(FrameID.GARBAGE_SALE_FRAME));
        // Selling closes the frame and leaves the hall with no frames stacked on it.
        Assert.Empty(((HallState)App.State.GetState(StateID.HALL_STATE)).UIStack);   // the hall is back with its buttons
        Assert.Equal(before + coin, Player(account).Player.coin);

        // The frame is opened again directly; with no junk left the sale button is refused.
        App.UI.Active(FrameID.GARBAGE_SALE_FRAME);
        Frame<GarbageSaleFrame>(FrameID.GARBAGE_SALE_FRAME);
        Assert.Equal(TextConfig.dic[11040].value, ShopTests.ToastAfter(() => GameSession.Click("GarbageSaleFrame/MainObj/BtnSaleListener")));
    }

    // ---- team ----

    [Fact]
    public void TeamFrameSavesTheChosenHeroesUpToFive()
    {
        Assert.True(BootTests.Boot());
        string account = ShopTests.LoginWith(p =>
        {
            // Each hero gets exactly its unlockItemCount stones and is summoned by RPC; a new
            // account here owns three heroes, so six after the summons.
            foreach (int id in new[] { ShieldGuard, 1005, 1008 }) Give(p, id, HeroConfig.dic[id].unlockItemCount);
        });
        foreach (int id in new[] { ShieldGuard, 1005, 1008 }) App.RPC.Remote.heroUnlock(id);
        Wait(() => App.Prop.Heros.Count == 6);

        TeamFrame.ActiveFrameByDef();
        Frame<TeamFrame>(FrameID.TEAM_FRAME);
        Wait(() => GameSession.Shown("HeroGridGrid/0005") != null);
        // All six cells are clicked, one more than a team holds; the saved team keeps five.
        for (int i = 0; i < 6; i++) GameSession.Click("HeroGridGrid/" + i.ToString("D4"));
        GameSession.Step(0.3f);
        GameSession.Click("BtnStartListener");
        Wait(() => App.Prop.GetTeamByID(7) != null && App.UI.GetActivedFrame(FrameID.TEAM_FRAME) == null);

        HeroProp[] team = App.Prop.GetTeamByID(7).Heros.Where(h => h != null).ToArray();
        Assert.Equal(5, team.Length);
        // Uids are sorted on both sides because slot order is not part of what is checked.
        Assert.Equal(team.Select(h => h.UID).OrderBy(u => u), Array.Find(Player(account).Full.teams, t => t.teamID == 7).heros.Select(h => h.uid).OrderBy(u => u));

        // The server keeps to five heroes, each once, and owned.
        long[] six = App.Prop.Heros.Select(h => h.UID).ToArray();
        // Sent straight to the server: six heroes, one hero twice and an unknown uid are each
        // refused, and the saved team keeps its five.
        Assert.Equal("A team has at most 5 heroes.", ShopTests.ToastAfter(() => App.RPC.Remote.heroTeams(7, six)));
        Assert.Equal("A hero can only be in a team once.", ShopTests.ToastAfter(() => App.RPC.Remote.heroTeams(7, new[] { six[0], six[0] })));
        Assert.Equal("You do not own this hero.", ShopTests.ToastAfter(() => App.RPC.Remote.heroTeams(7, new[] { 12345L })));
        Assert.Equal(5, Array.Find(Player(account).Full.teams, t => t.teamID == 7).heros.Length);
    }

    // ---- rules ----

    // HeroProp.GetProp: the grade's value, the star's growth times the level (with the skins' levels) above
    // the first, the worn equipment with its enhancement levels.
    [Fact]
    public void HeroStatsFollowLevelGradeStarAndEquipment()
    {
        Assert.True(BootTests.Boot());
        HeroConfig conf = HeroConfig.dic[BladeKnight];
        int sword = GradeEquips(BladeKnight, 2)[0];
        EquipConfig equip = EquipConfig.dic[sword];
        // A hero built offline, with no server: level-7 exp, star 3, grade 2, the first grade-2
        // equipment with the exp of its first two enhancement steps (so enhancement level 2), and
        // the first skin at level 1.
        var wrap = new HeroWrap
        {
            uid = 1, hero_id = BladeKnight, hero_exp = HeroLevelConfig.dic[7].expRequire, star = 3, grade = 2,
            equipIDs = new[] { sword }, equipExps = new[] { equip.enchantExps[0] + equip.enchantExps[1] },
            skillIDs = new int[0], skillLvs = new int[0], runeWraps = new RuneWrap[0],
            skinIDs = conf.heroSkinId, skinLvs = new[] { 1, -1 }, skinMaxLvs = new[] { 1, -1 },
        };
        var hero = new HeroProp();
        hero.ParseWrap(wrap);

        HeroGradeConfig grade = HeroGradeConfig.dic[conf.gradeIDs[1]];
        HeroStarConfig star = HeroStarConfig.dic[conf.starIDs[2]];
        // The level the growth counts with: the hero's 7 plus the bonus of skin level 1; growth is
        // multiplied by level - 1.
        int level = 7 + HeroSkinStrength.arr[1].levelHero;
        foreach (UnitProp.PropDef pt in new[] { UnitProp.PropDef.HP_MAX, UnitProp.PropDef.ATK_PHY, UnitProp.PropDef.ATK_MAG })
        {
            // Each GROW property is found at the same offset from its base property as HP_MAX_GROW
            // from HP_MAX; for HP_MAX the sum gives HP_MAX_GROW itself.
            double expected = grade.propValues[Array.IndexOf(grade.propIDs, (int)pt)]
                + star.propGrows[Array.IndexOf(star.propIDs, (int)pt + (int)UnitProp.PropDef.HP_MAX_GROW - (int)UnitProp.PropDef.HP_MAX)] * (level - 1);
            int e = Array.IndexOf(equip.propIDs, (int)pt);
            // Only properties the equipment has get its base value and two enchantValues, one per
            // enhancement level.
            if (e >= 0) expected += equip.propValues[e] + 2 * equip.enchantValues[e];
            Assert.Equal(expected, hero.GetProp(pt), 6);
        }
        Assert.Equal(2, hero.GetEquipLv(sword));
        // Without the equipment, only its part goes.
        Assert.Equal(hero.GetProp(UnitProp.PropDef.ATK_PHY) - equip.propValues[0] - 2 * equip.enchantValues[0], hero.GetProp(UnitProp.PropDef.ATK_PHY, false), 6);
    }

    // What the server refuses whatever the client sends: equipment not of the grade or above the hero's
    // level, a summon without stones or of an owned hero, forging without materials.
    [Fact]
    public void ServerRefusesEquipmentSummonsAndForgingTheRulesForbid()
    {
        Assert.True(BootTests.Boot());
        int ironSword = GradeEquips(BladeKnight, 2)[0];
        int rustySword = GradeEquips(BladeKnight, 1)[0];
        // Server setup: an Iron Sword in the bag, three universal fragments, two sword fragments
        // and 5000 coin.
        string account = ShopTests.LoginWith(p =>
        {
            Give(p, ironSword, 1);
            Give(p, UniversalFragment, 3);
            Give(p, ItemConfig.dic[ironSword].mixRequreIDs[0], 2);
            p.Player.coin = 5000;
        });
        long uid = Hero(BladeKnight).UID;

        // The Iron Sword belongs to grade 2 while Blade Knight is at grade 1.
        Assert.Equal("This equipment is not for the hero's grade.", ShopTests.ToastAfter(() => App.RPC.Remote.heroEquip(uid, ironSword)));
        // The Rusty Sword is of the right grade but not in the bag.
        Assert.Equal("You have no Rusty Sword.", ShopTests.ToastAfter(() => App.RPC.Remote.heroEquip(uid, rustySword)));
        // Shield Guard has no stones, and Blade Knight is owned already.
        Assert.Equal("Not enough soul stones to summon Shield Guard.", ShopTests.ToastAfter(() => App.RPC.Remote.heroUnlock(ShieldGuard)));
        Assert.Equal("Blade Knight is already yours", ShopTests.ToastAfter(() => App.RPC.Remote.heroUnlock(BladeKnight)));
        // Two fragments and the universal ones up to mixInsteadLimit (2) are not the five an Iron Sword needs.
        Assert.Equal("Not enough materials to forge this.", ShopTests.ToastAfter(() => App.RPC.Remote.itemSynthesis(ironSword)));
        // The refused forging spends neither universal fragments nor coin.
        Assert.Equal(3, ServerCount(Player(account), UniversalFragment));
        Assert.Equal(5000, Player(account).Player.coin);
    }

    [Fact]
    public void ForgingFillsMissingFragmentsWithUniversalOnesUpToTheLimit()
    {
        Assert.True(BootTests.Boot());
        int ironSword = GradeEquips(BladeKnight, 2)[0];
        ItemConfig conf = ItemConfig.dic[ironSword];
        int fragment = conf.mixRequreIDs[0];
        // With an Iron Sword needing five and a limit of 2, three fragments and three universal
        // ones are given and coin exactly equal to mixCost.
        string account = ShopTests.LoginWith(p =>
        {
            Give(p, fragment, conf.mixRequreCounts[0] - conf.mixInsteadLimit);
            Give(p, UniversalFragment, conf.mixInsteadLimit + 1);
            p.Player.coin = conf.mixCost;
        });
        // The client's own check already accepts the recipe before the request is sent.
        Assert.True(App.Prop.GetItemByID(ironSword).CanMix());

        // Forging takes three fragments and two universal ones, leaving one universal fragment and
        // 0 coin.
        App.RPC.Remote.itemSynthesis(ironSword);
        Wait(() => Count(ironSword) == 1);
        Assert.Equal(0, Count(fragment));
        Assert.Equal(1, Count(UniversalFragment));
        Assert.Equal(0, App.Prop.Player.Coin);
        Assert.Equal(1, ServerCount(Player(account), UniversalFragment));
    }
}
