/*
 * Holds an equipment entry's item icon, name label and a None sprite.
 */
using UnityEngine;

public class EquipExibitionItemScript : MonoBehaviour
{
    public ItemIconScript Icon;
    public UILabel EquipName;
    public UISprite None;
}
