/*
 * Keeps scene-wide references to cameras, a font, atlases, scene objects and icon templates.
 * GetCardAtlas finds which card atlas holds a named sprite.
 */
using UnityEngine;

public class NGUIRoot : MonoBehaviour
{
    public Camera Camera2D;
    public Camera Camera2DUpper;
    public UIFont CommonFont;
    public UIAtlas[] CommonAtlas;
    public UIAtlas[] CardAtlas;
    public GameObject BattleScene;
    public GameObject ErrorMsg;
    public GameObject HintObj;
    public GameObject Tooltip;
    public HeroIconScript HeroIconTmp;
    public ItemIconScript ItemIconTmp;

    /// <summary>
    /// Scans CardAtlas in order and returns the first atlas whose GetSprite finds the name. It
    /// returns null when no atlas has it or when the array is null.
    /// </summary>
    public UIAtlas GetCardAtlas(string spriteName)
    {
        if (CardAtlas != null)
        {
            for (int i = 0; i < CardAtlas.Length; i++)
            {
                if (CardAtlas[i].GetSprite(spriteName) != null)
                {
                    return CardAtlas[i];
                }
            }
        }
        return null;
    }
}
