/*
 * Pause menu panel. On enable it shows the sound button state and the level number; its handlers
 * forward to GameUI and do nothing when no GameUI exists.
 */
using UnityEngine;

public class PauseAnim : MonoBehaviour {

	public tk2dSprite soundBtn;
	public tk2dTextMesh uiLevel;
	void OnEnable () {
		if (AudioManager.instance) {
			if (AudioManager.instance.mute)
				soundBtn.spriteId = soundBtn.GetSpriteIdByName("SoundOff");
			else
				soundBtn.spriteId = soundBtn.GetSpriteIdByName("SoundOn");
		}
		// level is zero-based and shown in two digits; level 4 reads "Level 05".
		uiLevel.text = "Level " + (Game.Instance.level + 1).ToString("D2");
		uiLevel.Commit();
	}
	
	void Resume () {
		if (GameUI.instance)
			GameUI.instance.SendMessage("Resume");
	}
	
	void Restart () {
		if (GameUI.instance)
			GameUI.instance.SendMessage("Restart");
	}
	
	void Exit () {
		if (GameUI.instance) {
			GameUI.instance.Exit();
		}
	}
	
	void ToggleSound () {
		print ("ToggleSound");
		if (GameUI.instance)
			GameUI.instance.SendMessage("ToggleSound");
	}
}
