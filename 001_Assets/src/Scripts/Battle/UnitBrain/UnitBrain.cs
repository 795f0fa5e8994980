/*
 * Drives one battle unit's reactions to battle events: entering a battle, moving to the next wave,
 * winning, taking damage or healing, gaining energy and dying. Damage and healing go from BeHurted
 * or ChangeHpBuff into ChangeHp and then OnChangeHp, which applies the HP change outside replay
 * and starts EdgeDead once HP is at or below zero. EdgeDead marks the unit, strips its skills and
 * uses a timer to call Dead, which drops coins, grants kill rewards and attaches the death script.
 * In replay, ReplayBeHurted writes the recorded HP and EP onto the units and calls ChangeHp only
 * to show the changes and run the death check. Destroy clears the unit reference, and the
 * animation and timer callbacks test for that before they use it.
 */
using System;
using UnityEngine;
using dalmetor;

internal class UnitBrain
{
    /// <summary>
    /// The unit this brain acts for. The constructor sets it and Destroy sets it back to null.
    /// </summary>
    private BevUnit m_BevUnit;
    public UnitBrain(BevUnit figureUnit)
    {
        m_BevUnit = figureUnit;
    }

    public void EnterBattle()
    {
        // The move component is resumed before Move is called.
        m_BevUnit.aUnitMove.Resume();
        m_BevUnit.Move();
    }

    public void MoveToNextWave()
    {
        // HP and EP are reset first. The looping "move" clip then plays, the move component heads
        // for the next wave and the unit is turned to face Left.
        m_BevUnit.HpAndEpRes();
        m_BevUnit.Play("move", dalmetorAnimator.WrapMode.Loop, null, null, true);
        m_BevUnit.aUnitMove.MoveToNextWave();
        m_BevUnit.SetUnitOrientation(UnitLeftOrRight.Left);
    }

    public void PlayDeadAni()
    {
        // When the unit has no "dead" clip, the battle is told at once that the death animation
        // has completed. Play is still called below.
        if(!m_BevUnit.ContainsClip("dead"))
        {
            BattleApp.aBattle.SomeOneUnitDeadAniCompleted(m_BevUnit);
        }
        m_BevUnit.Resume();
        // The completion callback checks m_BevUnit because Destroy may have cleared it before the
        // one-shot clip ends.
        m_BevUnit.Play("dead", dalmetorAnimator.WrapMode.Once, delegate(string a)
            {
                if (m_BevUnit == null)
                {
                    return;
                }
                m_BevUnit.aTk2dUnitNormalEvent.AnimationCompleted(a);
            }, new Action<string, string>(m_BevUnit.aTk2dUnitNormalEvent.AnimationEventTriggered), true);
    }

    public void DropCoin()
    {
        // OnBattleDead receives the unit's position for every kind of unit. Only a MonsterProp
        // with a positive CoinOnDead then shows the coin text.
        m_BevUnit.aUnitAttribute.aUnitProp.OnBattleDead(m_BevUnit.aPostion);
        if (m_BevUnit.aUnitAttribute.aUnitProp is MonsterProp)
        {
            MonsterProp monsterProp = (MonsterProp)m_BevUnit.aUnitAttribute.aUnitProp;
            if (monsterProp.CoinOnDead > 0)
            {
                AddCoin(monsterProp.CoinOnDead);
            }
        }
    }

    /// <summary>
    /// First stage of death. It plays the death animation, sets life state to EdgeDead, zeroes HP
    /// and EP, removes and pauses every skill and reports the death. It then schedules Dead through
    /// a one-shot timer.
    /// </summary>
    private void EdgeDead(BevUnit attacker)
    {
        this.PlayDeadAni();
        m_BevUnit.aUnitAttribute.aLifeState = UnitLiftState.EdgeDead;
        m_BevUnit.aUnitAttribute.aUnitProp.CurHP = 0.0;
        m_BevUnit.aUnitAttribute.aUnitProp.CurEP = 0.0;
        UnitSkill[] aSkills = m_BevUnit.aSkills;
        for (int i = 0; i < aSkills.Length; i++)
        {
            UnitSkill unitSkill = aSkills[i];
            BattleApp.aSkill.RemoveSkill(unitSkill);
            BattleApp.aSkillTime.PauseTime(unitSkill);
            unitSkill.EdgeDead();
        }
        BattleApp.aBattle.SomeOneUnitDead(m_BevUnit);
        // Units that cannot revive get a delay of 0 s. Revivable units wait 2 s, or 6 s in replay.
        // For example, a revivable unit in replay calls Dead 6 s after this point.
        float delayTime = 0f;
        if (m_BevUnit.aFigureUnitCnf.canRevive)
        {
            if (BattleApp.aBattle.IsRePlay())
            {
                delayTime = 6f;
            }
            else
            {
                delayTime = 2f;
            }
        }
        NormalEvent normalEvent = new NormalEvent();
        // The timer can fire after Destroy, so the callback returns when the unit reference is
        // gone.
        normalEvent.CallbackEvent = delegate
           {
               if (m_BevUnit == null)
               {
                   return;
               }
               Dead(attacker);
           };
        App.aTimer.AddTimer(delayTime, normalEvent, TimerType.Once, true);
    }

