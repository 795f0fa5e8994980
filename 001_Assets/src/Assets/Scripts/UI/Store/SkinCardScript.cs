/*
 * Holds a skin card's star root and stars, border, texture and listener. SetStars shows the first
 * count stars.
 */
using UnityEngine;

public class SkinCardScript : MonoBehaviour
{
    public GameObject StarRoot;
    public GameObject[] Stars;
    public UISprite CardBord;
    public UITexture CardTex;
    public UIEventListener Listener;

    /// <summary>
    /// Star i is active only when i &lt; count. Example: count 3 with five stars shows three and
    /// hides two. Zero or less hides all of them.
    /// </summary>
    public void SetStars(int count)
    {
        int i = 0;
        foreach (var star in Stars)
        {
            star.SetActive(i < count);
            i++;
        }
    }
}
