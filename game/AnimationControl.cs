using UnityEngine;

public class AnimationControl : MonoBehaviour {

	// Use this for initialization
    public string[] animNames;
    public float speed;
	void Start () {
        foreach (string animName in animNames)
        {
            // Each name must match a clip on this object's Animation, or this throws.
            animation[animName].speed = speed;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