    private void Dead(BevUnit attacker)
    {
        // If the unit is no longer edge-dead or dead when the timer fires, all death steps are
        // skipped. ReplayBeHurted sets the unit to Living when it receives a recorded heal.
        if (!m_BevUnit.GetEdgeDeadOrDeadState())
        {
            return;
        }
        DropCoin();
        // Kill rewards (the skill trigger, jump text entry 1 and killEP energy) are given only
        // outside replay and only when there is an attacker. KillSelf passes no attacker.
        if (!BattleApp.aBattle.IsRePlay())
        {
            if (attacker != null)
            {
                attacker.TriggerSkillWhenKillSomeOne();
                BattleApp.aBattle.atk2dBattleFrame.ShowText(attacker, BattleJumpTextConfig.dic[1].desc, BattleJumpTextConfig.dic[1].texIdx, Vector3.one * 0.5f, LanguageType.Chinese);
                attacker.AddAngerPoint((float)BattleInitConfig.dic[0].killEP);
            }
        }
        m_BevUnit.aObj.AddComponent<UnitDeadScript>();
        m_BevUnit.aUnitAttachEffect.UnitDead();
        AudioMgr.PlaySE(m_BevUnit.aFigureUnitCnf.deadSeName);
    }

    public void Win()
    {
        // Only units still Living play the looping win clip.
        if (m_BevUnit.aUnitAttribute.aLifeState == UnitLiftState.Living)
        {
            m_BevUnit.Play("win", dalmetorAnimator.WrapMode.Loop, null, null, true);
        }
    }

    public void BeHurted(int point, BevUnit attacker, ImpUnitSkill attackerImpSkill, bool isCrt)
    {
        // A buff that blocks this kind of hurt cancels the hit completely. A target already dying
        // takes no damage, and the attacker is told about it through BeAttackerDead.
        if (!UnitBrainAssist.CheckReceiveHurt(m_BevUnit, attackerImpSkill.aUnitSkill))
        {
            return;
        }
        if (m_BevUnit.GetEdgeDeadOrDeadState())
        {
            attacker.BeAttackerDead(m_BevUnit);
            return;
        }
        // The damage is negated here because ChangeHp treats negative points as damage.
        ChangeHp(-point, isCrt, attacker);
        m_BevUnit.PlayBeHitAni(attackerImpSkill.aImpSkillCnf.id);
        TriggerRelativelySkill(attackerImpSkill);
    }

    public void ChangeHpBuff(int point, ImpUnitSkill attackerImpSkill)
    {
        // The buff check only blocks negative points, so heals pass through it. In replay this
        // returns without any change. Otherwise the owner of the attacking skill is credited.
        if (!UnitBrainAssist.CheckReceiveHurt(m_BevUnit, attackerImpSkill.aUnitSkill) && point < 0)
        {
            return;
        }
        if (BattleApp.aBattle.IsRePlay())
        {
            return;
        }
        ChangeHp(point, attackerImpSkill.aUnitSkill.aSkillOwner);
    }

    public void ChangeHp(int point, BevUnit attacker)
    {
        ChangeHp(point, false, attacker);
    }

