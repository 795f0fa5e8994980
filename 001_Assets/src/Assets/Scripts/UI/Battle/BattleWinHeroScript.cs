/*
 * Holds one hero's icon, level-up sprites, experience bar and experience labels.
 */
using UnityEngine;

public class BattleWinHeroScript : MonoBehaviour
{
    public HeroIconScript IconScript;
    public UISprite LvUP;
    public UISprite LvUPBord;
    public UISprite ExpBar;
    public UILabel ExpLabel;
    public UILabel ExpFull;
}
