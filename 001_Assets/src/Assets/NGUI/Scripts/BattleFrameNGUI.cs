/*
 * Collects the NGUI references of an in-battle screen: round and time labels, bonus counters, two
 * head objects, a grid with hero slots, skill mask and chest objects, the auto-battle checkbox
 * with its lock listener, and a settings group with sound, exit and continue buttons. The class
 * has no methods.
 */
using UnityEngine;

class BattleFrameNGUI : MonoBehaviour
{
    public UILabel              RoundLabel;
    public UILabel              TimeLabel;
    public GameObject           TimeObjObj;
    public UILabel              ItemLabel;
    public UILabel              CoinLabel;
    public GameObject           BonusObjObj;
    public GameObject           HeadLeftObj;
    public GameObject           HeadRightObj;
    public UIGrid               HeroGridScript;
    /// <summary>
    /// Five is only the default length; the array serialized in the scene or prefab replaces it.
    /// </summary>
    public BattleHeroScript[]   BattleHeroScript = new BattleHeroScript[5];
    public GameObject           SkillMaskObj;
    public GameObject           ChestTargetObj;
    public BattleChestScript    ChestTmpScript;
    public UICheckbox           AutoBattleCheckbox;
    public UIEventListener      AutoBattleLockListener;
    public UIEventListener      BtnNextListener;
    public UIEventListener      BtnPauseListener;
    public GameObject           SettingObj;
    public UIEventListener      BtnSoundListener;
    public UILabel              SoundLabel;
    public UIEventListener      BtnExitListener;
    public UIEventListener      BtnContiniueListener;
}