    /// <summary>
    /// Positive points heal, negative points damage, and zero is ignored. Each non-zero change goes
    /// through OnChangeHp and then shows floating text: index 1 with a "+" for heals, index 0 for
    /// damage.
    /// </summary>
    public void ChangeHp(int point, bool isCrt, BevUnit attacker)
    {
        if (point >= 0)
        {
            if (point == 0)
            {
                return;
            }
            // Healing a unit that is already dying does not revive it. Its HP and EP are forced to
            // zero instead.
            if (m_BevUnit.GetEdgeDeadOrDeadState())
            {
                m_BevUnit.aUnitAttribute.aUnitProp.CurHP = 0.0;
                m_BevUnit.aUnitAttribute.aUnitProp.CurEP = 0.0;
                return;
            }
            if (BattleApp.aBuff.CheckBuffState(m_BevUnit, BuffStateType.ForbidHp) && !BattleApp.aBattle.IsRePlay())
            {
                return;
            }
            OnChangeHp(point, attacker);
            BattleApp.aBattle.atk2dBattleFrame.ShowText(m_BevUnit, "+" + point, 1, new Vector3(0.8f, 0.8f, 0.8f), isCrt);
            if (!BattleApp.aBattle.IsRePlay())
            {
                // The cap on max HP is applied after OnChangeHp has added the heal, and only
                // outside replay.
                if (m_BevUnit.aUnitAttribute.aUnitProp.CurHP > m_BevUnit.aUnitAttribute.aMaxHp)
                {
                    m_BevUnit.aUnitAttribute.aUnitProp.CurHP = m_BevUnit.aUnitAttribute.aMaxHp;
                }
            }
        }
        else
        {
            if (m_BevUnit.GetEdgeDeadOrDeadState())
            {
                return;
            }
            OnChangeHp(point, attacker);
            if (!BattleApp.aBattle.IsRePlay())
            {
                // The life bar receives the HP from before the hit. For example, 100 HP hit for
                // -30 leaves CurHP at 70, and the bar gets 70 - (-30) = 100.
                BattleApp.aBattle.atk2dBattleFrame.ShowLifeBar(m_BevUnit, (float)m_BevUnit.aUnitAttribute.aUnitProp.CurHP - (float)point);
            }
            BattleApp.aBattle.atk2dBattleFrame.ShowText(m_BevUnit, point.ToString(), 0, new Vector3(0.8f, 0.8f, 0.8f), isCrt);
        }
    }

    /// <summary>
    /// HP is added only outside replay. The death check always runs, so in replay the HP that
    /// ReplayBeHurted has already written decides whether the unit dies. SaveData records every
    /// change, including the one that kills the unit.
    /// </summary>
    private void OnChangeHp(int point, BevUnit attacker)
    {
        if (!BattleApp.aBattle.IsRePlay())
        {
            m_BevUnit.aUnitAttribute.aUnitProp.CurHP += (double)point;
        }
        if (m_BevUnit.aUnitAttribute.aUnitProp.CurHP <= 0.0)
        {
            this.EdgeDead(attacker);
        }
        BattleApp.aOutput.SaveData(attacker, point);
    }

    /// <summary>
    /// Only positive gains count. The sum is truncated to an int and clamped to 0..maxEP. For
    /// example, with maxEP 100, CurEP 95.5 plus 10 gives 105.5, which becomes 105 and then 100.
    /// </summary>
    public void ChangeEp(int point)
    {
        if (point <= 0)
        {
            return;
        }
        BattleApp.aBattle.atk2dBattleFrame.ShowTextEp(m_BevUnit, "+" + point, 3, new Vector3(0.8f, 0.8f, 0.8f));
        m_BevUnit.aUnitAttribute.aUnitProp.CurEP += (double)point;
        m_BevUnit.aUnitAttribute.aUnitProp.CurEP = (double)Mathf.Clamp((int)m_BevUnit.aUnitAttribute.aUnitProp.CurEP, 0, BattleInitConfig.dic[0].maxEP);
    }

    /// <summary>
    /// Runs only outside replay, and only when the skill's owner has the configured follow-up
    /// skill. TriggerRate uses the configured rate. WhenTargetNotDie triggers with rate 1 only if
    /// this unit survived the hit. Any other condition does nothing.
    /// </summary>
    private void TriggerRelativelySkill(ImpUnitSkill impSkill)
    {
        if (BattleApp.aBattle.IsRePlay())
        {
            return;
        }
        if (!impSkill.aUnitSkill.aSkillOwner.ExistSkill(impSkill.aImpSkillCnf.triggerSkillId))
        {
            return;
        }
        switch ((TriggerSkillIdCond)impSkill.aImpSkillCnf.triTriggerCond)
        {
            case TriggerSkillIdCond.TriggerRate:
                {
                    impSkill.aUnitSkill.aSkillOwner.TriggerTheSkill(impSkill.aImpSkillCnf.triggerSkillId, (float)impSkill.aImpSkillCnf.triggerRate, true);
                    break;
                }
            case TriggerSkillIdCond.WhenTargetNotDie:
                {
                    if (!m_BevUnit.GetEdgeDeadOrDeadState())
                    {
                        impSkill.aUnitSkill.aSkillOwner.TriggerTheSkill(impSkill.aImpSkillCnf.triggerSkillId, 1f, true);
                    }
                    break;
                }
        }
    }

