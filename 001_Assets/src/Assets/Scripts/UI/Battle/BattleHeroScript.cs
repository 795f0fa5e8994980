/*
 * Holds a battle hero's icon, background texture, HPBar, HPBarM and EPBar sprites, and three
 * skill-state objects.
 */
using UnityEngine;

public class BattleHeroScript : MonoBehaviour
{
    public HeroIconScript IconScript;
    public UITexture BGBattle;
    public UISprite HPBar;
    public UISprite HPBarM;
    public UISprite EPBar;
    public GameObject SkillWillObj;
    public GameObject SkillReadyObj;
    public GameObject SkillCastObj;
}
