/*
 * Turns config type ids into concrete battle objects: implemented skills, buffs, bullets,
 * trajectories, hit effects and trigger bodies. Skills and trajectories are only built and
 * returned. Buffs, bullets, hits and trigger bodies are also initialised here and registered with
 * the matching BattleApp manager. Buff and bullet creation return null once the current wave has
 * ended, so callers must handle a null result.
 */
using UnityEngine;
class Factory
{
    /// <summary>
    /// Maps id 1 to NormalSkill, 3 to SkillBuff, 4 to SkillShoot, 7 to RegulationHpEpSkill and 8 to
    /// CallUnitSkill; any other id yields null with no log.
    /// </summary>
    public static ImpUnitSkill CreateImpSkill(UnitSkill unitSkill, ImpSkillConfig impSkillConf)
    {
        switch (impSkillConf.skillTypeId)
        {
            case 1:
                {
                    return new NormalSkill(unitSkill, impSkillConf);

                }
            case 3:
                {
                    return new SkillBuff(unitSkill, impSkillConf);
                }
            case 4:
                {
                    return new SkillShoot(unitSkill, impSkillConf);
                }
            case 7:
                {
                    return new RegulationHpEpSkill(unitSkill, impSkillConf);
                }
            case 8:
                {
                    return new CallUnitSkill(unitSkill, impSkillConf);
                }
            default:
                break;
        }
        return null;
    }
    /// <summary>
    /// Trigger variants use their own ids: 2, 6, 5 and 9 for NormalSkill, SkillShoot, SkillBuff and
    /// RegulationHpEpSkill, with no call-unit case. An unknown id logs an error and returns null.
    /// Otherwise the skill receives the trigger position and the target and excluded-target lists
    /// before it is returned.
    /// </summary>
    public static ImpUnitSkill CreateTriggerImpSkill(UnitSkill unitSkill, 
                                                       ImpSkillConfig impSkillConf,
                                                       Vector2 skillTriggerPos,
                                                       System.Collections.Generic.List<BevUnit> targets,
                                                       System.Collections.Generic.List<BevUnit> exceptTargets)
    {
        ImpUnitSkill skill = null;
        switch (impSkillConf.skillTypeId)
        {
            case 2:
                {
                    skill = new NormalSkill(unitSkill, impSkillConf);
                }
                break;
            case 6:
                {
                    skill = new SkillShoot(unitSkill, impSkillConf);
                }
                break;
            case 5:
                {
                    skill = new SkillBuff(unitSkill, impSkillConf);
                }
                break;
			case 9:
				{
					skill = new RegulationHpEpSkill(unitSkill, impSkillConf);
				}
				break;
        }
        if (skill == null)
        {
            Logger.LogError("triggerImpSkill create fail impSkillConf id:" + impSkillConf.id);
            return null;
        }
        skill.InitTriggerSkill(skillTriggerPos, targets, exceptTargets);
        return skill;
    }
    public static Buff CreateBuff(BevUnit target, ImpUnitSkill impUnitSkill, BuffConfig buffConf,Vector3 buffPos)
    {
        if (BattleApp.aBattle.aOneWaveEnd)
        {
            return null;
        }
        // A target under BossAureole accepts only buffs whose buffAttriFuncId is nonzero; a buff
        // with id 0 is refused.
        if (BattleApp.aBuff.CheckBuffState(target, BuffStateType.BossAureole) && buffConf.buffAttriFuncId == 0)
        {
            return null;
        }        
        // A target immune to this buff config gets nothing, and no buff is registered.
        if (BattleApp.aBuff.CheckImmuneState(target, buffConf))
        {
            return null;
        }
        Buff buff = null;
        switch (buffConf.buffTypeId)
        {
            // Only 602 and 603 use buffPos; 604 ignores it, and the default case places the buff
            // at the target's current position.
            case 602:
            case 603:
                {
                    buff = new NormalBuff(target, impUnitSkill, buffConf,buffPos);
                }
                break;
            case 604:
                {
                    buff = new ShootBuff(target, impUnitSkill, buffConf);
                }
                break;
            default:
                {
                    buff = new Buff(target, impUnitSkill, buffConf,target.aPostion);
                }
                break;
        }
        // The buff is added to the manager before its Init runs, whereas bullets below are
        // initialised first and added after.
        BattleApp.aBuff.AddBuff(buff);
        buff.Init();
        return buff;
    }

