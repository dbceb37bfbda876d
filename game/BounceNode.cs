/*
 * Bouncy node: when the player hits it, it plays a bounce sound, kicks the ball away from its
 * centre with an impulse of size force and briefly pulses its scale, ignoring hits during the
 * pulse.
 */
using UnityEngine;
using System.Collections;

public class BounceNode : MonoBehaviour {

	public float force = 1000f;
	private Transform myTransform;
	public float shakeSpeed = 0.1f;
    private Vector3 origScale = new Vector3(1f, 1f, 1f);
	private bool bouncing;	
	
	
	void Start () {
		myTransform = transform;
        origScale = myTransform.localScale;
	}
	
    IEnumerator Bounce()
    {
        bouncing = true;
        float initTime = Time.time;
        while (Time.time - initTime < 0.1f)
        {
            // Uses only origScale.x, so scale is uniform: with x 1 it swings between 0.8 and 1.8
            // until 0.1 s pass and the original scale returns.
            myTransform.localScale = Vector3.one * (origScale.x * 0.8f + Mathf.PingPong(Time.time * 0.5f, origScale.x));
            yield return 0;
        }
        myTransform.localScale = origScale;

        bouncing = false;
    }
	
	IEnumerator OnCollisionEnter(Collision col) {
		if (bouncing) {
			yield break;
		}
        yield return 0;// wait for velocity to be written
        if (col.gameObject.CompareTag("Player"))
        {
            AudioManager.instance.PlayBounceBallSound();
            Ball ball = col.gameObject.GetComponent<Ball>();
            if (ball)
            {
                // Get the force direection
                ball.AddForce((ball.transform.position - transform.position).normalized * force, ForceMode.Impulse);
            }
			StartCoroutine(Bounce());
			
		}
	}
}
