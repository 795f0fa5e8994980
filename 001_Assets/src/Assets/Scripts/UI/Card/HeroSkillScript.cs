/*
 * Holds a skill entry's icon, name, coin label and sprite, border, state label and add button.
 * Listener returns null when no UIEventListener is attached.
 */
using UnityEngine;

public class HeroSkillScript : MonoBehaviour
{
    public UITexture Icon;
    public UILabel Name;
    public UILabel CoinLab;
    public UISprite CoinSpr;
    public UISprite Bord;
    public UILabel State;
    public UIEventListener BtnAdd;

    public UIEventListener Listener
    {
        get
        {
            return gameObject.GetComponent<UIEventListener>();
        }
    }
}
