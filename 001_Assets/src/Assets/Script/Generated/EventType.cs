namespace tutorial
{
    /// <summary>
    /// Members are numbered by position from Default = 0, so inserting one shifts every later
    /// value.
    /// </summary>
    public enum EventType
    {
        Default,
        NextWave,  //从走路到怪物出现的时候
        HeroSkillActive, //主英雄主动技能激活
        HeroCanEquip,//有装备可装备
        HeroCanGradeUP,//英雄可进阶
        MissionFinish,//任意一个任务完成
        PrevioutTutorialFinish,//前一个教学结束结束。觉得不符合要求的都是这样
        BattleStart,//战斗开始
        BattleEnd,//战斗结束
        WaveStart,//新一波开始
        HeroCanCall,//英雄可以召唤
        EquipCanEnhance,//装备可以强化
        FBEnable,//第一个副本开启
        HeroCanStarUP,//英雄可以升星
        ValidEquipForHero,//有可以装备——结合英雄
        TriggerOnce,//只触发一次(进入界面时)
    }
}
