using UnityEngine;

/// <summary>
/// Empty MonoBehaviour with no fields and no behaviour in Start or Update.
/// </summary>
public class LevelDesign : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