    public void KillSelf()
    {
        // Deals CurHP + 1 damage after truncation, so HP always ends below zero. For example, 57.4
        // HP gives -(int)58.4 = -58, leaving -0.6 and starting EdgeDead with no attacker.
        ChangeHp((int)(-(int)(m_BevUnit.aUnitAttribute.aUnitProp.CurHP + 1.0)), null);
    }

    public void AddCoin(int coin)
    {
        // The coin text is placed 20 units above the unit and moved toward the camera on z.
        BattleApp.aBattle.atk2dBattleFrame.ShowText(m_BevUnit.aPostion + new Vector3(0f, 20f, -10f), "+" + coin, 3, new Vector3(0.6f, 0.6f, 0.6f), LanguageType.English);
    }

    public void Destroy()
    {
        m_BevUnit = null;
    }

    /// <summary>
    /// Applies one recorded skill effect to the target and, when it can be found, to the attacker.
    /// Both are looked up by UID, and only the target is required. effectState values 1–3 record
    /// zero output and show jump text entries 9, 6 and 7. Value 4 marks the hit as critical.
    /// </summary>
    public void ReplayBeHurted(PlayBackSkillEffect data)
    {
        BevUnit attacker = BattleApp.aBattle.GetBevUnitByUID(data.srcUID);
        BevUnit beAttacker = BattleApp.aBattle.GetBevUnitByUID(data.UID);
        if (beAttacker == null)
        {
            return;
        }
        bool isCrt = false;
        switch (data.effectState)
        {
            case 1:
                BattleApp.aOutput.SaveData(attacker, 0);
                BattleApp.aBattle.atk2dBattleFrame.ShowText(beAttacker, BattleJumpTextConfig.dic[9].desc, BattleJumpTextConfig.dic[9].texIdx, Vector3.one * 0.5f, LanguageType.Chinese);
                break;
            case 2:
                BattleApp.aOutput.SaveData(attacker, 0);
                BattleApp.aBattle.atk2dBattleFrame.ShowText(beAttacker, BattleJumpTextConfig.dic[6].desc, BattleJumpTextConfig.dic[6].texIdx, Vector3.one * 0.5f, LanguageType.Chinese);
                break;
            case 3:
                BattleApp.aOutput.SaveData(attacker, 0);
                BattleApp.aBattle.atk2dBattleFrame.ShowText(beAttacker, BattleJumpTextConfig.dic[7].desc, BattleJumpTextConfig.dic[7].texIdx, Vector3.one * 0.5f, LanguageType.Chinese);
                break;
            case 4:
                isCrt = true;
                break;
        }
        // The difference is taken before the recorded HP, floored at zero, overwrites CurHP.
        // ChangeHp below does not add it again in replay; it only shows text and runs the death
        // check.
        double hpChange = data.curHP - beAttacker.aUnitAttribute.aUnitProp.CurHP;
        Logger.LogMsg(string.Concat(new object[]
                   {
                       beAttacker.aUnitAttribute.aUnitLOR, 
                       "  beAttacker preHP:", 
                       beAttacker.aUnitAttribute.aUnitProp.CurHP, 
                       "  curHp:", 
                       data.curHP, 
                       "  result:", 
                       hpChange, 
                       "  uid:", 
                       beAttacker.UID, 
                       " ", 
                       beAttacker.name
            }));
        beAttacker.aUnitAttribute.aUnitProp.CurHP = Math.Max(0.0, data.curHP);
        BattleApp.aBattle.atk2dBattleFrame.ShowLifeBar(beAttacker, (float)beAttacker.aUnitAttribute.aUnitProp.CurHP + (float)hpChange);
        if (beAttacker.aUnitAttribute.aUnitProp.CurHP == 0.0)
        {
            if (attacker != null)
            {
                BattleApp.aBattle.atk2dBattleFrame.ShowText(attacker, BattleJumpTextConfig.dic[1].desc, BattleJumpTextConfig.dic[1].texIdx, Vector3.one * 0.5f, LanguageType.Chinese);
            }
            Logger.LogMsg(beAttacker.aUnitAttribute.aUnitOrientation.ToString() + " : " + beAttacker.aTrans.name);
        }
        double epChange = data.curEP - beAttacker.aUnitAttribute.aUnitProp.CurEP;
        // Any non-zero difference is widened to a magnitude of at least 1, so a change such as
        // -0.4 becomes -1 instead of being dropped by ChangeHp's zero check. Gains set the unit to
        // Living before ChangeHp, because the heal branch of ChangeHp tests the dead state.
        if (Math.Abs(hpChange) > float.Epsilon)
        {
            if (hpChange <= 0.0)
            {
                hpChange = Math.Min(-1.0, hpChange);
            }
            else
            {
                hpChange = Math.Max(1.0, hpChange);
                beAttacker.aUnitAttribute.aLifeState = UnitLiftState.Living;
            }
            ChangeHp((int)hpChange, isCrt, attacker);
            // The hit animation plays only for damage that did not come from a buff (srcBuffID 0).
            if (hpChange < 0.0 && data.srcBuffID == 0)
            {
                m_BevUnit.PlayBeHitAni(data.srcSkillImplID);
            }
        }
        if (Math.Abs(epChange) > float.Epsilon)
        {
            beAttacker.AddAngerPoint((float)epChange);
        }
        if (attacker == null || beAttacker == null)
        {
            return;
        }
        // The attacker is synced the same way: the difference is taken, the recorded HP is
        // written, and ChangeHp shows the change. Here the difference is truncated without being
        // widened.
        double attackerHpChange = data.srcCurHP - attacker.aUnitAttribute.aUnitProp.CurHP;
        attacker.aUnitAttribute.aUnitProp.CurHP = Math.Max(0.0, data.srcCurHP);
        double attackerEpChange = data.srcCurEP - attacker.aUnitAttribute.aUnitProp.CurEP;
        if (Math.Abs(attackerHpChange) > float.Epsilon)
        {
            attacker.aUnitBrain.ChangeHp((int)attackerHpChange, attacker);
        }
        if (Math.Abs(attackerEpChange) > float.Epsilon)
        {
            attacker.AddAngerPoint((float)attackerEpChange);
        }
        Logger.LogMsg(string.Concat(new object[]
                   {
                       attacker.aUnitAttribute.aUnitLOR, 
                       "  attacker preHP:", 
                       attacker.aUnitAttribute.aUnitProp.CurHP, 
                       "  curHp:", 
                       data.srcCurHP, 
                       "  result:", 
                       attackerHpChange, 
                       "  uid:", 
                       attacker.UID, 
                       " ", 
                       attacker.name
            }));
        // Recorded buffs are recreated from the implementation skill that caused them. If that
        // skill cannot be found, an error is logged and no buffs are made. The loop also stops as
        // soon as the target is edge-dead or dead.
        if (data.buffIDs.Length > 0)
        {
            ImpUnitSkill unitImpSkillIns = GetUnitImpSkillIns(attacker, data);
            if (unitImpSkillIns == null)
            {
                Logger.LogError(m_BevUnit.aFigureUnitCnf.unitCollectionName + "  ImpSkill is null: data.srcSkillImplID==" + data.srcSkillImplID);
                return;
            }
            int[] buffIDs = data.buffIDs;
            for (int i = 0; i < buffIDs.Length; i++)
            {
                int id = buffIDs[i];
                if (beAttacker.GetEdgeDeadOrDeadState())
                {
                    return;
                }
                Factory.CreateBuff(beAttacker, unitImpSkillIns, BuffConfig.dic[id], beAttacker.aPostion);
            }
        }
    }

