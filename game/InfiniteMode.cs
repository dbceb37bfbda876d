/*
 * Runs the endless arcade mode. Start locks portrait, then loops, spawning a random prefab at a
 * random spawn point and giving it a Translate whose speed rises with play time. Update adds up
 * play time and ends the game once the Ball object is gone; OnGUI then shows the score and a menu
 * button.
 */
using UnityEngine;
using System.Collections;

public class InfiniteMode : MonoBehaviour {

	public Transform[] spawnPoints;
	public GameObject[] spawnObjects;
	public float maxFreq = 0.3f;
	public float minFreq = 0.8f;
	public float maxtime = 60.0f;
	public float maxSpeed = 2.0f;
	public float minSpeed = 1.0f;
	private float totaltime = 0; 
	private bool gameover = false;
	private GameObject ball;

	// Use this for initialization
	IEnumerator Start () {
		Screen.orientation = ScreenOrientation.Portrait;
		Game.instance.gameMode = Game.GameMode.ArcadeMode;
		ball = GameObject.Find ("Ball");
		while(true){
			float r = Mathf.Clamp01(totaltime / maxtime);
			// The wait between spawns: 0.8 s at the start, down to 0.3 s at maxtime with the defaults.
			float wait = minFreq + r * (maxFreq - minFreq);
			// With the defaults, speed climbs from 1 to 2: at 30 s of a 60 s maxtime, r is 0.5 and
			// speed is 1.5.
			float speed = minSpeed + r * (maxSpeed - minSpeed);
			Vector3 pos = spawnPoints[Random.Range(0, spawnPoints.Length)].position;
			GameObject go = (GameObject) Instantiate(spawnObjects[Random.Range(0, spawnObjects.Length)], pos, Quaternion.identity);
			Translate t = go.AddComponent<Translate>();
			t.speed = speed;
			yield return new WaitForSeconds(wait);
		}
	}

	void OnGUI () {
		if (gameover) {
			GUI.Label (new Rect (200, 200, 100, 100), "Game Over");
			GUI.Label (new Rect (200, 300, 100, 100), "High Score:" + Game.instance.totalStar * 100);
			if (GUI.Button (new Rect (200, 400, 100, 50), "Menu")) {
				Application.LoadLevel("Title");
			}
		}
	}
		

	
	// Update is called once per frame
	void Update () {	
		if (gameover)
			return;
		totaltime += Time.deltaTime;
		if (ball == null) {
			// Once set, Update returns early, so totaltime and the ramp stop growing.
			gameover = true;
		}
	}
}
