/*
 * References for an award notice set in the inspector: a title, an award grid, separate currency,
 * item and hero objects, three backgrounds and a back listener; nothing here picks which are
 * shown.
 */
using UnityEngine;

class AwardHintFrameNGUI : MonoBehaviour
{
    public UILabel              TitleLabel;
    public UIGrid               AwardsGrid;
    public GameObject           CurrencyObj;
    public GameObject           ItemObj;
    public GameObject           HeroObj;
    public UITexture            IconTexture;
    public GameObject           Bg1;
    public GameObject           Bg2;
    public GameObject           Bg3;
    public UIEventListener      BtnBackListener;
}