    /// <summary>
    /// If the recorded implementation id has a non-zero triggerToImpUnitSkillID, that id is
    /// searched for instead. The first matching ImpUnitSkill across the attacker's skills is
    /// returned, or null if there is none or the id is missing from ImpSkillConfig.
    /// </summary>
    private ImpUnitSkill GetUnitImpSkillIns(BevUnit attacker, PlayBackSkillEffect data)
    {
        if (!ImpSkillConfig.dic.ContainsKey(data.srcSkillImplID))
        {
            Logger.LogError("the ImpSkillConfig not contain the key:" + data.srcSkillImplID);
            return null;
        }
        int num = ImpSkillConfig.dic[data.srcSkillImplID].triggerToImpUnitSkillID;
        if (num != 0)
        {
            if (!ImpSkillConfig.dic.ContainsKey(num))
            {
                Logger.LogError("the ImpSkillConfig not contain the key:" + num);
                return null;
            }
        }
        else
        {
            num = data.srcSkillImplID;
        }
        UnitSkill[] aSkills = attacker.aSkills;
        for (int i = 0; i < aSkills.Length; i++)
        {
            UnitSkill unitSkill = aSkills[i];
            foreach (ImpUnitSkill current in unitSkill.aImpSkills)
            {
                if (current.aImpSkillCnf.id == num)
                {
                    return current;
                }
            }
        }
        return null;
    }
}
