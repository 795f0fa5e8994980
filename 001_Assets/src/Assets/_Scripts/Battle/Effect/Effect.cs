/*
 * Plays a skill's visual effect by building one animation per configured resource id through a
 * ResCollection. Each animation is shown after its optional delay, placed relative to the owner's
 * bone transform, and the whole collection is torn down when a clip finishes. Both constructors
 * feed the same Init: the skill-based one takes parent, facing and skin from the skill owner, and
 * the other uses a given parent and right facing and moves the effect onto the tk2d UI layer.
 * Delay timers are kept so Pause and Resume reach them, and DeInit or Destroy stops further work.
 */
using System.Collections.Generic;
using UnityEngine;

class Effect
{
    protected ResCollection m_EffectLoader;

    protected Vector3[] m_EffectPos;
    protected Transform m_Parent;
    protected UnitLeftOrRight m_LOR;
    private int[] m_ResAniConfIds;
    private float[] m_Delays;
    private SkillConfig m_SkillConf;
    private UnitSkill m_UnitSkill;
    private bool m_Valid;
    private float m_UiScale;
    private FigureUnitConfig m_FigureUnitConf;
    private Transform m_BoneAniTrans;
    private List<Timer> m_ListTimer = new List<Timer>();
    /// <summary>
    /// Used without a UnitSkill, so SetTrans later reads depth from the parent's z and puts the
    /// effect on the UI layer.
    /// </summary>
    public Effect(float uiScale, SkillConfig conf, Transform parent, Transform boneAniTrans, FigureUnitConfig unitConf, int skinIdx = 0)
    {
        m_FigureUnitConf = unitConf;
        m_SkillConf = conf;
        m_UiScale = uiScale;
        m_BoneAniTrans = boneAniTrans;
        Init(conf.effectResAniIds, conf.effectPos, parent, UnitLeftOrRight.Right, conf.effectDelayTime, skinIdx);
    }

    public Effect(UnitSkill skill, FigureUnitConfig unitConf)
    {
        m_FigureUnitConf = unitConf;
        m_UnitSkill = skill;
        m_SkillConf = skill.aSkillConf;
        m_BoneAniTrans = skill.aSkillOwner.aAniTrans;
        Init(skill.aSkillConf.effectResAniIds, skill.aSkillConf.effectPos, skill.aSkillOwner.aTrans, skill.aSkillOwner.aUnitAttribute.aUnitOrientation, skill.aSkillConf.effectDelayTime, skill.aSkillOwner.GetSkinIdx());
    }



    private void Init(int[] resIds, float[] pos, Transform parent, UnitLeftOrRight lor, float[] delays,int skinIdx)
    {
        m_Valid = true;
        m_Delays = delays;
        int count = 0;
        // pos holds flat x,y pairs, so 4 floats give 2 positions; each even index yields one
        // position and its z is forced to -1.
        m_EffectPos = new Vector3[pos.Length / 2];
        foreach (double posX in pos)
        {
            if (count % 2 == 0)
            {
                m_EffectPos[count / 2] = MathUtil.GetVec2(pos, count);
                m_EffectPos[count / 2].z = -1;
            }
            ++count;
        }
        m_Parent = parent;
        m_ResAniConfIds = resIds;
        m_LOR = lor;
        // With no resource ids the loader stays null, which Destroy, Pause and Resume all handle.
        if (resIds.Length > 0)
        {
            m_EffectLoader = new ResCollection(OnAniLoaded, skinIdx);
            m_EffectLoader.Init(resIds);
        }
    }
    public void DeInit()
    {
        m_Valid = false;
        m_Parent = null;
        if (m_EffectLoader != null)
        {
            m_EffectLoader.Destroy();
            m_EffectLoader = null;
        }
        m_UnitSkill = null;
    }
    /// <summary>
    /// The loader calls this with the index of an animation that has finished loading. An index
    /// covered by m_Delays is hidden and shown only when its timer fires; any other index starts at
    /// once.
    /// </summary>
    protected void OnAniLoaded(int confIdx)
    {
        if (m_Delays.Length > confIdx)
        {
            m_EffectLoader.aAnis[confIdx].aIsActive = false;
            var normalEvent = new NormalEvent();
            var timer =App.aTimer.AddTimer(m_Delays[confIdx], normalEvent);
            m_ListTimer.Add(timer);
            normalEvent.CallbackEvent = delegate()
            {
                // The effect may have been destroyed while the timer was pending, so the loader is
                // checked again before use.
                if (m_EffectLoader == null || m_EffectLoader.aAnis[confIdx] == null)
                {
                    return;
                }
                m_EffectLoader.aAnis[confIdx].aIsActive = true;
                InitAni(confIdx);
                m_ListTimer.Remove(timer);
            };
        }
        else
        {
            InitAni(confIdx);
        }
    }

