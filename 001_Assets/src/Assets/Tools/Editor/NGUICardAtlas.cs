/*
 * An empty MonoBehaviour: it declares no fields and its constructor does nothing.
 */
using UnityEngine;
using UnityEditor;
public class NGUICardAtlas : MonoBehaviour
{
    
    public NGUICardAtlas()
    {
    }
}
