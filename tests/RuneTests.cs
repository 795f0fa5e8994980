using System;
using System.Linq;
using Xunit;

// Runes: casting, the bag, breaking down, equipping and upgrading, played through RunestoneFrame and
// the client's own network code against the game server stand-in in-process (GameSession; ShopTests' helpers).
[Collection("engine")]
public class RuneTests
{
    [Fact]
    public void CastingRunsSixStepsOfRisingCostThenCollectsIntoTheBag()
    {
        // The fragments cover exactly the six costs of 101 to 106, so the balance ends at 0, as
        // checked after the loop.
        string account = ShopTests.LoginWith(p =>
        {
            p.Player.level = 7;
            p.Player.exp = LevelConfig.dic[7].expRequire;
            p.Player.runeFrag = Enumerable.Range(101, 6).Sum(id => RuneCreateConfig.dic[id].fragmentRequired);
        });
        ShopTests.Open<RunestoneFrame>("BtnRuneListener", FrameID.RUNESTONE_FRAME);

        // Step n casts with RuneCreateConfig 101+n. The cost label and description are read before
        // the click.
        for (int step = 0; step < 6; step++)
        {
            RuneCreateConfig conf = RuneCreateConfig.dic[101 + step];
            int frag = App.Prop.Player.RuneFrag;
            Assert.Equal(conf.fragmentRequired.ToString(), GameSession.Label("CastingCostLabel"));
            Assert.Equal(conf.desc, GameSession.Label("LuckyLabel"));
            GameSession.Click("BtnCastingListener");
            // The answer arrives asynchronously, so the test waits for the cast list to grow by
            // one.
            ShopTests.Wait(() => App.Prop.CastRuneList.Count == step + 1);
            Assert.Equal(frag - conf.fragmentRequired, App.Prop.Player.RuneFrag);
            // The new rune sits at Idx equal to the step, and its id must be a bonus of one of
            // that step's chests.
            RuneProp rune = App.Prop.CastRuneList.Single(r => r.Idx == step);
            Assert.Contains(conf.chestIDs, chest => RuneChestConfig.dic[chest].bonusIDs.Contains(rune.RuneId));
        }
        Assert.Equal(0, App.Prop.Player.RuneFrag);

        // Six runes cast: the seventh is refused by the frame and by the server.
        Assert.Equal(TextConfig.dic[10038].value, ShopTests.ToastAfter(() => GameSession.Click("BtnCastingListener")));
        // Calling the RPC directly shows the server refuses a seventh cast on its own, apart from
        // the frame.
        Assert.Equal(TextConfig.dic[10038].value, ShopTests.ToastAfter(() => App.RPC.Remote.RuneCast()));

        // The order is captured before collecting, because collecting empties CastRuneList.
        int[] cast = App.Prop.CastRuneList.OrderBy(r => r.Idx).Select(r => r.RuneId).ToArray();
        GameSession.Click("BtnRestartListener");
        ShopTests.Wait(() => App.Prop.CastRuneList.Count == 0 && App.Prop.RuneProps.Count(r => r.RuneId != 0) == 6);
        Assert.Equal(cast, App.Prop.RuneProps.OrderBy(r => r.Idx).Select(r => r.RuneId));
        // The server's copy of the bag must hold the same runes in the same order as the client's.
        Assert.Equal(cast, ShopTests.Player(account).Full.runes.Select(r => r.runeId));
        // After collecting, the label is back at step 101's cost, with a leading colour tag.
        Assert.Equal("[ff0000]" + RuneCreateConfig.dic[101].fragmentRequired, GameSession.Label("CastingCostLabel"));

        // Casting all at once needs VIP 5.
        GameSession.Click("BtnMultiCastingListener");
        ShopTests.Wait(() => ShopTests.Message == TextConfig.dic[10039].value);
        // The dialog is dismissed so the next clicks reach the frame.
        GameSession.Click("BtnNoListener");

        // The rules page.
        GameSession.Click("BtnExplainListener");
        // The config text holds line breaks as a literal backslash-n, which the label shows as
        // real newlines.
        ShopTests.Wait(() => GameSession.Label("RuneExplainFrame/Main/ContentLabel") == TextConfig.dic[6001].value.Replace("\\n", "\n"));
        GameSession.Click("RuneExplainFrame/Main/BtnBackListener");
    }

