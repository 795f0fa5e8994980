/*
 * Unity component holding two Inspector-assigned references: a UIGrid and a BagHeroScript.
 */
using UnityEngine;

class HeroBagFrameNGUI : MonoBehaviour
{
    public UIGrid               HeroGridGrid;
    public BagHeroScript        HeroTmpScript;
}
