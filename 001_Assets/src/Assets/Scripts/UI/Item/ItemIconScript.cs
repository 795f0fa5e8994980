/*
 * Holds every widget of an item icon: the border with its small icon, backgrounds, image, count
 * with its background, selection and hint marks, a star root with star and star-background rows, a
 * remove listener and FumoBG. Listener returns null when no UIEventListener is attached.
 */
using UnityEngine;

public class ItemIconScript : MonoBehaviour
{
    //icon bord  可以控制外框
    public UISprite Bord;

    //小icon 显示在外框上    
    public UISprite SmallIcon;

    public UITexture BG;
    public UITexture BGEx;
    public UITexture Icon;
    public UILabel Count;
    public UISprite Select;
    public UISprite Hint;

    //星级
    public GameObject StarBGRoot;
    public UISprite[] stars;
    public UISprite[] starsBG;

    public UIEventListener Remove;
    public UISprite CountBG;
    public UISprite FumoBG;

    public UIEventListener Listener
    {
        get
        {
            return gameObject.GetComponent<UIEventListener>();
        }
    }
}
