/*
 * Holds one reward cell: gold icon, item or hero icon, count and VIP labels, double marker,
 * background and mask. Listener always returns a UIEventListener, adding one when needed.
 */
using UnityEngine;

public class SignScript : MonoBehaviour
{
    public UISprite GoldIcon;
    public ItemIconScript ItemScript;
    public HeroIconScript HeroScript;
    public UILabel LabCount;  //显示奖励的数量
    public UILabel LabVIP;    //已经达成的VIP并且需要双倍奖励的
    public GameObject DoubleObj;     //双倍
    public UISprite SignBG;           //背景的图片
    public GameObject SignMask;       //签到遮罩显示

    public UIEventListener Listener
    {
        get
        {
            UIEventListener listen = gameObject.GetComponent<UIEventListener>();
            // Unity's bool conversion treats a destroyed component as missing as well, so a new
            // listener is added in that case too.
            if (!listen)
            {
                listen = gameObject.AddComponent<UIEventListener>();
            }
            return listen;
        }
    }
}
