/*
 * Builds the data object that opens a UI frame from a shortcut ID, and checks whether the player's
 * level unlocks that target. UIData carries only a FrameID, which Clone copies. Create maps each
 * ID either to a subclass (stage info, daily task, recharge) or to a plain UIData for the matching
 * frame. CheckLv gates selected IDs through HallFrame.CheckFuncLv, using a requirement read from
 * TextConfig.
 */
using UnityEngine;
using System;

internal class UIData
{
    public UIData(FrameID id)
    {
        ID = id;
    }

    public FrameID ID { get; set; }

    /// <summary>
    /// Subclasses that add fields need their own override, since this version copies only ID.
    /// </summary>
    public virtual UIData Clone()
    {
        return new UIData(ID);
    }
}

internal class UIDataProducer
{
    /// <summary>
    /// Values start at 1001. Create's default branch casts any unlisted value straight to FrameID,
    /// so an unlisted number must itself be a meaningful FrameID value.
    /// </summary>
    public enum ID
    {
        StageInfoFrame_Common = 1001,
        StageInfoFrame_Elite = 1002,
        StageInfoFrame_CavernsOfTime = 1003,
        StageInfoFrame_Trials = 1004,
        StageInfoFrame_Expedition = 1005,

        HeroBagFrame = 1006,
        ArenaFrame = 1007,
        EquipEnhanceFrame = 1008,
        MakeCoinFrame = 1009,
        TreasureFrame = 1010,
        Recharge = 1011,
        Rune = 1012,
        
        
        Boss = 1013,

        SkinSys = 1014,
        
        Lotto = 1015,

        DailyTask = 1016,
    }

    public static UIData Create(ID id)
    {
        switch (id)
        {
            // All five stage IDs open a StageInfoData that starts in the StageGroup state. They
            // differ only in StageInfoFrame.Type.
            case ID.StageInfoFrame_Common:
                return new StageInfoData(
                    StageInfoFrame.Type.Common,
                    StageInfoFrame.State.StageGroup);
            case ID.StageInfoFrame_Elite:
                return new StageInfoData(
                    StageInfoFrame.Type.Elite,
                    StageInfoFrame.State.StageGroup);
            case ID.StageInfoFrame_CavernsOfTime:
                return new StageInfoData(
                    StageInfoFrame.Type.CavernsOfTime,
                    StageInfoFrame.State.StageGroup);
            case ID.StageInfoFrame_Trials:
                return new StageInfoData(
                    StageInfoFrame.Type.Trials,
                    StageInfoFrame.State.StageGroup);
            case ID.StageInfoFrame_Expedition:
                return new StageInfoData(
                    StageInfoFrame.Type.Expedition,
                    StageInfoFrame.State.StageGroup);
            case ID.DailyTask:
                return new TaskFrameData(TaskFrame.Type.Daily);

            case ID.HeroBagFrame:
                return new UIData(FrameID.HERO_BAG_FRAME);
            case ID.ArenaFrame:
                return new UIData(FrameID.ARENA_FRAME);
            case ID.EquipEnhanceFrame:
                return new UIData(FrameID.EQUIP_ENHANCE_FRAME);
            case ID.MakeCoinFrame:
                return new UIData(FrameID.MAKE_COIN_FRAME);
            case ID.TreasureFrame:
                return new UIData(FrameID.TREASURE_FRAME);
            case ID.Recharge:
                return new RechargeData(false);
            case ID.Rune:
                return new UIData(FrameID.RUNESTONE_FRAME);
            case ID.Boss:
                return new UIData(FrameID.BOSS_FRAME);
            case ID.SkinSys:
                return new UIData(FrameID.SKIN_SYS_FRAME);
            case ID.Lotto:
                return new UIData(FrameID.LOTTO_FRAME);
            // An unlisted ID is reinterpreted as a FrameID. For example, a value of 1017 would
            // build a UIData for whatever FrameID has the value 1017.
            default:
                return new UIData((FrameID)id);
        }
    }

    /// <summary>
    /// Returns true without any check for the Common stage, hero bag, treasure, recharge, skin,
    /// lotto and daily task IDs, and for any unlisted value. Every other ID passes the value of a
    /// fixed TextConfig entry to HallFrame.CheckFuncLv and returns its answer.
    /// </summary>
    public static bool CheckLv(ID id)
    {
        switch (id)
        {
            case ID.StageInfoFrame_Elite:
                return HallFrame.CheckFuncLv(TextConfig.dic[3115].value);
            case ID.StageInfoFrame_CavernsOfTime:
                return HallFrame.CheckFuncLv(TextConfig.dic[3107].value);
            case ID.StageInfoFrame_Trials:
                return HallFrame.CheckFuncLv(TextConfig.dic[3109].value);
            case ID.StageInfoFrame_Expedition:
                return HallFrame.CheckFuncLv(TextConfig.dic[3111].value);
            case ID.ArenaFrame:
                return HallFrame.CheckFuncLv(TextConfig.dic[3105].value);
            case ID.EquipEnhanceFrame:
                return HallFrame.CheckFuncLv(TextConfig.dic[3108].value);
            case ID.MakeCoinFrame:
                return HallFrame.CheckFuncLv(TextConfig.dic[3106].value);
            case ID.Rune:
                return HallFrame.CheckFuncLv(TextConfig.dic[3189].value);
            case ID.Boss:
                return HallFrame.CheckFuncLv(TextConfig.dic[3113].value);
            default:
                return true;
        }
    }
}
