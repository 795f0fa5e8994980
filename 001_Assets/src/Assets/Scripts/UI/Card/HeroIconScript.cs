/*
 * Holds every widget of a hero icon: background textures, portrait, border, hint, level, selection
 * mark, stars in a centring grid, HP and EP sliders, and a death overlay with a revive-time label.
 * Listener only looks up an existing UIEventListener and returns null when there is none.
 */
using UnityEngine;

public class HeroIconScript : MonoBehaviour
{
    public UITexture BG;
    public UITexture BGEx;
    public UITexture Icon;
    public UISprite Bord;
    public UISprite Hint;
    public UILabel Level;
    public UISprite Select;

    public NGUIGridCenter StarGrid;
    public UISprite[] Stars;

    public UISlider HpBar;
    public UISlider EpBar;

    public GameObject Death;
    public UILabel BossReviveTime;

    public UIEventListener Listener
    {
        get
        {
            return gameObject.GetComponent<UIEventListener>();
        }
    }
}
