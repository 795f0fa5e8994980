using UnityEngine;

/// <summary>
/// Holds every NGUI reference of the boss screen, split into a group under UnOpenObj, a group under
/// OpenObj and boss status labels, plus manual and ranking listeners at the top. With no methods of
/// its own, switching between the two groups and filling the labels is left to code that reads
/// these fields.
/// </summary>
class BossFrameNGUI : MonoBehaviour
{
    public UIEventListener      BtnManualListener;
    public UIEventListener      BtnRankingListener;

    // 未开启
    public GameObject           UnOpenObj;
    public UIEventListener      openTimeListener;
    public UILabel              openTimeLabLabel;
    public UILabel              remainOpenTimeLabel;
    /// <summary>
    /// Three name labels and three foot-name labels pair up by their st, nd and rd prefixes;
    /// killNameLabel stands apart from both sets.
    /// </summary>
    public UILabel              stNameLabel;
    public UILabel              ndNameLabel;
    public UILabel              rdNameLabel;
    public UILabel              stFootNameLabel;
    public UILabel              ndFootNameLabel;
    public UILabel              rdFootNameLabel;
    public UILabel              killNameLabel;

    // 开启
    public GameObject           OpenObj;
    public GameObject           footNameObj;
    public UIEventListener      BtnAutoBattleListener;
    /// <summary>
    /// Stone and gold support each get a listener, a count label and an icon sprite; only gold adds
    /// a time label.
    /// </summary>
    public UIEventListener      BtnStoneSupportListener;
    public UILabel              stoneCountLabel;
    public UISprite             stoneIconSprite;
    public UIEventListener      BtnGoldSupportListener;
    public UILabel              goldCountLabel;
    public UISprite             goldIconSprite;
    public UILabel              goldTimeLabel;
    public UIEventListener      BtnStartBattleListener;
    public UILabel              startBattleLabel;
    public UILabel              startBattleDescLabel;

    // boss
    public UILabel              bossLevelLabel;
    public UILabel              bossFootNameLabel;
    public UILabel              bossHpLabel;
    public UISprite             bossHpSpSprite;
    public UILabel              changeHpLabel;
    public UILabel              hurtAddLabel;
    public UILabel              attackCountLabel;
    public UILabel              curRankLabel;
    public UILabel              addUpHurtLabel;
}