    private void InitAni(int confIdx)
    {
        // A cleared parent or a false m_Valid means DeInit already ran, so the loaded animation is
        // dropped instead of played.
        if (m_Parent == null || !m_Valid || m_BoneAniTrans == null)
        {
            Destroy();
            return;
        }
        if (m_EffectLoader == null)
        {
            return;
        }
        SetTrans(m_EffectLoader.aAnis[confIdx], confIdx);
        if (m_EffectLoader.aAnis[confIdx] is ResLoader.AnimatorFx)
        {
            if (m_EffectLoader.aAnis[confIdx].GetComponentsInChildren<FxAni>(true).Length == 0) 
            {
                Logger.LogError("fxAni name:" + m_EffectLoader.aAnis[confIdx].name);
            }
            FxAni ani = m_EffectLoader.aAnis[confIdx].GetComponentsInChildren<FxAni>(true)[0];
            if (ani != null && ani.StrMsgs != null)
            {
                // Rewrites the time of the first end message to the configured destroy length, so
                // FxAni fires that event at that point; other messages keep their authored times.
                float length = m_SkillConf.effectDestroyTimeLength[confIdx];
                for (int i = 0; i < ani.StrMsgs.Length; ++i)
                {
                    if (ani.StrMsgs[i] == BattleSysConf.FX_END_TRIGGER)
                    {
                        if (ani.Times.Length > i)
                        {
                            ani.Times[i] = length;
                        }
                        break;
                    }
                }
            }
        }

        // Plays once; AnimationCompleted then destroys the whole collection, including parts still
        // running or waiting on a delay.
        m_EffectLoader.aAnis[confIdx].Play(ResAniConfig.dic[m_ResAniConfIds[confIdx]].aniName, dalmetor.dalmetorAnimator.WrapMode.Once, AnimationCompleted);
    }

    private void SetTrans(ResLoader.GameAnimation obj, int confIdx)
    {
        ResAniConfig resAniConf = ResAniConfig.dic[m_ResAniConfIds[confIdx]];
        Transform parent = null;

        // noParent configs hang under the battle app root when it exists, so they do not follow
        // the owner's transform.
        if (ResAniConfig.dic[m_ResAniConfIds[confIdx]].noParent && BattleApp.aBattleApp)
        {
            parent = BattleApp.aBattleApp.transform;
        }
        else
        {
            parent = m_Parent;
        }
        // A missing position falls back to the bone origin, and the offset is converted from
        // bone-local to world space.
        Vector3 pos = m_EffectPos.Length > confIdx ? m_EffectPos[confIdx] : Vector3.zero;
        pos = MathUtil.LocalToWorld(m_BoneAniTrans, pos);
        float unitZ = 0;
        UnitLeftOrRight unitLor = UnitLeftOrRight.Right;
        // Skill effects take depth and facing from the owner; UI effects use the parent's z and
        // right facing.
        if (m_UnitSkill != null)
        {
            unitZ = m_UnitSkill.aSkillOwner.aY;
            unitLor = m_UnitSkill.aSkillOwner.aUnitAttribute.aUnitOrientation;
        }
        else
        {
            unitZ = m_Parent.position.z;
        }
        m_EffectLoader.SetTrans(resAniConf, parent, pos, unitLor, obj, unitZ);
        if (m_UnitSkill == null)
        {
            NGUITools.SetLayer(obj.aObj, BattleCameraDef.LAYER_TK_2D_UI);
        }
    }
    public void Destroy()
    {
        if (m_EffectLoader != null)
        {
            m_EffectLoader.Destroy();
            m_EffectLoader = null;
        }
    }
    /// <summary>
    /// Pending delay timers are paused too, so delayed parts do not appear during the pause.
    /// </summary>
    public void Pause()
    {
        if (m_EffectLoader != null)
        {
            m_EffectLoader.Pause();
        }
        foreach (var item in m_ListTimer)
        {
            item.Pause();
        }
    }

    public void Resume()
    {
        if (m_EffectLoader != null)
        {
            m_EffectLoader.Resume();
        }
        foreach (var item in m_ListTimer)
        {
            item.Resume();
        }
    }
    public void AnimationCompleted(string clipName)
    {
        Destroy();
    }
}
