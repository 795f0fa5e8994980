/*
 * Holds a server entry's name and state labels. Listener returns null when no UIEventListener is
 * attached.
 */
using UnityEngine;

public class ServerScript : MonoBehaviour
{
    public UILabel Name;
    public UILabel State;

    public UIEventListener Listener
    {
        get
        {
            return gameObject.GetComponent<UIEventListener>();
        }
    }
}
