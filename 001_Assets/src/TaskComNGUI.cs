/*
 * Holds inspector-set references for one task entry: icon, award grid, title and description
 * labels, the complete and uncomplete objects, a go-button listener and background sprites. It has
 * no logic.
 */
using UnityEngine;
internal class TaskComNGUI : MonoBehaviour
{
    public UISprite IconPicSprite;
    public GameObject TaskIconItemObj;
    public UIEventListener TaskIconItemListener;
    public UIGrid GridAwardGrid;
    public UILabel TitleContentLabel;
    public UILabel DescContentLabel;
    public GameObject CompletObj;
    public UISprite CompletPicSprite;
    public GameObject UnCompletObj;
    public UILabel CompletCountLabel;
    public UIEventListener BtnGoListener;
    public UISprite Bg;
    public UISprite BgFrame;
    public UILabel TitleLabel;
}
