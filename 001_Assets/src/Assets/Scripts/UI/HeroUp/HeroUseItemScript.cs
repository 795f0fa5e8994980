/*
 * Holds the widgets of a hero entry: name, type, icon, eat sprite, use label, experience bar,
 * level-up object and max label. Listener attaches a UIEventListener when none exists, so it never
 * returns null.
 */
using UnityEngine;

public class HeroUseItemScript : MonoBehaviour
{
    /// <summary>
    /// This field hides the inherited Behaviour.enabled, so setting it does not enable or disable
    /// the component.
    /// </summary>
    public bool enabled = false;
    public UILabel NameLab;
    public UISprite TypeIcon;
    public HeroIconScript IconScript;
    public UISprite EatSpr;
    public UILabel UseLab;
    public UISprite ExpBar;
    public GameObject LvUPObj;
    public UILabel MaxLab;

    public UIEventListener Listener
    {
        get
        {
            UIEventListener listen = gameObject.GetComponent<UIEventListener>();
            if (listen == null)
            {
                listen = gameObject.AddComponent<UIEventListener>();
            }
            return listen;
        }
    }
}
