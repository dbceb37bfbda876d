/*
 * Completion screen: sets white ambient light and Game's startPage to 4, and on a click restarts
 * the menu music and fades to scene 1 over half a second.
 */
using UnityEngine;
using System.Collections;

public class Complete : MonoBehaviour {

	// Use this for initialization
	void Awake () {
	
	}
	
	void Start () {
        RenderSettings.ambientLight = Color.white;
        Game.Instance.startPage = 4;
    }

    void FadeInComplete()
    {
        Application.LoadLevel("empty");
        Application.LoadLevel(1);
        AudioManager.instance.PlayBgMusic(0);
    }

    IEnumerator OnFadeOutComplete(int i)
    {
        // Scene "empty" is loaded before scene 1.
        Application.LoadLevel("empty");
        yield return Application.LoadLevelAsync(1);
        AudioManager.instance.PlayBgMusic(0);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            AudioManager.instance.PlayBgMusic(0);
            FadeControl.instance.FadeAndLoadLevel(1, 0.5f);
        }
    }
}
