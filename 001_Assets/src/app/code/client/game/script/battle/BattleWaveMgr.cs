/*
 * Tracks wave progress. Init counts enemy waves that have units. InitWaveData pauses play,
 * rebuilds the map and camera, and adds the wave's resource count to a countdown that
 * WaveResLoaded ticks down until the wave is ready. Wave start unpauses time, while wave end and
 * teardown clear the hit, buff, bullet, skill and timer systems.
 */
using System.Collections.Generic;

class BattleWaveMgr
{
	BattleMgr m_Battle;

	bool m_InitWaveEnd;
	bool m_OneWaveEnd;

	int m_WaveResCount;
	int m_WaveCount;

	public BattleWaveMgr(BattleMgr battle)
	{
        m_Battle = battle;
    }
	
	BattleState	aBattleState 
	{
		get { return App.State.GetState(StateID.BATTLE_STATE) as BattleState; }
	}


	public bool aInitWaveEnd
	{
		get { return m_InitWaveEnd; }
	}
	
	public bool aOneWaveEnd
	{
		get { return m_OneWaveEnd; }
	}

	public int aWaveCount
	{
		get { return m_WaveCount; }
	}

	public void Init()
	{
		// The starting 1 means the first wave needs one more load call than it has counted units.
		m_WaveResCount = 1;

		foreach (List<UnitProp> list in aBattleState.Enemies)
		{
			if (list != null && list.Count > 0)
				++m_WaveCount;
		}
	}

	public void InitWaveData(bool isFirstWave)
	{
		m_InitWaveEnd = false;

        BattleApp.aPause = true;
        aBattleState.PauseTime = true;

		BattleApp.aScene.LoadBattleMap();
		BattleApp.aScene.ShowBattleMap();
		BattleApp.aCam.ResetCamera();
		BattleApp.aScene.ResetBattleScene();

		m_WaveResCount += m_Battle.GetUnitCountOfOneWave(isFirstWave);
	}

	public void DeInitWaveData(bool isLastWave)
	{
		BattleApp.aBeHit.Clear();
		BattleApp.aBuff.Clear(isLastWave);
		BattleApp.aBullet.Clear();
		BattleApp.aSkill.Clear();
		BattleApp.aSkillTime.Clear(isLastWave);
        m_Battle.atk2dBattleFrame.DeInit();
	}

	public void Update()
	{}
	
	public void OneWaveStart()
	{
		m_OneWaveEnd = false;
        aBattleState.PauseTime = false;
        BattleApp.aPause = false;
	}

	public void OneWaveEnd()
	{
		BattleApp.aBeHit.Clear();
		BattleApp.aBuff.ClearAtOneWaveEnd();
		BattleApp.aBullet.ClearAtOneWaveEnd();
        m_OneWaveEnd = true;
	}

    /// <summary>
    /// Returns true once per wave setup; after the flag is set, later calls return false until
    /// InitWaveData clears it.
    /// </summary>
    public bool WaveResLoaded()
	{
		if (m_InitWaveEnd)
			return false;

		--m_WaveResCount;

        if (m_WaveResCount <= 0)
        {
            m_InitWaveEnd = true;
            ExceptionUI.StoreBattleTexture();
            BattleApp.aScene.aFadeInScene = true;
            return true;
        }

		return false;
	}
}
