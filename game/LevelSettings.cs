/*
 * Creates the game manager when it is absent. At Start it copies the time limit, the deadline and
 * the count of Star children into Game, then builds the grids and refreshes the UI.
 */
using UnityEngine;

public class LevelSettings : MonoBehaviour {
	
	public Vector3 ballPosition;
	
	public int time = 60;
	
	[HideInInspector]
	public int stars = 0;

    public float deadline = 0;
	
	void Awake()
	{
		if(Game.instance == null)
		{
			Instantiate(Resources.Load("GameManager", typeof(GameObject)));
		}
	}
	
	// Use this for initialization
	void Start () {
		stars = GetComponentsInChildren<Star>().Length;
		Game.instance.totalStar = stars;
		Game.instance.deadline = deadline;
		Game.instance.totalTime = time;


        RenderSettings.ambientLight = Color.white;

        GridManager.instance.LoadGrids();

        GameUI.instance.UpdateUI();
	}

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.black;
        // The box spans y from deadline - 1000 up to deadline, so its top edge marks the deadline.
        Gizmos.DrawCube(new Vector3(0, (deadline*2 - 1000)/2, 0), new Vector3(1000, 1000, 0.1f));
    }
}
