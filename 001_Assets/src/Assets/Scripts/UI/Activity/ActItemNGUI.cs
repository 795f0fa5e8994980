/*
 * Holds the icon texture and the title, type, state and point widgets of one activity entry.
 */
using UnityEngine;

internal class ActItemNGUI : MonoBehaviour
{
    public UITexture IconSprite;

    public UILabel TitleLabel;

    public UISprite TypeSprite;

    public UISprite StateSprite;

    public UISprite Point;
}
