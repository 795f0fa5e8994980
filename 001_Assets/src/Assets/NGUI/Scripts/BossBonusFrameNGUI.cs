using UnityEngine;

/// <summary>
/// References for a boss reward notice: offset, win and loss objects, six result labels and an OK
/// listener; nothing here decides whether the win or loss object shows.
/// </summary>
class BossBonusFrameNGUI : MonoBehaviour
{
    public GameObject           offsetObj;
    public GameObject           winObj;
    public GameObject           lossObj;
    public UILabel              killerLabLabel;
    public UILabel              playerRrankLabel;
    public UILabel              addUpHurtLabel;
    public UILabel              getcoinLabel;
    public UILabel              getStoneLabel;
    public UILabel              getfuWenLabel;
    public UIEventListener      BtnOkListener;
}
