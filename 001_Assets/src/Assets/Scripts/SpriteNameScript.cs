/*
 * Holds an inspector-assigned array of sprite name strings for other code to read.
 */
using UnityEngine;

public class SpriteNameScript : MonoBehaviour
{
    public string[] spriteNameArray;
}
