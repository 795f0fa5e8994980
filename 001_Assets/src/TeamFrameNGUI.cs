/*
 * Holds inspector-set references for a team frame. The arrays start with 5 and 4 slots, which
 * serialized scene or prefab data replaces.
 */
using SimpleJSON;
using UnityEngine;
internal class TeamFrameNGUI : MonoBehaviour
{
    public UILabel lblTipLabel;
    public GameObject lblTipBgObj;
    public UISprite lblTipBgSprite;
    public UIEventListener BtnStartListener;
    public UILabel CombatLabel;
    public UIEventListener BtnBossReviveListener;
    public UIGrid HeroGridGrid;
    public GameObject TopLeftObj;
    public GameObject[] TeamMemPosObj = new GameObject[5];
    public UICheckbox[] RowTabCheckbox = new UICheckbox[4];
}
