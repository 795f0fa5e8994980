/*
 * Plays a star reveal when enabled, if Fx2 is assigned. The star is hidden and Fx2 restarted; the
 * star reappears after 1.5 seconds and Fx2 hides after 3. Lighten stores a flag and shows or hides
 * Fx to match.
 */
using UnityEngine;
using System.Collections;

public class StarControl : MonoBehaviour {
    public GameObject Star;
    public GameObject Fx;
    public GameObject Fx2;
    bool lighten;
    public bool Lighten {
        get {
            return lighten;
        }
        set {
            lighten = value;
            if (Fx != null) {
                NGUITools.SetActive(Fx, value);
            }
        }
    }
    void Start () {
	
	}
    void OnEnable() {
        if (Fx2 != null) {
            NGUITools.SetActive(Star, false);
            NGUITools.SetActive(Fx2, false);
            // Turning Fx2 off then on restarts it even if it was already active.
            NGUITools.SetActive(Fx2, true);
			StartCoroutine(WaitAndPrint(1.5f, Star, true));    
			StartCoroutine(WaitAndPrint(3f, Fx2, false));    
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
	
	IEnumerator WaitAndPrint(float waitTime, GameObject go, bool show) {
		yield return new WaitForSeconds(waitTime);
		NGUITools.SetActive(go, show);
	}
}
