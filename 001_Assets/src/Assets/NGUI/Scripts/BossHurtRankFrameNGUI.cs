using UnityEngine;

/// <summary>
/// Holds a back listener, a UIGrid container and a GameObject for a damage ranking list; no logic.
/// </summary>
class BossHurtRankFrameNGUI : MonoBehaviour
{
    public UIEventListener      BtnBackListener;
    public UIGrid               RankItemContainerGrid;
    public GameObject           RankItemObj;
}