    public static BaseBullet CreateBullet(BevUnit target, Vector2 targetPos,Vector2 beginPos,BulletConfig bulletConf,ImpUnitSkill skill)
    {
        if (BattleApp.aBattle.aOneWaveEnd)
        {
            return null;
        }
        if (skill == null)
        {
            Debug.LogError("ImpUnitSkill is null when CreateBullet");
            return null;
        }
        BaseBullet bullet = null;
        // 301 and 303 use both target and begin positions, 302 only the target, and 305 the begin
        // position; other ids return null without logging.
        switch (bulletConf.bulletTypeId)
        {
            case 301:
                {
                    bullet = new NormalBullet(target, targetPos,beginPos,bulletConf, skill);
                    break;
                }
            case 302:
                {
                    bullet = new NoPathBullet(target, bulletConf, skill);
                    break;
                }
            case 303:
                {
                    // Unit bullets are never created against a target under BossAureole.
                    if (BattleApp.aBuff.CheckBuffState(target,BuffStateType.BossAureole))
                    {
                        return null;
                    }
                    bullet = new UnitBullet(target, targetPos, beginPos, bulletConf, skill);
                    break;
                }   
            case 305:
                {
                    bullet = new LinkLineBullet(target, bulletConf, skill,beginPos);
                    break;
                }
            default:
                {
                    return null;
                }
        }
        bullet.Init();
        if (bullet == null)
        {
            Logger.LogWarning("the bullet is null bulletConf id:" + bulletConf.id);
            return null;
        }
        BattleApp.aBullet.AddBullet(bullet);
        return bullet;
    }


    /// <summary>
    /// Never returns null: ids other than Line.TypeId and Parabola.TypeId get a base Trajectory,
    /// initialised with the same arguments.
    /// </summary>
    public static Trajectory CreateTrajectory(BevUnit target, Vector2 targetPos, Vector2 beginPos, TrajectoryConfig trajectryConf)
    {
        Trajectory trajectory = null;
        switch (trajectryConf.trajectoryTypeId)
        {
            case Line.TypeId:
                {
                    trajectory = new Line();
                    trajectory.Init(target, targetPos, beginPos, trajectryConf); 
                    return trajectory;
                }
            case Parabola.TypeId:
                {
                    trajectory = new Parabola();
                    trajectory.Init(target, targetPos, beginPos, trajectryConf); 
                    return trajectory;
                }
        }
        trajectory = new Trajectory();
        trajectory.Init(target, targetPos, beginPos, trajectryConf);
        return trajectory;
    }
    /// <summary>
    /// Shorthand that places the hit at Vector3.zero.
    /// </summary>
    public static BeHit CreateBeHit(BevUnit target, BeHitConfig hitConf, BevUnit owner)
    {
        return CreateBeHit(target, hitConf, Vector3.zero, owner);
    }
    public static BeHit CreateBeHit(BevUnit target, BeHitConfig hitConf, Vector3 pos, BevUnit owner)
    {
        // The hit is registered with the hit manager before Init receives the position.
        BeHit hit = new BeHit(target, hitConf, owner);
        BattleApp.aBeHit.AddHit(hit);
        hit.Init(pos);
        return hit;
    }
    /// <summary>
    /// Circle builds a TriggerCircle and LineX a TriggerX; the body is initialised with the bullet,
    /// target and position, then registered.
    /// </summary>
    public static SkillHurtTriggerBody CreateTriggerBody(PathBullet bullet, BevUnit target, Vector3 targetPos, TriggerBodyType bodyType)
    {
        SkillHurtTriggerBody body = null;
        switch (bodyType)
        {
            case TriggerBodyType.Circle:
                {
                    body = new TriggerCircle();
                }
                break;
            case TriggerBodyType.LineX:
                {
                    body = new TriggerX();
                }
                break;
        }
        body.Init(bullet, target, targetPos);
        BattleApp.aTriggerBody.AddTriggerBody(body);
        return body;
    }
}
