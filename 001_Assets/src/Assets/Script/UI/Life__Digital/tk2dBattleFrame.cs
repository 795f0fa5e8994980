/*
 * Battle overlay that owns the life bars of every unit and the floating text shown above units.
 * Load fetches the UI bundle asynchronously, and its callback builds the frame; Init then blanks
 * the text templates, builds one hidden life bar per battle unit and tells the battle that wave
 * resources are loaded. ShowLifeBar shows a unit's bar and tweens it. UpdateEx keeps visible bars
 * over their units and hides them when their timer runs out. The ShowText overloads turn a unit
 * into a position and clone a text template that carries a TextAni.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Life bar state for one unit; TimeLength is the number of seconds left before UpdateEx hides the
/// bar.
/// </summary>
class LifeStruct
{
    /// <summary>
    /// 生命条状态时间
    /// </summary>
    public float TimeLength;
    public float CurLifeValue;
    public float PreLifeValue;
    public LifeBar LifeBar;
    //当前是否可见
    public bool Visable;
}

class tk2dBattleFrame:IUpdate
{
    private GameObject m_FrameObj;
    /// <summary>
    /// The loaded bundle asset, kept so Destroy can release the reference that was added when it
    /// loaded.
    /// </summary>
    private Object m_FrameRef;

    private tk2dBattleFrameScript Script;
    /// <summary>
    /// Set by the crit ShowText overload, then consumed and cleared by the next position-based
    /// ShowText, which lifts that text by 35 units.
    /// </summary>
    private bool m_IsCrt;


    /// <summary>
    /// Keyed by unit; InitLifeBar fills it once and DestroyLifeBar empties it.
    /// </summary>
    Dictionary<BevUnit, LifeStruct> m_LifeBarDic = new Dictionary<BevUnit, LifeStruct>();
 
    public void Load() 
    {
        // ShowText and InitLifeBar return early until this callback has set Script.
        UnityFramework.Resource.UFResource.ReqGameObject(ResPathManager.GetResPath(ResPathManager.tk2dUIPath, "tk2dBattleFrame.bundle"),(GameObject obj)
            =>
            {
                UnityFramework.Resource.UFResource.AddResourceObjRef(obj);
                this.m_FrameRef = obj;
                this.m_FrameObj = (GameObject.Instantiate(obj) as GameObject);

                NGUITools.SetLayer(this.m_FrameObj, 12);
                
                this.m_FrameObj.transform.parent = BattleApp.aBattleApp.transform;

                this.m_FrameObj.name = "tk2dUI";

                OtherUtil.NormalGameObj(m_FrameObj);

                Script = m_FrameObj.GetComponent<tk2dBattleFrameScript>();

                Init();

                // The battle is told only after the frame and its life bars exist.
                BattleApp.aBattle.WaveResLoaded();
            }
        );
	}
	private void Init()
    {
        //默认情况下战场上的战斗数值是空白的,所以默认值设置为空
		Script.DigitText.text = string.Empty;
		// This LifeBar object is a template: it stays hidden, and CreateLifeBar clones it.
		Script.LifeBar.gameObject.SetActive(false);
        Script.DigitText.Commit();

		Script.ChineseText.text = string.Empty;
		Script.ChineseText.Commit();

		InitLifeBar();
	}

    public void DeInit()
    {
        DestroyLifeBar();
    }

    public void Destroy()
    {
        DeInit();
        //如果当前对象没有被销毁掉，则销毁该对象
        if (m_FrameObj != null)
        {
            Object.Destroy(m_FrameObj);
            UnityFramework.Resource.UFResource.ReleaseResourceObjRef(m_FrameRef);  
        }
        if (Script == null)
        {
            return;
        }

        /*
          资源冲突，在此处强制清理。
         */
        Script.ChineseText.renderer.material.mainTexture = null;
        Script.ChineseText.renderer.material = null;
        Script.ChineseText.font.material = null;
        Script.ChineseText.font.materialInst = null;
        Script.ChineseText.font.gradientTexture = null;
        Script.ChineseText = null;

        Script.DigitText.renderer.material.mainTexture = null;
        Script.DigitText.renderer.material = null;
        Script.DigitText.font.material = null;
        Script.DigitText.font.materialInst = null;
        Script.DigitText.font.gradientTexture = null;
        Script.DigitText = null;
    }


    public void DestroyLifeBar()
    {
        if (m_LifeBarDic == null)
        {
            return;
        }

        foreach (var lifeStruct in m_LifeBarDic)
        {
            Object.Destroy(lifeStruct.Value.LifeBar.gameObject);
            lifeStruct.Value.LifeBar.Red = null;
            lifeStruct.Value.LifeBar.Green = null;
        }
        m_LifeBarDic.Clear();
    }
    public void SetActiveLifeBar(bool state)
    {
        if (m_LifeBarDic == null)
        {
            return;
        }

        foreach (var lifeStruct in m_LifeBarDic)
        {
            lifeStruct.Value.LifeBar.gameObject.SetActive(state);
        }

    }

	//初始化血条显示
	public void InitLifeBar()
    {
		if (!Script)
        {
			return;
		}
		
		// Guards against building a second set of bars, since Dictionary.Add in CreateLifeBar
		// would throw on a unit that is already present.
		if (m_LifeBarDic.Count!=0)
        {
            return;
        }

		foreach (BevUnit unit in BattleApp.aBattle.aBevUnitList)
        {
			CreateLifeBar(unit);
		}
	}

	/// <summary>
	/// 创建角色血条
	/// </summary>
	/// <param name="unit"></param>
	public void CreateLifeBar(BevUnit unit)
    {
		LifeStruct lifeStruct = new LifeStruct();
		// Each bar is a clone of the template, parented under the frame and kept inactive until
		// ShowLifeBar shows it.
		GameObject lifeGo = Object.Instantiate(Script.LifeBar.gameObject) as GameObject;

		lifeGo.transform.parent 			= Script.transform;
		OtherUtil.NormalGameObj(lifeGo);
		lifeGo.SetActive(false);
		
		lifeGo.name = unit.aObj.name+"_LifeBar";
		lifeStruct.LifeBar = lifeGo.GetComponent<LifeBar>();

		m_LifeBarDic.Add(unit, lifeStruct);
	}

	/// <summary>
	/// 刷新界面，当生命血条刷新，角色死亡无血条，角色隐藏无血条
	/// </summary>
	public void Refresh()
    {
		
	}

    public void UpdateEx()
    {
        foreach(var iter in m_LifeBarDic) 
        {
            LifeStruct lfs = iter.Value;

			// Each ShowLifeBar call resets TimeLength to 1.5, so a bar stays up while its unit
			// keeps taking hits and hides 1.5 s after the last hit.
			if(lfs.Visable) 
			{
				lfs.TimeLength -= Time.deltaTime;
				
				if(lfs.TimeLength<=float.Epsilon) 
				{
					lfs.Visable = false;

					lfs.LifeBar.gameObject.SetActive(false);
				}
				else 
				{
					Vector3 pos = iter.Key.aPostion;

					// The bar sits unitSize[1] - 10 above the unit's position, e.g. 140 for a
					// height of 150, or 100 when no height is configured.
					if (iter.Key.aFigureUnitCnf.unitSize.Length>1)
					{
                        pos.y += iter.Key.aFigureUnitCnf.unitSize[1]-10;

					}else
					{
                        pos.y += 100;

					}
					lfs.LifeBar.transform.position = pos;
				}
			}
        }
    }

    /// <summary>
    /// 生命值效果
    /// </summary>
    /// <param name="unit"></param>
    /// <param name="desc"></param> 
    public void ShowTextEp(BevUnit unit, string desc, int texIdx, Vector3 scale)
    {
        // Like the unit ShowText path, but 35 units higher (e.g. 100 + 35 = 135 for a height of
        // 150), and always in the digit font.
        Vector3 pos = unit.aPostion;

        if (unit.aFigureUnitCnf.unitSize.Length>1)
        {
            pos.y += unit.aFigureUnitCnf.unitSize[1] / 1.5f +35;
        }
        else
        {
            pos.y += 100 + 35;
            
        }

		ShowText(pos, desc,texIdx, scale,LanguageType.English);

    }

	public void ShowText(BevUnit unit, string desc, int texIdx, Vector3 scale,bool isCrt)
	{
		if (Script == null)
		{
			return;
		}

		if (isCrt)
		{
			// A crit enlarges the text by 30%, so a scale of 1 becomes 1.3, and it sets the flag
			// that lifts the text by 35 units.
			scale = scale * 1.3f;
		}
		m_IsCrt = isCrt;
		ShowText(unit,desc,texIdx,scale,LanguageType.English);
	}
    /// <summary>
    /// 生命值效果
    /// </summary>
    /// <param name="unit"></param>
    /// <param name="desc"></param>
    public void ShowText(BevUnit unit, string desc, int texIdx, Vector3 scale,LanguageType language)
    {
        Vector3 pos = unit.aPostion;

        if (unit.aFigureUnitCnf.unitSize.Length>1)
        {
            // The text starts two thirds of the unit's height above it, e.g. 100 for a height of
            // 150, or 100 when no height is set.
            pos.y += unit.aFigureUnitCnf.unitSize[1] / 1.5f;
        }
        else
        {
            pos.y += 100;
            

        }
		ShowText(pos, desc, texIdx, scale,language);
    }

    public void ShowText(Vector3 pos,string desc,int texIdx,Vector3 scale,LanguageType language)
    {
        if (Script == null)
        {
            return; 
        }

        GameObject textGo = GetFontEntity(language);
        desc = desc.Replace("\\n", "\n");
        textGo.transform.parent = Script.gameObject.transform;
        textGo.AddComponent<TextAni>().Scale = scale;
        
        // Each font has its own vertical and depth offset. For English, a unit of height 150 ends
        // up 100 - 45 = 55 above its position, or 90 on a crit.
        if (language==LanguageType.Chinese)
        {
            pos.y -= 5;
            pos.z = -10;
        }
        else if (language == LanguageType.English)
        {
            pos.y -= 45;
            pos.z = -4;
        }

        if (m_IsCrt)
        {
            pos.y += 35;
            m_IsCrt = false;
        }

        textGo.transform.position = pos;

        tk2dTextMesh text = textGo.GetComponent<tk2dTextMesh>();
        text.textureGradient = texIdx;
        text.text = desc;
        text.Commit();
    }

    private GameObject GetFontEntity(LanguageType language)
    {
        
        if (language == LanguageType.Chinese)
        {
            return Object.Instantiate(Script.ChineseText.gameObject) as GameObject;
        }
        else
        {
            return Object.Instantiate(Script.DigitText.gameObject) as GameObject;
        }
    }

	/// <summary>
	/// 显示UI界面
	/// </summary>
	/// <param name="unit"></param>
	/// <param name="preValue"></param>
	public void ShowLifeBar(BevUnit unit, float preValue)
    {
		//如果无法查找到对象，提示错误信息
		if(!m_LifeBarDic.ContainsKey(unit)) 
        {
            Logger.LogError("m_LifeBarDic not contain the unit :"+unit.aObj.name+ " unit Lor:"+unit.aUnitAttribute.aUnitLOR+ "   m_LifeBarDic.count:"+ m_LifeBarDic.Count);
			return;
		}
		
        LifeStruct lfs          = m_LifeBarDic[unit];
		lfs.CurLifeValue        = (float)unit.aUnitAttribute.aUnitProp.CurHP;
        // Each call restarts the 1.5 s visibility window that UpdateEx counts down.
        lfs.TimeLength          = 1.5f;
		
		//如果对象不显示，初始化标准生命值
		if(lfs.Visable==false) 
		{
            // PreLifeValue is taken only when the bar is first shown, so repeated hits keep the
            // value from before the first one.
            lfs.PreLifeValue    = preValue;
			lfs.LifeBar.gameObject.SetActive(true);
			lfs.Visable = true;
			
			Vector3 pos = unit.aPostion;

			if (unit.aFigureUnitCnf.unitSize.Length>1)
			{
				pos.y += unit.aFigureUnitCnf.unitSize[1]-10;

			}else
			{
				pos.y += 100;
			}

            lfs.LifeBar.transform.position = pos;

			
		}
		
		// The fraction of HP left, e.g. 30 / 120 = 0.25. It is clamped to 0..1 below, so overheal
		// or negative HP still give a valid scale.
		float calcurLife = (float)unit.aUnitAttribute.aUnitProp.CurHP / unit.aUnitAttribute.aMaxHp;

        float calcurLife1 = Mathf.Clamp(calcurLife, 0, 1);

        //NaN
        if (float.IsNaN(calcurLife1))
        {
            // Mathf.Clamp passes NaN through, since every comparison with NaN is false, so a 0/0
            // from zero max HP is caught here.
            calcurLife1 = 0;
        }

        // Both bars scale to the same fraction, the green in 0.4 s and the red in 1.5 s, so the
        // red trails behind and shows the lost part for a moment.
        iTween.ScaleTo(lfs.LifeBar.Green.gameObject, new Vector3(calcurLife1, 1, 1), 0.4f);
        iTween.ScaleTo(lfs.LifeBar.Red.gameObject, new Vector3(calcurLife1, 1, 1), 1.5f);

    }

}
