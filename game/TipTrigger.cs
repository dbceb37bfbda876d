/*
 * When something enters the trigger and no tip is showing, spawns the Tip resource under the main
 * camera with tipText. It punches the tip's scale, keeps it up for 3 seconds, fades sprite and
 * text to clear over one real-time second, then destroys it. showing blocks overlapping tips.
 */
using UnityEngine;
using System.Collections;

public class TipTrigger : MonoBehaviour {
	public string tipText;
	private bool showing = false;

	// Use this for initialization
	void Start () {
	
	}

	IEnumerator ShowTip()
	{
		MusicDetector.ShowAds(false);
		showing = true;
		GameObject obj = (GameObject)Instantiate(Resources.Load("Tip",typeof(GameObject)));
		obj.transform.parent = Camera.main.transform;
		obj.transform.position = Camera.main.transform.position+new Vector3(0,-1,0.5f);
		tk2dSprite spr = obj.GetComponentInChildren<tk2dSprite>();
		tk2dTextMesh text = obj.GetComponentInChildren<tk2dTextMesh>();
		text.text = tipText;
		text.Commit();
		
		iTween.PunchScale(obj, iTween.Hash("amount",new Vector3(0.2f,0.2f,0),"time",1.0f,"ignoretimescale",true));
		yield return new WaitForSeconds(3);
		if(Game.Instance.purchased == 0)
		MusicDetector.ShowAds(true);
		float tm = Time.realtimeSinceStartup;
		float t = 1.0f;
		while(Time.realtimeSinceStartup-tm < t)
		{
			// The fraction is elapsed real time over t, so 0.5 seconds into the fade gives alpha
			// 0.5.
			spr.color = Color.Lerp(Color.white, new Color(1,1,1,0),(Time.realtimeSinceStartup-tm)/t);
			text.color = Color.Lerp(Color.white, new Color(1,1,1,0),(Time.realtimeSinceStartup-tm)/t);
			text.Commit();
			yield return 0;
		}
		Destroy(obj);
		showing = false;
	}
	
	
	void OnTriggerEnter()
	{
		if(!showing)
		StartCoroutine(ShowTip());
	}
}
