/*
 * Gathers inspector-set NGUI references for a player info panel: a click listener, an icon
 * texture, five labels and a grid; it contains no logic.
 */
using UnityEngine;

class ArenaPlayerInfoFrameNGUI : MonoBehaviour
{
    public UIEventListener      ClickPanListener;
    public UITexture            PlayerIconTexture;
    public UILabel              LabNameLabel;
    public UILabel              LabLvLabel;
    public UILabel              RankNumLabel;
    public UILabel              WinCountLabel;
    public UILabel              ComBatCountLabel;
    public UIGrid               HeroGridGrid;
}
