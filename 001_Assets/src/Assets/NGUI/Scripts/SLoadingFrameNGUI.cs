/*
 * Declares a public component with no fields or methods.
 */
using UnityEngine;

public class SLoadingFrameNGUI : MonoBehaviour {
}
