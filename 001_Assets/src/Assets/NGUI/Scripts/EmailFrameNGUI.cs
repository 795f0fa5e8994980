using UnityEngine;

/// <summary>
/// Holds a mail window's references: a mail list grid with its item object, a content area with
/// title, sender and body labels, an award grid with its own item object, and close, clear, claim
/// and remove listeners; no logic.
/// </summary>
class EmailFrameNGUI : MonoBehaviour
{
    public UIEventListener      BtnCloseListener;
    public UIEventListener      BtnClearListener;
    public UIGrid               MailGridGrid;
    public GameObject           MailItemObj;
    public GameObject           ContentObj;
    public UILabel              TitleLabel;
    public UILabel              FromLabel;
    public UILabel              ContentLabel;
    public UIGrid               AwardGridGrid;
    public GameObject           AwardItemObj;
    public UIEventListener      BtnGetAwardsListener;
    public UIEventListener      BtnRemoveListener;
}
