/*
 * Holds labels, sprites, a UITexture and a listener, with no methods.
 */
using UnityEngine;

class ReportItemNGUI : MonoBehaviour
{
    public GameObject               RankItemObj;
    public UILabel                  LabLvLabel;
    public UILabel                  LabNameLabel;
    public UILabel                  RankCounLabel;
    /// <summary>
    /// The fields come in pairs, UpSprite with DwonSprite and WinSprite with LoseSprite, and which
    /// one of each pair is visible is decided outside this class.
    /// </summary>
    public UISprite                 UpSprite;
    public UISprite                 DwonSprite;
    public UISprite                 WinSprite;
    public UISprite                 LoseSprite;
    public UILabel                  LabTimeLabel;
    public UITexture                PlayerIconTexture;
    public UIEventListener          BtnPlayListener;
    
}
