/*
 * Plays the hit-effect animations that a BeHitConfig lists on a target unit. The constructor sets
 * up a resource collection and plays the config's sound, and Init starts loading the animations.
 * Each loaded animation is placed at an anchor on the target and played once. DeInit or Destroy
 * release the loader and the completion event, and DestroyAndRemove also drops the effect from the
 * battle's hit manager.
 */
using UnityEngine;
using System.Collections.Generic;


class BeHit
{
    private ResCollection m_BeHitResLoader;
    private BevUnit m_TargetUnit;
    private Vector2 m_TargetWorldPos;
    private BeHitConfig m_BeHitConf;
    private tk2dBeHitNormalEvent m_HitEvent;
	private BevUnit m_Owner;

	
	public BeHit(BevUnit target,BeHitConfig hitConf, BevUnit owner)
	{
		// With no target every field stays null, so later Init, Pause, Resume and DeInit calls do
		// nothing.
		if(target==null)
		{
			Logger.LogError("target is null");
			return;
		}
		m_Owner = owner;
		m_HitEvent=new tk2dBeHitNormalEvent(this);
		m_TargetUnit=target;
		m_BeHitConf=hitConf;
		m_BeHitResLoader = new ResCollection(OnAniLoaded, owner.GetSkinIdx());
		if(hitConf.beHitSeName!=string.Empty)
		{
			AudioMgr.PlaySE(hitConf.beHitSeName);
		}
	}
	
	public void Init()
	{
		Init(Vector2.zero);
	}
	
	public void DeInit()
	{
		if(m_BeHitResLoader!=null)
		{
			m_BeHitResLoader.Destroy();
			m_BeHitResLoader=null;
		}
		m_TargetUnit=null;
		if(m_HitEvent!=null)
		{
			m_HitEvent.DeInit();
			m_HitEvent=null;
		}
	}
	
	public void Init(Vector2 worldPos)
	{
		if(m_BeHitResLoader==null||m_BeHitConf==null)
		{
			return;
		}
		m_TargetWorldPos = worldPos;
		m_BeHitResLoader.Init(m_BeHitConf.resAniIds);
        
	}
	
	public void DestroyAndRemove()
	{
		BattleApp.aBeHit.Remove(this);
		Destroy();
	}
	
	public void Destroy()
	{
		DeInit();
	}
	
	/// <summary>
	/// Called by the collection with an index into resAniIds. That animation is positioned, then
	/// played once with the hit event's completion handler.
	/// </summary>
	void OnAniLoaded(int idx)
	{
		SetTrans(m_BeHitResLoader.aAnis[idx], idx);
		m_BeHitResLoader.aAnis[idx].Play(ResAniConfig.dic[m_BeHitConf.resAniIds[idx]].aniName,
			                              dalmetor.dalmetorAnimator.WrapMode.Once, m_HitEvent.AnimationCompleted);
        
	}
	
	protected void SetTrans(ResLoader.GameAnimation entity, int confIdx)
	{
		// After DeInit clears the target, animations are placed at the world position given to
		// Init instead.
		if(m_TargetUnit==null)
		{
			entity.SetAniWorldPos(m_TargetWorldPos);
			return;
		}
		OtherUtil.CheckCollectionContain(ResAniConfig.dic, m_BeHitConf.resAniIds[confIdx]);
		Vector2 anchor=OtherUtil.GetUnitAnchor(m_TargetUnit, 
                                               m_BeHitConf.anchorType[confIdx]);
		ResAniConfig resCnf=ResAniConfig.dic[m_BeHitConf.resAniIds[confIdx]];
		Vector2 initPos=(Vector2)MathUtil.LocalToWorld(m_TargetUnit.aAniTrans,anchor);
		// Configs marked noParent hang off the battle root; others hang off the target's
		// skill-effect core so they move with it.
		Transform parent=resCnf.noParent?BattleApp.aBattleApp.transform:m_TargetUnit.aUnitAttachEffect.aSkillResCore.transform;
		UnitLeftOrRight unitOrientation=m_TargetUnit.aUnitAttribute.aUnitOrientation;
		m_BeHitResLoader.SetTrans(resCnf, parent, initPos, unitOrientation, entity, m_TargetUnit.aY);
		
	}
	
	public void Pause()
	{
		if(m_BeHitResLoader!=null)
		{
			m_BeHitResLoader.Pause();
		}
	}
	
	public void Resume()
	{
		if(m_BeHitResLoader!=null)
		{
			m_BeHitResLoader.Resume();
		}
	}

}
