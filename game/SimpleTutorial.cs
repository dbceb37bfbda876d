/*
 * Runs a two-part scripted demo in which a node is pulled and released while a thumb sprite
 * follows it. Start sets up the node group and the tips. It then waits on MoveTutorialNodes, moves
 * n1–n3 to new positions, swaps tips and waits on MoveTutorialNodes1. Each demo loops: it slides
 * n2 from a rest point to a pulled point over tm seconds, then sets nodeForce to 3000 for one
 * second and back to 0. The loop ends when n1 goes inactive or the ball reaches a fixed x.
 */
using UnityEngine;
using System.Collections;

public class SimpleTutorial : MonoBehaviour {
	public Collider col1;
	public Collider col2;
	public GameObject tip;
	public GameObject tip1;
	public GameObject tip2;
	public Transform n1;
	public Transform n2;
	public Transform n3;
	public Transform l1;
	public Transform l2;
	public tk2dAnimatedSprite thumbAnim;
	
	/// <summary>
	/// Polls once per frame and finishes only on a left-click frame whose ray from the main camera
	/// hits col within 100 units.
	/// </summary>
	IEnumerator WaitForClick(Collider col)
	{
		RaycastHit hit = new RaycastHit();
		while(true)
		{
			if(Input.GetMouseButtonDown(0))
			{
				if(col.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition),out hit, 100.0f))
					yield break;
			}
			yield return 0;
		}
	}
	
	IEnumerator MoveTutorialNodes()
	{
		n1.parent.gameObject.SetActiveRecursively(true);
		n1.position = new Vector3(-4.938793f,-0.9f,0);
		n2.position = new Vector3(-3.856609f,-0.9f,0);
		n3.position = new Vector3(-2.779433f,-1.7f,0);
		Vector3 pos1 = new Vector3(-3.856609f,-0.9f,0);
		Vector3 pos2 = new Vector3(-4f,-1.25f,0);
		float t = 0;
		float tm = 0.6f;
		Node n = n2.GetComponent<Node>();
		n.nodeForce = 0;
		// The thumb shows frame 2 of its current clip while nodeForce is 0, and frame 0 only while
		// the force is applied.
		thumbAnim.spriteId = thumbAnim.anim.clips[thumbAnim.clipId].frames[2].spriteId;
		while(n1.active)
		{
			yield return 0;
			t += Time.deltaTime;
			if(t > tm)
			{
				t = 0;
				n.nodeForce = 3000.0f;
				thumbAnim.spriteId = thumbAnim.anim.clips[thumbAnim.clipId].frames[0].spriteId;
				yield return new WaitForSeconds(1);
				n.nodeForce = 0;
				thumbAnim.spriteId = thumbAnim.anim.clips[thumbAnim.clipId].frames[2].spriteId;
			}
			// Vector3.Lerp clamps its fraction, so with tm 0.6 and t 0.3 n2 sits halfway, at about
			// (-3.928, -1.075, 0). After the reset above, t is 0 and n2 jumps back to pos1.
			n2.position = Vector3.Lerp(pos1, pos2, t/tm);
			
			thumbAnim.transform.position = n2.position+new Vector3(0.1646202f, -0.2019873f,-0.5f);
			if(Ball.instance != null)
			if(Mathf.Abs(Ball.instance.transform.position.x - (-4+1.3f)) < 0.1f)
			{
				break;
			}
			yield return 0;
		}
		n1.parent.gameObject.SetActiveRecursively(false);
	}
	
	IEnumerator MoveTutorialNodes1()
	{
		n1.parent.gameObject.SetActiveRecursively(true);
		n1.position = new Vector3(-3.856609f,-0.9f,0);
		n2.position = new Vector3(-2.779433f,-1.7f,0);
		n3.position = new Vector3(-1.76f,-0.9f,0);
		Vector3 pos1 = new Vector3(-2.779433f,-1.7f,0);
		Vector3 pos2 = new Vector3(-3f,-2,0);
		float t = 0;
		float tm = 0.6f;
		Node n = n2.GetComponent<Node>();
		n.nodeForce = 0;
		thumbAnim.spriteId = thumbAnim.anim.clips[thumbAnim.clipId].frames[2].spriteId;
		// Unlike the first demo, this sets originPos to the rest point, shows tip2 for half a
		// second before each release, and sets bounceForce to 0.
		n.originPos = pos1;
		while(n1.active)
		{
			yield return 0;
			t += Time.deltaTime;
			if(t > tm)
			{
				tip2.SetActiveRecursively(true);
				yield return new WaitForSeconds(0.5f);
				n.nodeForce = 3000.0f;
				n.bounceForce = 0.0f;
				t = 0;
				thumbAnim.spriteId = thumbAnim.anim.clips[thumbAnim.clipId].frames[0].spriteId;
				yield return new WaitForSeconds(1);
				thumbAnim.spriteId = thumbAnim.anim.clips[thumbAnim.clipId].frames[2].spriteId;
				n.nodeForce = 0;
				tip2.SetActiveRecursively(false);
			}
			n2.position = Vector3.Lerp(pos1, pos2, t/tm);
			thumbAnim.transform.position = n2.position+new Vector3(0.1646202f, -0.2019873f,-0.5f);
			
			if(Ball.instance != null)
			if(Mathf.Abs(Ball.instance.transform.position.x + 0.78f) < 0.1f)
			{
				break;
			}
		}
		n1.parent.gameObject.SetActiveRecursively(false);
		thumbAnim.gameObject.SetActiveRecursively(false);
	}
	
	// Use this for initialization
	IEnumerator Start () {
		yield return 0;
		// GetComponentsInChildren skips inactive children by default, so the half alpha is applied
		// before the group is deactivated below.
		tk2dSprite[] spr = n1.transform.parent.GetComponentsInChildren<tk2dSprite>();
		foreach(tk2dSprite s in spr)
		{
			Color c = s.color;
			c.a = 0.5f;
			s.color = c;
		}
		
		MusicDetector.ShowAds(false);
		thumbAnim.transform.position = n2.position+new Vector3(0.1646202f,-0.2019873f,-0.5f);
		thumbAnim.Play();
		n1.transform.parent.gameObject.SetActiveRecursively(false);
		tip.SetActiveRecursively(true);
		tip1.SetActiveRecursively(false);
		tip2.SetActiveRecursively(false);
		yield return new WaitForSeconds(0.5f);
		thumbAnim.Stop();
		yield return StartCoroutine(MoveTutorialNodes());
		tip.SetActiveRecursively(false);
		tip1.SetActiveRecursively(true);
		n1.position = new Vector3(-3.856609f,-0.9f,0);
		n2.position = new Vector3(-2.779433f,-1.7f,0);
		n3.position = new Vector3(-1.76f,-0.9f,0);
		thumbAnim.transform.position = n2.position+new Vector3(0.1646202f,-0.2019873f,-0.5f);
		thumbAnim.Play ();
		yield return new WaitForSeconds(1.5f);
		thumbAnim.Stop ();
		tip1.SetActiveRecursively(false);
		yield return StartCoroutine(MoveTutorialNodes1());
		// ShowAds is passed true again only when Game.Instance.purchased is 0.
		if(Game.Instance.purchased == 0)
			MusicDetector.ShowAds(true);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
