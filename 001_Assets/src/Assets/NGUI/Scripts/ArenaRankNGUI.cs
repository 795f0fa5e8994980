/*
 * Holds a back-button listener, a UIGrid container and a GameObject reference for a ranking view;
 * no logic.
 */
using UnityEngine;

class ArenaRankNGUI : MonoBehaviour
{
    public UIEventListener      BtnBackListener;
    public UIGrid               RankItemContainerGrid;
    public GameObject           RankItemObj;
}
