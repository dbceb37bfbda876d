// Stand-in for iTween, the tweening library. Each call applies its end state at once: ScaleTo sets
// the scale; the From tweens and the punches end where the object already stands, so they leave it.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInExpo, easeInOutQuad }

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void PunchScale(GameObject target, Hashtable args) { }
	public static void PunchScale(GameObject target, Vector3 amount, float time) { }
	public static void MoveFrom(GameObject target, Hashtable args) { }
	public static void RotateFrom(GameObject target, Vector3 rotation, float time) { }
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		if (args["scale"] is Vector3 s) target.transform.localScale = s;
	}
}
