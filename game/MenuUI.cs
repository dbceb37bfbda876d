/*
 * Drives the main menu's buttons and sound state. On enable it reads the saved sound choice,
 * forces mute while other music is playing, syncs the button sprite and starts background music.
 * It also hides the news button unless Game.Instance.avail is 1. The handlers start the game with
 * a fade, toggle and save the sound choice, and open the leaderboard.
 */
using UnityEngine;

public class MenuUI : MonoBehaviour {
    public static MenuUI instance;
    
    public GameObject newsBtn;
    public tk2dSprite soundBtn;

    public tk2dTextMesh uiNews;
    
    string Sound_Token = "DragIt_Sound"; //0:close   1:open

    public GameObject gameCenter;
    
    void Awake () {
        instance = this;
        gameCenter.SetActiveRecursively(false);
    }
    
    void FadeInComplete(){
        Application.LoadLevel("empty");
        Application.LoadLevel("LevelSelection");
    }
    
    void UpdateSoundBtn(){
        if(AudioManager.instance.mute){
            soundBtn.spriteId = soundBtn.GetSpriteIdByName("SoundOff");
        }else{
            soundBtn.spriteId = soundBtn.GetSpriteIdByName("SoundOn");
        }
    }
    
    void OnEnable () {
        if(Game.Instance){
            // The default of 1 means sound starts on when nothing is saved yet.
            int on = PlayerPrefs.GetInt(Sound_Token,1);
            // This only overrides the current state; the saved preference is left untouched.
            if(MusicDetector.IsMusicPlaying()){
                on = 0;
            }
            AudioManager.instance.Mute(on!=1);
            UpdateSoundBtn();
            AudioManager.instance.PlayBgMusic(0);
        }
        
        UpdateAvailability();
    }
    
    public void UpdateAvailability(){
        if (Game.Instance.avail == 1)
        {
        }
        else
        {
            newsBtn.SetActiveRecursively(false);
        }
    }
    
    void OnPlay(){
        FadeControl.instance.FadeAndLoadLevel(1, 0.5f);
    }
    
    void OnSound(){
        // on holds the old mute state, so a muted menu becoming audible stores 1.
        bool on = AudioManager.instance.mute;
        AudioManager.instance.Mute(!on);
        if(on){
            PlayerPrefs.SetInt(Sound_Token,1);
        }else{
            PlayerPrefs.SetInt(Sound_Token,0);
        }
        UpdateSoundBtn();
    }
    
    void showNewsBoard(){
    }

    void OnGameCenter(){
        Game.Instance.ShowLeaderboard();
    }
}
