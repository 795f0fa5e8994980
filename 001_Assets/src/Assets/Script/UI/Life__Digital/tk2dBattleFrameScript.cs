using UnityEngine;

/// <summary>
/// 战斗中血条与飘字组合的脚本
/// </summary>
public class tk2dBattleFrameScript:MonoBehaviour
{	
	/// <summary>
	/// These are templates. Each popup and each life bar is a clone, and they are never shown
	/// themselves.
	/// </summary>
	public 	tk2dTextMesh 	DigitText;	
	public 	tk2dTextMesh    ChineseText;	
	
	/// <summary>
	/// 角色血条(包含红血,绿血,角色名字)
	/// </summary>
	public 	GameObject 		LifeBar;
}
