/*
 * Destroys its own GameObject 0.8 seconds after Start; the delay is static and shared by every
 * instance.
 */
using UnityEngine;
using System.Collections;

public class Transition : MonoBehaviour {
	private static float delay = 0.8f;
	public void TransitionIn()
	{
	}
	
	public void TransitionOut()
	{
	}
	
	public void TransitionInOut()
	{
	}
	
	IEnumerator Start () {
		yield return new WaitForSeconds(delay);
		Destroy(gameObject);
	}
}
