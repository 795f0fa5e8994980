/*
 * Holds the widgets of one hero entry. Listener looks up a UIEventListener and attaches one if
 * none is found, so callers always get a listener.
 */
using UnityEngine;

public class BagHeroScript : MonoBehaviour
{
    /// <summary>
    /// This field hides the inherited Behaviour.enabled property, so writing it through a
    /// BagHeroScript reference does not switch the component on or off.
    /// </summary>
    public bool enabled = false;
    public UILabel NameLab;
    public UISprite TypeIcon;
    public HeroIconScript IconScript;
    public GameObject[] EquipObjs;
    public UILabel FlagLab;
    public UISprite FlagBar;
    public UISprite NotiPoint;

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
