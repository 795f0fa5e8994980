/*
 * Holds inspector-set references for the treasure frame: its three part panels, the result and
 * notice views, hero icons and card display pieces. It has no logic. AutoRotate spins its own
 * object every frame.
 */
using System;
using SimpleJSON;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// 夺宝主界面
/// </summary>
public class TreasureFrameNGUI : MonoBehaviour
{
#pragma warning disable 414
	public TreasurePartNGUI copper;
	public TreasurePartNGUI golden;
	public TreasurePartNGUI mysterious;
	public TreasureResultNGUI result;
	public TreasureNoticeNGUI notice;
    public TreasureBackNGUI back;


	public HeroIconScript MonthHot;
	public HeroIconScript[] DailyHot;


	public GameObject CardSkin;
	public UILabel DescLabel;
	public UISprite CardBord;
	public UITexture CardNameTex;
	public GameObject SkillsObj;
	public UITexture[] SkillIcons;
	public GameObject StarsObj;
	public UITexture Texture;
	public UISprite TypeIcon;
	
	public UIEventListener AniListener;

#pragma warning restore 414
}

/// <summary>
/// 旋转脚本
/// </summary>
public class AutoRotate : MonoBehaviour
{
    public float rotateSpeed;  // 旋转速度
    private void Start()
    {
        
    }

    void Update()
    {
        // Rotates rotateSpeed degrees about the local z axis each frame. The step is not scaled by
        // frame time, so the speed in degrees per second follows the frame rate.
        transform.Rotate(Vector3.forward, rotateSpeed);//不要使用直接rotation修改
    }
}
