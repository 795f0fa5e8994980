/*
 * Post-battle statistics panel. It lists each unit of the player's side on the left and each unit
 * of the other side on the right, with that unit's value from the battle output. Init gives both
 * row templates a hero icon and hides them. Active clones one row per unit from those templates.
 * Closing plays the scale-out, deactivates and then destroys every clone, so each opening builds
 * both lists anew.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityFramework.Runtime;

class BattleDataFrame : BaseFrame
{
    public BattleDataFrame() : base(FrameID.BATTLE_DATA_FRAME, "BattleDataFrame") { }
	
	/// <summary>
	/// Row clones made by InitData and destroyed by ClearObjs.
	/// </summary>
	List<GameObject> m_Objs = new List<GameObject>();
	
    private BattleDataFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<BattleDataFrameNGUI>() : null; }
    }
	
    public override void Init()
    {
        if (Script != null)
        {
			Script.BtnCloseListener.onClick = delegate(GameObject obj)
			{
				// Calls DeActive directly rather than going through the UI manager.
				DeActive();
			};
			
			InitIcon(Script.BattleDataLeftItemScript);
			InitIcon(Script.BattleDataRightItemScript);
			
			Script.BattleDataLeftItemScript.gameObject.SetActive(false);
			Script.BattleDataRightItemScript.gameObject.SetActive(false);
        }
        base.Init();
    }
	public override void Active()
	{
		base.Active();
		
		ScaleObj(Script ? Script.offsetObj : null, true, delegate(GameObject go)
        {
            _disableViewports = true;
        });
		
		if(Script != null)
		{
			Dictionary<BevUnit,int> MySideData = BattleApp.aOutput.GetMySide();
			InitData(BattleApp.aOutput.GetMySide(),Script.BattleDataLeftItemScript,Script.leftGridGrid);
			// The right column shows whichever data set is not the player's side.
			InitData(BattleApp.aOutput.GetMySide() == BattleApp.aOutput.aLeftData ? BattleApp.aOutput.aRightData : BattleApp.aOutput.aLeftData,
				Script.BattleDataRightItemScript,Script.rightGridGrid);
		}
	}
	public override void DeActive()
	{		
		ScaleObj(Script ? Script.offsetObj : null, false, delegate(GameObject go)
        {
            base.DeActive();
			ClearObjs();
        });
	}
	
	public override void Refresh()
    {
        base.Refresh();
    }
	
	private void InitIcon(BattleDataScript battleScript)
	{
		//加载头像实例
        GameObject tmp = App.UI.InsHeroIconTmp(battleScript.heroParent,31);
		float scaleTmp = battleScript.heroIconScale;
        tmp.transform.localScale = new Vector3(scaleTmp, scaleTmp, 1);
		battleScript.heroScript = tmp.GetComponent<HeroIconScript>();
	}
	
	private void InitData(Dictionary<BevUnit,int> data,BattleDataScript dataScript,UIGrid grid)
	{
		int index = 0;
		// Every row on both sides gets the same maximum value from the battle output.
		int MaxPoint = BattleApp.aOutput.GetMaxPoint();
		foreach( KeyValuePair<BevUnit,int> kvp in data)
		{
			GameObject itemObj = (GameObject)GameObject.Instantiate(dataScript.gameObject);
			BattleDataScript itemScript = itemObj.GetComponent<BattleDataScript>();
			itemObj.SetActive(true);
			// Zero-padded names keep the rows in insertion order when compared as strings, and
			// repositionNow then lays out the grid again.
			itemObj.name = index.ToString("D4");
			itemObj.transform.parent = grid.transform;
			OtherUtil.NormalGameObj(itemObj);
			m_Objs.Add(itemObj);
			itemScript.labValue = kvp.Value;
			itemScript.maxLabValue = MaxPoint;
			UnitProp.RefreshUI(itemScript.heroScript,kvp.Key.aUnitAttribute.aUnitProp);
			// In boss battles, the unit with config id 2104 shows the boss level from BossFrame
			// instead of its own level.
			if(BattleApp.aBattle.aBattleState.BattleType == BattleType.BOSS)
			{
				BossFrame boss = App.UI.GetFrame(FrameID.BOSS_FRAME) as BossFrame;
				if(kvp.Key.aFigureUnitCnf.id == 2104)
				{
					UnitProp.SetLv(itemScript.heroScript,100,boss.GetBossLv());
				}
			}
			itemScript.ExeAni();
			index++;
		}
		
		grid.repositionNow = true;
	}
	
	private void ClearObjs()
	{
		for(int i=0;i<m_Objs.Count;i++)
		{
			GameObject.Destroy(m_Objs[i]);	
		}
		m_Objs.Clear();
	}
}
