/*
 * Shows a start-up logo sequence once, then reveals the menu. Start clears Game.Instance.showLogo,
 * waits a second, swaps logo1 for logo2, fades logo2 in over a second, and waits another second.
 * When the flag is already false, it shows the menu at once.
 */
using UnityEngine;
using System.Collections;

public class Menu : MonoBehaviour {
    public GameObject menu;
    public GUITexture logo1;
    public GUITexture logo2;
    
    void Awake11 () {
        if(Game.Instance.showLogo){
            Game.Instance.showLogo = false;
            iPhoneUtils.PlayMovie ("logo.mp4", Color.black, iPhoneMovieControlMode.CancelOnTouch);
        }

        //if the game manager doesn't exist, create one
        if(Game.instance == null)
            Instantiate(Resources.Load("GameManager",typeof(GameObject)));
    }
    
    IEnumerator  Start () {
        if(Game.Instance.showLogo){
            Game.Instance.showLogo = false;

            yield return new WaitForSeconds(1f);

            logo1.gameObject.SetActiveRecursively(false);
            logo2.gameObject.SetActiveRecursively(true);
            
            float tm = 1f;
            float acc = 0f;
            while(acc<tm){
                acc+= Time.deltaTime;
                // Color.Lerp clamps its factor, so alpha runs from 0 to 0.5; after 0.5 s it is
                // 0.25.
                logo2.color = Color.Lerp(new Color(0.5f,0.5f,0.5f,0f),new Color(0.5f,0.5f,0.5f,0.5f),acc/tm);
                yield return 0;
            }
            
            yield return new WaitForSeconds(1f);
        }

        // Both paths end here, with the menu shown and both logos hidden.
        menu.SetActiveRecursively(true);
        logo1.gameObject.SetActiveRecursively(false);
        logo2.gameObject.SetActiveRecursively(false);
    }
}
