/*
 * Holds the inspector-set back-button listener; no logic.
 */
using SimpleJSON;
using UnityEngine;

public class TreasureBackNGUI : MonoBehaviour
{
#pragma warning disable 414
    public UIEventListener eventButtonBack;

#pragma warning restore 414
}
