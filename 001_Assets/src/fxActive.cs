/*
 * Restarts the child huodongFX02, if present, by toggling it off and on.
 */
using UnityEngine;

public class fxActive : MonoBehaviour {
	public void ReActive() {
		Transform t = transform.FindChild("huodongFX02");
		if (t) {
			t.gameObject.SetActive(false);
			t.gameObject.SetActive(true);
		}
	}
}
