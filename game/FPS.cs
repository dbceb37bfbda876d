using UnityEngine; 

public class FPS : MonoBehaviour {
	
	int fps;
	int mFPS;
	float t;
		// Use this for initialization
	void Start () {

	}
		
		// Update is called once per frame
	void Update () {
	    fps++;
	    t += Time.deltaTime;
	    // Shows frames counted over about one second; time past 1 s carries into the next count.
	    if( t > 1f){
			mFPS = fps;
			fps = 0;
			t -= 1f;
		}
	}
		
	void OnGUI(){
		GUI.Label(new Rect(0,0,150,100), "fps = " + mFPS.ToString());
	}
}
