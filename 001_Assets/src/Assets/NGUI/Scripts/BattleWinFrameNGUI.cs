using UnityEngine;

/// <summary>
/// Holds a battle-win screen's references: a win object with three star objects, level, experience
/// and coin widgets, five hero slots, six item slots and three button listeners; no logic.
/// </summary>
class BattleWinFrameNGUI : MonoBehaviour
{
    public GameObject               WinObj;
    public GameObject[]             WinStarObj = new GameObject[3];
    public UILabel                  LvLabel;
    public UISprite                 ExpBarFGSprite;
    public UILabel                  ExpLabel;
    public UILabel                  CoinLabel;
    public BattleWinHeroScript[]    WinHeroScript = new BattleWinHeroScript[5];
    public ItemIconScript[]         WinItemScript = new ItemIconScript[6];
    public UIEventListener          BtnDataListener;
    public UIEventListener          BtnReplayListener;
    public UIEventListener          BtnExitListener;
}
