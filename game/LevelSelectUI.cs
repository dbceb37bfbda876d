/*
 * Exit fades back to scene 0 over 0.5 s, and both fade callbacks load the empty scene and then
 * scene 0.
 */
using UnityEngine;
using System.Collections;

public class LevelSelectUI : MonoBehaviour 
{
    void FadeInComplete(int level)
    {
        Application.LoadLevel("empty");
        Application.LoadLevel(0);
    }

    IEnumerator OnFadeOutComplete(int level)
    {
        Application.LoadLevel("empty");
        yield return Application.LoadLevelAsync(0);
    }
    
    public void Exit()
    {
        FadeControl.instance.FadeAndLoadLevel(0, 0.5f);
    }

    void Help()
    {}
}
