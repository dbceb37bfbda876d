/*
 * Camera that follows the ball each physics step unless roam mode is on. ToggleRoamMode switches
 * between a close orthographic size of 1.4 while tracking and a wide 5 while roaming, shows or
 * hides grids, and rescales the UI and ResourceManager by the size ratio so they keep their screen
 * size.
 */
using UnityEngine;
using System.Collections;

public class CameraControl : MonoBehaviour {
    
    public static CameraControl instance;
    public GhostNode ghostNode;
    private Transform myTrans;
    private Transform ballTrans;
    public float smooth1 = 10.0f; // Smoother for roaming
    public float smooth2 = 2.0f; // Smoother for tracking
    private bool dragging;
    private Vector3 lastMPos;
    private Vector3 lastCPos;
    private Vector3 targetPos;
    public float smooth = 1f;
    public int transitionStep = 20;
    public float transitionTime = 0.05f;
    [HideInInspector]
    public bool roam;
	#region Camera Track parameters. 
    public Vector3 offset = new Vector3(0, 0, -10); //just the offset for camera.
	
	#endregion
	
	
	void Awake () {
		//instance
        instance = this;
        myTrans = transform;
        if (Ball.instance != null)
        {
            transform.position = Ball.instance.transform.position + offset;
        }
	}	
	
	void LateUpdate () {
	}

    void FixedUpdate() 
    {

        if (!Ball.instance) {
            return;
        }

        if (roam) {
            return;
        }

        // Re-cached when a new ball replaces a destroyed one.
        if (ballTrans == null || ballTrans != Ball.instance.transform)
        {
            ballTrans = Ball.instance.transform;
        }
        
        // Eases toward the ball: with smooth 1 and a 0.02 s step the camera covers 2% of the
        // remaining distance.
        myTrans.position = Vector3.Lerp(myTrans.position, ballTrans.position + offset, Time.deltaTime * smooth);
    }

    /// <summary>
    /// Leaving roam: one frame later snaps to the ball, restores size 1.4 and scales the UI back by
    /// 1.4/5, undoing the 5/1.4 applied on entering.
    /// </summary>
    private IEnumerator DelayEnable()
    {
        yield return 0;
        myTrans.position = Ball.instance.transform.position + offset;
        Camera.main.orthographicSize = 1.4f;
        GameUI.instance.transform.localScale *= Camera.main.orthographicSize / 5.0f;
        ResourceManager.instance.transform.localScale *= Camera.main.orthographicSize / 5.0f;
        GridManager.instance.EnableAllGrids(false);
        GridManager.instance.Refresh(true);
    }

	
	public bool ToggleRoamMode() {
		// Must have a ball in the game.
		if (!Ball.instance) { // null pointer detect.
			// Without a ball the mode stays as it was.
			return false;
		}
		// prepare for the roam
		targetPos = myTrans.position;
		// toggle roam or track
		roam = !roam;
        // Node input is off while roaming.
        if (NodeControl.instance)
            NodeControl.instance.enabled = !roam;
        if(roam){
            GridManager.instance.EnableAllGrids(true);
            Camera.main.orthographicSize = 5.0f;
            GameUI.instance.transform.localScale *= Camera.main.orthographicSize / 1.4f;
            ResourceManager.instance.transform.localScale *= Camera.main.orthographicSize / 1.4f;
        }
        else{
            StartCoroutine(DelayEnable());
        }
        
        return roam;
	}
}
