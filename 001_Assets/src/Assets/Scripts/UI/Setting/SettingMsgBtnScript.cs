/*
 * Holds a settings button's checked flag, background, label and event listener.
 */
using UnityEngine;

public class SettingMsgBtnScript : MonoBehaviour
{
    public bool IsChecked;
    public UISprite BG;
    public UILabel LabBtn;
    public UIEventListener EventListener;
}
