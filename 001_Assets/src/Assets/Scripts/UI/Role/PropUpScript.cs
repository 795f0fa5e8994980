/*
 * Holds the title, from, to and add labels of one property row.
 */
using UnityEngine;

public class PropUpScript : MonoBehaviour
{
    public UILabel Title;
    public UILabel From;
    public UILabel To;
    public UILabel Add;
}
