/*
 * Holds the labels and icon texture of a PVE hint entry. Listener returns the attached
 * UIEventListener, or null when there is none.
 */
using UnityEngine;

public class PVEHintScript : MonoBehaviour
{
    public UILabel DailyLab;
    public UILabel ExpertLab;
    public UILabel PVELab;
    public UILabel PVEGroupLab;
    public UILabel UnOpenLab;
    public UITexture IconTex;

    public UIEventListener Listener
    {
        get
        {
            return gameObject.GetComponent<UIEventListener>();
        }
    }
}
