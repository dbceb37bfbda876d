/*
 * Each left click casts a ray from the main camera; a hit on the play collider within 100 units
 * loads the empty scene and then ChapterSelection.
 */
using UnityEngine;

public class Title : MonoBehaviour {
	public Collider play;
	public Collider sound;
	public Collider credit;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0))
		{
			Ray r= Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			if(play.Raycast(r,out hit, 100.0f))
			{
				enabled = false;
				Application.LoadLevel("empty");
				Application.LoadLevel("ChapterSelection");
			}
			else if(sound.Raycast(r,out hit, 100.0f))
			{
			}
		}
	}
}
