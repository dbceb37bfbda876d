/*
 * Outside edit mode, a Player-tagged collider entering the trigger makes the ball receive a
 * velocity change equal to this object's local right, with z zeroed and times speedup, minus its
 * current velocity.
 */
using UnityEngine;

public class Speedup : MonoBehaviour {
	public float speedup = 5f;
	
	void OnTriggerEnter(Collider col)
	{
		if(Game.Instance.editMode) return;
		if(col.CompareTag("Player"))
		{
			Vector3 dir = transform.TransformDirection(Vector3.right);
			dir.z = 0;
			Ball.instance.AddForce(dir*speedup-Ball.instance.rigidbody.velocity,ForceMode.VelocityChange);
			Ball.instance.ShowTrail();
			AudioManager.instance.PlaySpeedupSound(speedup);
		}
	}

	void OnDrawGizmos()
	{
		if(enabled)
			Gizmos.color = Color.yellow;
		else
			Gizmos.color = Color.blue;
		Gizmos.DrawIcon(transform.position, "speedUp.tif");
	}
}
