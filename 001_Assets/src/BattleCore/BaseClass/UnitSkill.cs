/*
 * Runs one configured skill for its owning unit. The constructor builds one implement object for
 * each configured implement id and passes this skill to each of them; the skill exposes its owner,
 * current targets and RandomValue. A trigger runs these steps in order: pick targets, leave
 * BattleApp.aSkill, check the count limit, reset the implements, turn the owner toward the
 * targets, then either play the skill animation or run the implements at once. The animation's
 * callbacks come from a tk2dSkillNormalEvent bound to this skill. End, Break, Pause, Resume and
 * Destroy pass on to the implements and the visual effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

    //特有技能类。
    //例如怒、被动、主动、建筑生产单位等技能都继承于该技能，BOSS技能也继承于这里
    internal class UnitSkill
    {
        protected BevUnit m_SkillOwner; //技能拥有者
        protected SkillConfig m_SkillConf;  //skill configuration
        /// <summary>
        /// There is one slot per configured implement id. A slot stays null when its id is missing
        /// from ImpSkillConfig.dic or the factory returns null, so every loop over this array skips
        /// nulls.
        /// </summary>
        private ImpUnitSkill[] m_ImpSkills; //技能的具体的各个实施(蓄力禅劲等都使用implement 这个类继承）
        //目标需要是一个队列，因为同一个技能的动作，在某一帧会要选择2个或者以上的目标时发射多个子弹
        private List<BevUnit> m_SkillTargets;   //skill targer
        private tk2dSkillNormalEvent m_tk2dEvent;
        /// <summary>
        /// Created only when the config lists effect animation ids, so Pause, Resume and effect
        /// destruction all check it for null.
        /// </summary>
        private Effect m_Effect;
        /// <summary>
        /// Counts the triggers that passed the limit check and is compared with
        /// triggerCountLimit[0]; a limit of zero or less means no cap. With a limit of 3, the
        /// fourth trigger returns right after the skill leaves the skill manager.
        /// </summary>
        private int m_TriggerCount; //触发技能的次数，如果次数到达上限则销毁自己
        private float m_randomValue;    //produce by random

        #region Property
        public SkillConfig aSkillConf
        {
            get { return m_SkillConf; }
        }

        public BevUnit aSkillOwner
        {
            get { return m_SkillOwner; }
        }

        public List<BevUnit> aSkillTargets
        {
            get { return m_SkillTargets; }
        }

        public ImpUnitSkill[] aImpSkills
        {
            get { return m_ImpSkills; }
        }

        public float RandomValue
        {
            get { return m_randomValue; }
        }

        /// <summary>
        /// Set to false at the end of each trigger that passes the count limit; this class never
        /// sets it to true.
        /// </summary>
        public bool EPCalced { get; set; }

        #endregion

        #region Method

        /// <summary>
        /// Init is virtual and called from here, so an override runs before a derived constructor's
        /// body and can't rely on fields that body sets.
        /// </summary>
        public UnitSkill(SkillConfig skillCnf,BevUnit skillOwner )
        {
            m_SkillOwner = skillOwner;
            m_SkillConf = skillCnf;
            Init();
        }

        public virtual void Init()
        {
            //事件器类对象
            m_tk2dEvent = new tk2dSkillNormalEvent( this );

            //技能效果初始化
            m_ImpSkills = new ImpUnitSkill[m_SkillConf.impSkillIds.Length];

            // Indexes match impSkillIds, so slot i always comes from config id i, even when
            // earlier slots were skipped and left null.
            for( int i = 0; i < m_SkillConf.impSkillIds.Length; i++ )
            {
                if ( !OtherUtil.CheckCollectionContain(ImpSkillConfig.dic, m_SkillConf.impSkillIds[i]) )
                {
                    Debug.LogError("InValid impSkillID, m_SkillConf.ID:" + m_SkillConf.id );
                    continue;
                }
                ImpUnitSkill implSkill = Factory.CreateImpSkill( this, ImpSkillConfig.dic[ m_SkillConf.impSkillIds[i] ] );
                if(implSkill==null)
                {
                    Debug.LogError("the impUnitskill is null ,ImpSkillConfig Id: "+m_SkillConf.impSkillIds[i]);
                    continue;
                }
                m_ImpSkills[i] = implSkill;

            }
        }
        //调用技能的UnitID
        public long aCalledUnitUid{get;set;}
        /// <summary>
        /// Entry point for server-given targets: a dead owner is ignored, and the target uids go to
        /// UnitBrainAssist.SetReplayTargetUIds before any target selection. Only the default branch
        /// also refuses an owner that GetEdgeDeadOrDeadState reports as dying or dead.
        /// </summary>
        public virtual void TriggerSkillAni(long[] targets, int[] implSkillIds, long callUnitUID)// 调用技能，动画播放
        {
            //精灵的位置对象的 校验
            if (m_SkillOwner.aUnitAttribute.aLifeState == UnitLiftState.Dead)
            {
                return;
            }
            Logger.LogMsg("figureId:" + m_SkillOwner.aFigureUnitCnf.id.ToString() + "   " + m_SkillOwner.aUnitAttribute.aUnitOrientation + "-- targets.Length: " + targets.Length +
                "  unitSkill des:" + m_SkillConf.desc);
            //需要把目标实例传递过来
            UnitBrainAssist.SetReplayTargetUIds(targets);


            // Value 2 hands the skill to the owner's PvpTriggerBornSkill instead of triggering it
            // here, and aCalledUnitUid is left unchanged.
            if (m_SkillConf.triggerCondtion == 2) //对手出生（等于0是构建出生时被动触发，1服务端下达)
            {
                m_SkillOwner.PvpTriggerBornSkill(this);
            }
            else if (m_SkillConf.triggerCondtion == 1)//服务端下达时触发治疗和回血,
            {
                aCalledUnitUid = callUnitUID;
                TriggerSkillAni();
            }
            else
            {
                if (m_SkillOwner.GetEdgeDeadOrDeadState()) //当前角色已经死亡 或者正死不重复放技能
                    return;

                aCalledUnitUid = callUnitUID;
                TriggerSkillAni();
            }
        }

        /// <summary>
        /// 播放动画以及通知技能触发时间 **播放技能动画，**当技能动画播放到设置的关键帧时会拨入eventer事件，根据事件去触发实施
        /// 计算目标，如果没有目标就移动
        /// </summary>
        public virtual void TriggerSkillAni()
        {
            // If selection finds no one, the owner moves instead, and no count, animation or
            // implement work happens.
            CalcuAttackTarget();
            if (m_SkillTargets.Count == 0)
            {
                m_SkillOwner.Move();
                return;
            }
            m_tk2dEvent.ResetTriggerCount();
            OnTriggerSkillAni();
        }

        protected virtual void OnTriggerSkillAni()
        {
            //从技能管理器中移除
            BattleApp.aSkill.RemoveSkill(this);

            // The removal above runs before this check, so a capped skill still leaves the
            // manager; with limit 2 and count 2 it returns here without animating.
            if (m_SkillConf.triggerCountLimit[0] > 0 && m_TriggerCount >= m_SkillConf.triggerCountLimit[0])
                return;
            m_TriggerCount++;

            //在buff加成之类事件之前去重置
            Reset();
            //设置朝向
            SetUnitOrientation();

            // A non-empty animation name hands the m_tk2dEvent callbacks to the owner's Play. An
            // empty name runs every implement at once with position zero and trigger count 0.
            if (m_SkillConf.skillAniName != string.Empty)//动画开始
            {
                //如果能播技能动画，那么播放动画
                PlayAni();
                m_SkillOwner.OnSkillStart(this);
            }
            else
            {
                ExecuteImpSkill(Vector2.zero, 0);
            }

            // A new Effect is built on each trigger that gets this far, tied to the owner's figure
            // config.
            if(m_SkillConf.effectResAniIds.Length!=0)
            {
                m_Effect = new Effect( this ,m_SkillOwner.aFigureUnitCnf);
            }
            EPCalced = false;
        }

        /// <summary>
        /// Calls the owner's SetUnitOrientation for each target, skipping entries equal to the
        /// owner, except that the last index is always applied. So the last target in the list
        /// decides the final facing.
        /// </summary>
        private void SetUnitOrientation()
        {
            //被动技能去掉朝向判断
            if (this is PassivityUnitSkill)
                return;

            for (int i = 0; i < m_SkillTargets.Count; i++)
            {
                //技能目标的数量，可能会包括自己，但是不能让自己的朝向改变，所以这里判断一下
                if (this.m_SkillOwner != this.aSkillTargets[i] || i == m_SkillTargets.Count - 1)
                {
                    m_SkillOwner.aUnitMove.SetUnitOrientation(m_SkillTargets[i]);
                }
            }
        }

        /// <summary>
        /// Looks up the selector config by targetSelectorId and queries targets around the owner's
        /// position; the result replaces m_SkillTargets, and the same list is returned.
        /// </summary>
        public List<BevUnit> CalcuAttackTarget()
        {
            OtherUtil.CheckCollectionContain(TargetSelectorConfig.dic, m_SkillConf.targetSelectorId);
            m_SkillTargets = UnitBrainAssist.GetAttackTargets(TargetSelectorConfig.dic[m_SkillConf.targetSelectorId], m_SkillOwner, m_SkillOwner.aPostion);
            return m_SkillTargets;
        }

        /// <summary>
        /// Runs the same query as CalcuAttackTarget without storing the result; returns true when
        /// at least one target is found.
        /// </summary>
        public bool CheckAttackDisValid()
        {
            OtherUtil.CheckCollectionContain(TargetSelectorConfig.dic, m_SkillConf.targetSelectorId);
            List<BevUnit> skillTargets = UnitBrainAssist.GetAttackTargets(TargetSelectorConfig.dic[m_SkillConf.targetSelectorId], m_SkillOwner, m_SkillOwner.aPostion);
            //非空判定
            if (skillTargets.Count > 0)
                return true;
            return false;
        }

        /// <summary>
        /// A null value draws locally from Random.Range(0, 1.0f), which gives a float in [0, 1]; a
        /// supplied value is kept as it is.
        /// </summary>
        public void InitRandomValue(float? value)
        {
            if(value==null) //释放技能的一方产生
                m_randomValue = UnityEngine.Random.Range(0, 1.0f);
            else //服务端控制
                m_randomValue = (float)value;//随机值

        }

        //播放动画
        protected void PlayAni()
        {
            // A missing clip logs an error, removes the skill from the manager and returns, so
            // neither the sound nor Play runs.
            if (m_SkillOwner.ContainsClip(m_SkillConf.skillAniName) == false)
            {
                Debug.LogError("Cannot cast skill id:"+aSkillConf.id+"  ,  for animation is invalid,  animation Name :" + m_SkillConf.skillAniName);
                BattleApp.aSkill.RemoveSkill(this);
                return;
            }

            //播放技能吼声
            if (m_SkillConf.skillSeName != string.Empty)
            {
                AudioMgr.PlaySE(m_SkillConf.skillSeName);
            }

            // Only ActiveUnitSkill instances pass isSkill as true to the owner's Play.
            bool isSkill = false;
            if (this is ActiveUnitSkill)
            {
                isSkill=true;
            }
            // WrapMode.Once, together with the m_tk2dEvent completion and event callbacks, ties
            // the end and the key frames of this cast to this skill's event object.
            m_SkillOwner.Play(m_SkillConf.skillAniName, dalmetor.dalmetorAnimator.WrapMode.Once, m_tk2dEvent.AnimationCompleted, m_tk2dEvent.AnimationEventTriggered,isSkill);
        }

        /// <summary>
        /// 动作播放到关键事件时会调用这里
        /// 执行技能效果**这里发出子弹
        /// 每个技能动画可配置一组效果，在动画对应的时间发射
        /// </summary>
        public virtual void ExecuteImpSkill(Vector2 pos, int triggerCount)
        {
            if (m_SkillConf.skillTriggerSeName != string.Empty)
            {
                AudioMgr.PlaySE(m_SkillConf.skillTriggerSeName);
            }

            // The pos argument goes unchanged to every non-null implement, in configuration order.
            foreach (ImpUnitSkill impSkill in m_ImpSkills)
            {
                if (impSkill == null)
                    continue;
                impSkill.Execute(pos);
            }
        }

        private void Reset()
        {
            foreach (ImpUnitSkill impSkill in m_ImpSkills)
            {
                if (impSkill != null)
                    impSkill.Reset();
            }
        }

        //技能效果动作运行结束
        public virtual void End()
        {
            //结束 effect
            foreach (ImpUnitSkill impCnf in m_ImpSkills)
            {
                if (impCnf != null)
                    impCnf.End();
            }
            // The owner is notified only after all implements have ended.
            m_SkillOwner.OnSkillEnd();
        }
        /// <summary>
        /// Destroys the visual effect before the normal End path; OnWaveEnd and EdgeDead only
        /// destroy the effect and never End the implements.
        /// </summary>
        public void Break()
        {
            DestroyEffect();
            End();
        }

        public virtual void Pause()
        {
            if (m_Effect != null)
                m_Effect.Pause();
        }

        public virtual void Resume()
        {
            if (m_Effect != null)
                m_Effect.Resume();
        }

        public void OnWaveEnd()
        {
            DestroyEffect();
        }


        public void EdgeDead()
        {
            DestroyEffect();
        }

        private void DestroyEffect()
        {
            if (m_Effect != null)
                m_Effect.Destroy();
        }

        //销毁自己
        public void Destroy()
        {
            // After this the owner and the implements array are null, so no other method here can
            // be called afterwards.
            m_SkillOwner = null;

            if (m_SkillTargets != null)
            {
                m_SkillTargets.Clear();
                m_SkillTargets = null;
            }

            if (m_ImpSkills != null)
            {
                foreach (ImpUnitSkill impSkill in m_ImpSkills)
                {
                    if (impSkill != null)
                        impSkill.Destroy();
                }
                m_ImpSkills = null;
            }
            if (m_tk2dEvent != null)
                m_tk2dEvent.DeInit();

            if (m_Effect != null)
            {
                // The effect gets DeInit here rather than the Destroy used by Break, OnWaveEnd and
                // EdgeDead.
                m_Effect.DeInit();
                m_Effect = null;
            }
        }

        #endregion
    }
