/*
 * Holds every NGUI reference of the main hall screen, grouped into a top bar of player and
 * resource labels, a news strip, an unlock notice and the main block of feature buttons under
 * MainObj. The class has no methods; what each listener does, and when hint sprites or lock labels
 * show, is decided by code reading these public fields.
 */
using UnityEngine;

class HallFrameNGUI : MonoBehaviour
{
    // 顶栏：玩家信息与资源
    public GameObject           TopObj;
    public UIEventListener      BtnHeadListener;
    public UISprite             HeadSprite;
    public UILabel              NameLabel;
    public UILabel              LevelLabel;
    public UIEventListener      BtnVIPListener;
    public UILabel              VIPLabel;
    public UILabel              GoldLabel;
    public UILabel              CoinLabel;
    public UILabel              VigorLabel;
    public UIEventListener      BtnBackListener;

    // 跑马灯
    public GameObject           NewsObj;
    public UILabel              NewsLabel;

    // 新功能开放提示
    public GameObject           UnlockObj;
    public UILabel              UnlockLabel;
    /// <summary>
    /// The unlock notice carries its own listener, separate from the hall buttons below.
    /// </summary>
    public UIEventListener      UnlockListener;

    // 大厅按钮
    public GameObject           MainObj;
    /// <summary>
    /// Of the buttons below, eight have a lock label beside them (Caverns, Trials, Expedition,
    /// Arena, Boss, Rune, Enhance, MakeCoin) and ten have a hint sprite; Arena is the only one with
    /// both.
    /// </summary>
    public UIEventListener      BtnHeroListener;
    public UISprite             HeroHintSprite;
    public UIEventListener      BtnBagListener;
    public UIEventListener      BtnFragmentListener;
    public UIEventListener      BtnGarbageSaleListener;
    public UIEventListener      BtnStageListener;
    public UIEventListener      BtnCavernsListener;
    public UILabel              CavernsLockLabel;
    public UIEventListener      BtnTrialsListener;
    public UILabel              TrialsLockLabel;
    public UIEventListener      BtnExpeditionListener;
    public UILabel              ExpeditionLockLabel;
    public UIEventListener      BtnArenaListener;
    public UILabel              ArenaLockLabel;
    public UISprite             ArenaHintSprite;
    public UIEventListener      BtnBossListener;
    public UILabel              BossLockLabel;
    public UIEventListener      BtnRuneListener;
    public UILabel              RuneLockLabel;
    public UIEventListener      BtnEnhanceListener;
    public UILabel              EnhanceLockLabel;
    public UIEventListener      BtnEquipListener;
    public UIEventListener      BtnSkinListener;
    public UIEventListener      BtnMakeCoinListener;
    public UILabel              MakeCoinLockLabel;
    /// <summary>
    /// Three shop buttons follow one another (Shop, GoblinShop, BlackShop), none with a lock label
    /// or hint sprite.
    /// </summary>
    public UIEventListener      BtnShopListener;
    public UIEventListener      BtnGoblinShopListener;
    public UIEventListener      BtnBlackShopListener;
    public UIEventListener      BtnTreasureListener;
    public UISprite             TreasureHintSprite;
    public UIEventListener      BtnLottoListener;
    public UISprite             LottoHintSprite;
    public UIEventListener      BtnRechargeListener;
    public UIEventListener      BtnSignListener;
    public UISprite             SignHintSprite;
    public UIEventListener      BtnTaskListener;
    public UISprite             TaskHintSprite;
    public UIEventListener      BtnDailyTaskListener;
    public UISprite             DailyTaskHintSprite;
    public UIEventListener      BtnVitalityListener;
    public UIEventListener      BtnActivityListener;
    public UISprite             ActivityHintSprite;
    public UIEventListener      BtnFundListener;
    public UISprite             FundHintSprite;
    public UIEventListener      BtnMailListener;
    public UISprite             MailHintSprite;
    /// <summary>
    /// BtnChatListener has no hint or lock widget, unlike the mail button just above it.
    /// </summary>
    public UIEventListener      BtnChatListener;
}
