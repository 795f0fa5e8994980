/*
 * Drives one battle. Enter builds a new GameObject under App's battle scene and adds this
 * component; its Awake creates every battle manager into static fields, and its Start initialises
 * them. The static accessors expose those managers to the rest of the battle code. Each frame,
 * nothing updates until the battle manager reports that the initial wave is ready, and after that
 * the pause flag freezes most managers. Exit hides the scene, destroys the object and clears the
 * statics.
 */
using UnityEngine;

class BattleApp : MonoBehaviour
{
	public tk2dCamera[] Cameras;

	private static BattleApp m_BattleApp;

	private static BattleMgr m_BattleMgr;

	private static BulletMgr m_Bullet;

	private static BuffMgr m_Buff;

	private static SkillMgr m_Skill;

	private static SkillCoolingTimeMgr m_SkillTime;

	private static BeHitMgr m_BeHit;

	private static SkillTriggerBodyMgr m_TriggerBody;

	private static BattleCamMgr m_CamMgr;

	private static BattleSceneMgr m_SceneMgr;

	private static BattleOutputDataMgr m_OutputMgr;

	/// <summary>
	/// Shared pause flag. The aPause setter changes only this flag, while Pause and Resume also
	/// pause or resume the individual managers.
	/// </summary>
	private static bool m_Pause;

	
	public static BattleApp aBattleApp
	{
		get
		{
			return m_BattleApp;
		}
	}
	
	public static BattleMgr aBattle
	{
		get
		{
			return m_BattleMgr;
		}
	}
	
	public static BulletMgr aBullet
	{
		get
		{
			return m_Bullet;
		}
	}
	
	public static BuffMgr aBuff
	{
		get
		{
			return m_Buff;
		}
	}
	
	public static SkillMgr aSkill
	{
		get
		{
			return m_Skill;
		}
	}
	
	public static SkillCoolingTimeMgr aSkillTime
	{
		get
		{
			return m_SkillTime;
		}
	}
	
	public static BeHitMgr aBeHit
	{
		get
		{
			return m_BeHit;
		}
	}
	
	public static SkillTriggerBodyMgr aTriggerBody
	{
		get
		{
			return m_TriggerBody;
		}
	}
	
	public static BattleCamMgr aCam
	{
		get
		{
			return m_CamMgr;
		}
	}
	
	public static BattleSceneMgr aScene
	{
		get
		{
			return m_SceneMgr;
		}
	}
	
	public static BattleOutputDataMgr aOutput
	{
		get
		{
			return m_OutputMgr;
		}
	}
	
	public static bool aPause
	{
		set
		{
			m_Pause=value;
		}
	}
	
	/// <summary>
	/// Init runs here rather than in Awake because AddComponent calls Awake at once, before Enter
	/// has assigned Cameras; Start comes later, before the first Update.
	/// </summary>
	private void Start()
	{
		Init();
		InitEnd();
	}
	
	void Awake()
	{
		m_Pause=false;
		m_BattleApp=this;
		m_CamMgr=new BattleCamMgr();
		m_SceneMgr=new BattleSceneMgr();
		m_BattleMgr=new BattleMgr();
		m_Bullet=new BulletMgr();
		m_Buff=new BuffMgr();
		m_Skill=new SkillMgr();
		m_SkillTime=new SkillCoolingTimeMgr();
		m_BeHit=new BeHitMgr();
		m_TriggerBody=new SkillTriggerBodyMgr();
		m_OutputMgr=new BattleOutputDataMgr();
	}
	
	void Update()
	{
		// Until the first wave has finished setting up, no manager updates.
		if(!m_BattleMgr.aInitWaveEnd)
		{
			return;
		}
		if(!m_Pause)
		{
			m_TriggerBody.UpdateEx();
			m_Bullet.Update();
			m_Buff.UpdateEx();
		}
		// Skill triggering runs every frame, even while paused, between the two pause-gated
		// groups.
		m_Skill.Trigger();
		if(!m_Pause)
		{
			m_SkillTime.UpdateEx();
			m_BattleMgr.UpdateEx();
			m_CamMgr.Update();
			m_SceneMgr.Update();
		}

		if(ExceptionUI.snail)
		{
			DropFrame();
		}
	}

	void DropFrame()
	{
		for(int dropFrame = 0; dropFrame < 60; dropFrame++)
		{
			Debug.Log("tttttttttttttttt");
		}
	}
	
	void Init()
	{
		m_CamMgr.Init(Cameras);
		m_SceneMgr.Init(App.UI.Root.BattleScene);
		m_BattleMgr.Init();
		m_Bullet.Init();
		m_Buff.Init();
		m_Skill.Init();
	}
	
	void InitEnd()
	{
		m_BattleMgr.InitEnd();
	}
	
	void DeInit()
	{
		m_BattleMgr.DeInit();
		m_CamMgr.DeInit();
		m_SceneMgr.DeInit();
		m_OutputMgr.Clear();
		m_OutputMgr=null;
		
		m_BattleApp=null;
		m_BattleMgr=null;
		m_Bullet=null;
		m_Buff=null;
		m_Skill=null;
		m_SkillTime=null;
		m_BeHit=null;
		m_TriggerBody=null;
	}
	
	/// <summary>
	/// Shows or hides App's battle scene object and each of App's cameras together.
	/// </summary>
	public static void SetActiveBattleScene(bool state)
	{
		App.Instance.BattleScene.SetActive(state);
		foreach(tk2dCamera cam in App.Instance.Cameras)
		{
			cam.gameObject.SetActive(state);
		}
	}
	
	public static void Enter()
	{
		ExceptionUI.StoreUITexture();
		SetActiveBattleScene(true);
		GameObject go=new GameObject("tk2dObj");
		go.transform.parent=App.Instance.BattleScene.transform;
		OtherUtil.NormalGameObj(go);
		
		BattleApp app=go.AddComponent<BattleApp>();
		app.Cameras=App.Instance.Cameras;
	}
	
	public void Exit()
	{
		SetActiveBattleScene(false);
		// Destroy only takes effect at the end of the frame, so DeInit below still runs;
		// afterwards the accessors it clears return null.
		Destroy(this);
		Destroy(gameObject);
		DeInit();
	}
	
	public static void Pause()
	{
		m_Pause=true;
		m_Skill.Pause(null);
		m_BeHit.Pause();
		m_Buff.Pause();
		m_Bullet.Pause();
	}
	
	/// <summary>
	/// Same as Pause, except that exceptUnit is handed to the skill manager and the App timer is
	/// paused too; Resume resumes that timer.
	/// </summary>
	public static void Pause(BevUnit exceptUnit)
	{
		m_Pause=true;
		m_Skill.Pause(exceptUnit);
		m_BeHit.Pause();
		m_Buff.Pause();
		m_Bullet.Pause();
		App.aTimer.Pause();
	}
	
	public static void Resume()
	{
		m_Pause=false;
		m_Skill.Resume();
		m_BeHit.Resume();
		m_Buff.Resume();
		m_Bullet.Resume();
		App.aTimer.Resume();
	}
}
