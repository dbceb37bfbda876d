/*
 * Stretches the object's x scale by screen aspect relative to 3:2, then removes itself.
 */
using UnityEngine;

public class AdjustResolution : MonoBehaviour {

    // Use this for initialization
    void Awake () {
        Vector3 v = transform.localScale;
        v.x *= Screen.width * 2.0f / (Screen.height * 3);
        transform.localScale = v;
	
        Destroy(this);
    }
	
}
