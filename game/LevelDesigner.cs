using UnityEngine;

/// <summary>
/// Level design test mode: switches the game between editing the level and testing it.
/// </summary>
public class LevelDesigner : MonoBehaviour {
	public static LevelDesigner instance;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Edit mode and test mode are never both on.
	/// </summary>
	public void ToggleMode () {
		Game.instance.editMode = !Game.instance.editMode;
		Game.instance.testMode = !Game.instance.editMode;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
