/*
 * Holds the icon, add, state, border and star widgets of an equipment slot. Listener returns the
 * attached UIEventListener, or null when none is attached.
 */
using UnityEngine;

public class HeroEquipScript : MonoBehaviour
{
    public UITexture Icon;
    public UISprite Add;
    public UISprite State;
    public UISprite Bord;
    public UISprite[] Stars;

    public UIEventListener Listener
    {
        get
        {
            return gameObject.GetComponent<UIEventListener>();
        }
    }
}
