/*
 * Holds one recharge entry's title, description, cost, icon, hot icon, background and YuanObj.
 */
using UnityEngine;

public class RechargeScript : MonoBehaviour
{
    public UILabel Title;
    public UILabel Desc;
    public UILabel Cost;
    public UISprite Icon;
    public UISprite IconHot;
    public UISprite Bg;
    public GameObject YuanObj;
}
