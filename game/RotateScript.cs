/*
 * While enabled, spins its object about dir at speed degrees per second and plays a looping sound
 * that pauses when disabled.
 */
using UnityEngine;

public class RotateScript : MonoBehaviour {

	public float speed = 30;
	public Vector3 dir = Vector3.forward;
	
	void Awake () {
		// The AudioSource is added here because OnEnable and OnDisable use it; NodeControl assigns
		// its clip.
		gameObject.AddComponent("AudioSource");
		audio.loop = true;
		audio.volume = 1;
		audio.playOnAwake = false;
	}

	void OnEnable () {
		audio.Play();
	}
	
	void OnDisable () {
		audio.Pause ();
	}
	
	// Update is called once per frame
	void Update () {
		if (Game.Instance.editMode)
			return;
		transform.Rotate (dir * Time.deltaTime * speed);
	}
}
