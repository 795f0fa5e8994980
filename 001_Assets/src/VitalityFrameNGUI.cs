/*
 * Holds inspector-set references for a vitality frame: award button, grids, item object, bar and
 * arrow objects, star objects and labels. It has no logic.
 */
using SimpleJSON;
using UnityEngine;
internal class VitalityFrameNGUI : MonoBehaviour
{
    public UILabel SelectLabel;
    public UILabel SelectTipLabel;
    public UIEventListener BtnGetAwardListener;
    public UILabel GetAwardLabel;
    public UIGrid GridGrid;
    public GameObject VitalityItemObj;
    public UILabel TodayLabel;
    public UILabel CurrentLabel;
    public GameObject BarObj;
    public UILabel TipLabel;
    public GameObject ArrowObj;
    public UIEventListener Star;
    public GameObject Star1;
    public UIGrid GridAwardGrid;
    public UISprite GottenSprite;
    public GameObject current;
    public GameObject progress;
}
