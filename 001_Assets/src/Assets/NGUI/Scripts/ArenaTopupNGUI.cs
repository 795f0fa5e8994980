/*
 * Holds four labels and a close listener for a rank-change notice; it has no behaviour of its own.
 */
using UnityEngine;

class ArenaTopupNGUI : MonoBehaviour
{
    public UILabel              TopUpLabel;
    public UILabel              RankOldLabel;
    public UILabel              RankNowLabel;
    public UILabel              BonusCountLabel;
    public UIEventListener      BtnCloseListener;
}
