/*
 * Holds inspector-set active, deactive and award objects and a count label; no logic.
 */
using UnityEngine;
internal class VitalityStarNGUI : MonoBehaviour
{
    public GameObject active;
    public GameObject deactive;
    public GameObject hasaward;
    public UILabel count;
}
