using SimpleJSON;
using UnityEngine;

/// <summary>
/// Editor-assigned notice label and confirm button references; fields only.
/// </summary>
public class TreasureNoticeNGUI : MonoBehaviour
{
#pragma warning disable 414
    public UILabel lableNotice;
	public UILabel labelConfirm;
    public UIEventListener buttonConfirm;
#pragma warning restore 414
}
