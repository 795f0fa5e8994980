using UnityEngine;

/// <summary>
/// Per-mail row references: title, sender and time labels plus new and attachment marker objects.
/// </summary>
class EmailItemNGUI : MonoBehaviour
{
    public UILabel              MailTitleLabel;
    public UILabel              MailFromLabel;
    public UILabel              MailTimeLabel;
    public GameObject           NewObj;
    public GameObject           AttachObj;
}