    [Fact]
    public void BagRunesBreakDownIntoPowerAndEquippedRunesUpgradeWithIt()
    {
        // A chipped fury rune (type 1, grade 1) and a chipped guard rune (type 2) in the bag.
        string account = ShopTests.LoginWith(p =>
        {
            p.Player.level = 7;
            p.Player.exp = LevelConfig.dic[7].expRequire;
            p.Player.runePower = 0;
            // The bag starts with slots 0 and 1 filled.
            p.Full.runes = new[] { new RuneWrap { idx = 0, runeId = 1051 }, new RuneWrap { idx = 1, runeId = 2071 } };
        });
        ShopTests.Open<RunestoneFrame>("BtnRuneListener", FrameID.RUNESTONE_FRAME);
        RuneConfig fury = RuneConfig.dic[1051];
        RuneConfig guard = RuneConfig.dic[2071];

        // Break the guard rune down from the bag: its level-1 energyDecomposed as power.
        GameSession.Click("Grid1Grid/01");
        // The test waits until the selection shows before breaking the rune down.
        ShopTests.Wait(() => GameSession.Label("BagTitleObj/LvLabel") == "Lv1");
        GameSession.Click("BtnChangeListener");
        // Index 0 of energyDecomposed is the level-1 value, and power started at 0.
        ShopTests.Wait(() => App.Prop.Player.RunePower == guard.energyDecomposed[0]);
        // RuneId 0 marks the bag slot as empty.
        Assert.Equal(0, App.Prop.RuneProps.Single(r => r.Idx == 1).RuneId);

        // Equip the fury rune on a hero's first slot (runeType 1), the hero chosen on the frame's hero page.
        HeroProp hero = App.Prop.Heros.First(h => h.Conf.runeType[0] == fury.type);
        GameSession.Click("Tabs/CBPropCheckbox");
        GameSession.Click("btn_selectHeroListener");
        ShopTests.Wait(() => GameSession.Shown("SelectHeroFrame/MainObj/HeroGridGrid/" + hero.ID) != null);
        GameSession.Click("SelectHeroFrame/MainObj/HeroGridGrid/" + hero.ID);
        ShopTests.Wait(() => App.UI.GetActivedFrame(FrameID.SELECT_HERO_FRAME) == null);
        App.RPC.Remote.RuneEquip(0, hero.UID, 0);
        ShopTests.Wait(() => App.Prop.GetHeroByUID(hero.UID).Runes[0].RuneId == fury.id);
        GameSession.Click("PropItemListener/0");
        Assert.Equal("Remove", GameSession.Label("ReplaceLabel"));   // a worn rune, none chosen in the bag
        Assert.Equal(0, App.Prop.RuneProps.Single(r => r.Idx == 0).RuneId);
        // At level 1 the equipped rune gives propValue[0].
        Assert.Equal(fury.propValue[0], App.Prop.GetHeroByUID(hero.UID).Runes[0].Prop);

        // A slot of another rune type refuses it.
        int wrongSlot = Array.FindIndex(hero.Conf.runeType, t => t != fury.type);
        // This rune is written straight into the server's bag slot 0, so there is something to try
        // on the wrong slot.
        ShopTests.Player(account).Full.runes[0].runeId = 1061;
        Assert.Equal(TextConfig.dic[10050].value, ShopTests.ToastAfter(() => App.RPC.Remote.RuneEquip(0, hero.UID, wrongSlot)));

        // Upgrade: the power to the next energyRequired step, once there is enough of it.
        int need = fury.energyRequired[1];
        // The power left from breaking down the guard rune is below level 2's requirement, so the
        // upgrade is refused with text 10051.
        Assert.True(App.Prop.Player.RunePower < need);
        Assert.Equal(TextConfig.dic[10051].value, ShopTests.ToastAfter(() => App.RPC.Remote.RuneUpgrade(hero.UID, 0)));
        // Power is set server-side to exactly the requirement. Power reads 0 after the upgrade, so
        // the upgrade spends all of it.
        ShopTests.Player(account).Player.runePower = need;
        App.RPC.Remote.RuneUpgrade(hero.UID, 0);
        ShopTests.Wait(() => App.Prop.GetHeroByUID(hero.UID).Runes[0].Lv == 2);
        Assert.Equal(0, App.Prop.Player.RunePower);
        Assert.Equal(fury.propValue[1], App.Prop.GetHeroByUID(hero.UID).Runes[0].Prop);

        // Taking it off puts it in an empty bag slot, with its exp.
        App.RPC.Remote.RuneEquip(1, hero.UID, 0);
        ShopTests.Wait(() => App.Prop.GetHeroByUID(hero.UID).Runes[0].RuneId == 0);
        RuneProp back = App.Prop.RuneProps.Single(r => r.Idx == 1);
        Assert.Equal(fury.id, back.RuneId);
        // The rune keeps level 2 when it returns to the bag.
        Assert.Equal(2, back.Lv);
    }
}
