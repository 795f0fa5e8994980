/*
 * Holds inspector-set references and sprite names for the treasure result view. Two helpers set
 * one sprite name on every share sprite under a transform or on every star.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class TreasureResultNGUI : MonoBehaviour
{
#pragma warning disable 414
    public UISprite sprBox;
    public Transform transBoxShare;
    public UIEventListener buttonOnceAgain;
    public UIEventListener buttonConfirm;
    public UISprite spriteCostImg;
    public UILabel labelCostNum;

    public List<Transform> items;
    public Transform transResultCenter;
    public Transform transResultParent;
    public Transform transResultStartPoint;

	public string strCopperCloseBoxSprName;
	public string strCopperOpenBoxSprName;
	public string strGoldCloseBoxSprName;
	public string strGoldOpenBoxSprName;
	public string strCopperShareSprName;
	public string strGoldShareSprName;
	public string strBlueShareSprName;
	public string strPurpleShareSprName;
	public string strMysteriousCloseBoxSprName;
	public string strMysteriousOpenBoxSprName;
	public string strGold;
	public string strCoin;
	
    public Transform transSingleResultPos;
    public Transform transSingleResultShare;  // 借鉴高级夺宝的分享图

    public GameObject[] stars;

    #pragma warning restore 414

    /// <summary> 设置共享资源 </summary>
    public void SetShareSpr(Transform trans, string sprName)
    {
        // Iterating a Transform visits only its direct children. Each child needs a UISprite, or
        // GetComponent returns null and the assignment throws.
        foreach (Transform t in trans)
        {
            t.GetComponent<UISprite>().spriteName = sprName;
        }
    }

    /// <summary> 设置共享sprite的星数 </summary>
    public void SetStarSpr(string sprName)
    {
        if (stars != null)
        {
            for (int i = 0; i < stars.Length; i++)
            {
                // Searches each star object and its children for a sprite. Stars without one are
                // skipped, and a null array does nothing.
                UISprite uiSprite = stars[i].GetComponentInChildren<UISprite>();
                if (uiSprite)
                {
                    uiSprite.spriteName = sprName;
                }
            }
        }
    }
}
