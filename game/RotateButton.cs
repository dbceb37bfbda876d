/*
 * Tappable toggle that plays or stops its animated sprite and enables or disables a set of
 * RotateScripts. The set defaults to those in its children. A tap on its collider also stops the
 * flashing tint.
 */
using UnityEngine;
using System.Collections;

public class RotateButton : MonoBehaviour {
	tk2dAnimatedSprite spr;
	public bool rotateOnStart;
	private bool rotating;
	public RotateScript[] rs;
	public bool flashing;
	
	void Start () {
		spr = GetComponentInChildren<tk2dAnimatedSprite>();
		if (rs.Length == 0)
			rs = GetComponentsInChildren<RotateScript>();
		rotating = rotateOnStart;
		SetRotate(rotating);
	}

	IEnumerator Flashing () {
		while (true) {
			float v = Mathf.PingPong (Time.time * 2, 1);
			spr.color = Color.Lerp(Color.white, Color.grey, v);
			print (v);
			yield return 0;
		}
		
	}

	void SetRotate (bool rotate) {
		if (rotate) {
			spr.Play();
		} else {
			spr.Stop();
		}
		if (rs == null)
			return;
		foreach (var r in rs)
			r.enabled = rotate;
		// Wakes the ball so it reacts to the rotation that just started.
		if (rotate && Ball.instance)
			Ball.instance.rigidbody.WakeUp();
	}
	
	void Update () {
		if (Game.Instance.editMode)
			return;

		if (flashing) {
			// PingPong of Time.time * 5 swings between white and grey, with a full round trip
			// every 0.4 s.
			float v = Mathf.PingPong (Time.time * 5, 1);
			spr.color = Color.Lerp(Color.white, Color.grey, v);
		}

		if (Input.GetMouseButtonDown(0)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hitInfo;
			if (collider.Raycast(ray, out hitInfo, 100)) {
				flashing = false;
				spr.color = Color.white;
				rotating = !rotating;
				SetRotate(rotating);
			}
		}
	}
}
