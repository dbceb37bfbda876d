/*
 * Runs the in-level HUD, reached through the static instance: it redraws the skip count, life
 * icons and star count, and handles button messages for pause, resume, restart, checkpoint
 * restart, skip, roam, sound toggle, help and exit. Pausing, roaming and the out-of-skips popup
 * freeze play by setting Time.timeScale to 0. Resume, Restart, Exit, Help, OnCancel and leaving
 * roam mode set it back to 1. The mute setting from before a pause is kept in oldMute and put back
 * by Resume, Restart, Exit and Help. Most actions return early while Game is transitioning, and
 * several also while the camera roams or on the tutorial level.
 */
using UnityEngine;
using System.Collections;

public class GameUI : MonoBehaviour
{	
	public tk2dButton	pauseBtn;
	public tk2dButton	restartBtn;	
	public tk2dButton	skipBtn;
	public tk2dButton	roamBtn;
	public GameObject pauseAnim;
	public GameObject UISet;
	public tk2dSprite[]	uiHP;
	public tk2dSprite	glowCircle;	
	public GameObject		glowRect;
	public tk2dTextMesh		uiStar;
	public static GameUI	instance;
	public tk2dTextMesh		uiSkips;
	public GUISkin			skin;
	public tk2dSprite		uiSound;
	string					errorStr;
	private bool			oldMute=true;
	private string			Sound_Token="DragIt_Sound";
	
	private float			x;
	private float			y;
	private float 			width;
	private float			height;
	
	[HideInInspector]
	public	bool	fading=false;
	
	private Animation anim;
	private AnimationState outAnim;
	private AnimationState inAnim;	
	
	/// <summary>
	/// Steps the animation by hand from real time, because Time.timeScale is 0 while paused and
	/// normal playback would not move; once elapsed real time reaches the clip length, it pins time
	/// at the end and stops.
	/// </summary>
	private IEnumerator	PlayAnim(AnimationState state)
	{
		float startTime=Time.realtimeSinceStartup;
		while(true)
		{
			float timePos=Time.realtimeSinceStartup-startTime;
			if(timePos>=state.length)
			{
				state.time=state.length;
				break;
			}
			state.time=Time.realtimeSinceStartup-startTime;
			yield return 0;
		}
	}
	
	private	float		tm=0;
	

	private void FadeInComplete()
	{
		// Pages hold ten levels: with loadedLevel 27 and startLevel 2, integer division gives
		// (27-2)/10 = page 2.
		Game.Instance.startPage=(Application.loadedLevel-Game.Instance.startLevel)/10;
		Application.LoadLevel ("empty");
		Application.LoadLevel(1);
	}

	private void Awake()
	{
		// Set in Awake so that Start methods elsewhere can already reach the instance; the pause
		// overlay also starts hidden.
		instance = this;
		pauseAnim.SetActiveRecursively(false);
	}

	private void Start()
	{	
		// The audio manager's current mute setting becomes the value that later calls restore.
		oldMute=AudioManager.instance.mute;
	}

	public void UpdateUI()
	{
		uiSkips.text = Game.instance.remainSkips.ToString();
		uiSkips.Commit();
		updateUIHP();
		// Passing 0 resets the star display rather than reading a stored count.
		updateScore(0);
	}

	public void updateUIHP()
	{
		// Shows the first hp icons as lives and the rest as empty: hp 2 on three icons gives life,
		// life, hp02. hp must not exceed uiHP.Length, or indexing goes out of range.
		for (int i = 0; i < Ball.instance.hp; i++) {
			uiHP[i].spriteId = uiHP[i].GetSpriteIdByName("Ingame_Life");
		}
		
		for (int i = Ball.instance.hp; i < uiHP.Length; i++) {
			uiHP[i].spriteId = uiHP[i].GetSpriteIdByName("hp02");
		}
	}

	public void updateScore(int star)
	{
		uiStar.text = star.ToString(string.Empty);
		uiStar.Commit();
	}
	
	bool	pause=false;
	
	private void OnSkip()
	{
		Destroy(outOfSkipTips);
		Game.Instance.purchaseSkip();
	}
	
	private void OnUnlock()
	{
		Destroy(outOfSkipTips);
		Game.Instance.purchaseUnlockAllLevels();
	}
	
	public	Material	mat;
	
	private	Transform	pau;
	private	Transform	restart;
	private	Transform	resume;
	private	Transform	exit;
	private	Transform	help;
	
	private void	OnCancel()
	{
		// Closing the popup without buying restarts the time that Skip froze.
		Destroy(outOfSkipTips);
		Time.timeScale=1;
	}

	private void	Skip()
	{
		if(Game.instance.transitioning)
			return;
		
		if(Game.Instance.IsTutorialLevel())
			return;
		
		// With skips left, the level is skipped at once and the HUD is hidden; otherwise the
		// purchase popup appears.
		if(Game.instance.remainSkips>0)
		{
			UISet.SetActiveRecursively(false);
			Game.instance.Skip();
		}
		else
		{
			// Only one popup exists at a time, so a repeat press while it is open does nothing.
			if(outOfSkipTips)
				return;
			outOfSkipTips=(GameObject)Instantiate(Resources.Load("OutOfSkipTips",typeof(GameObject)));
			outOfSkipTips.transform.position=Camera.main.transform.position+new Vector3(0,0,1);
			outOfSkipTips.transform.parent=Camera.main.transform;
			// Freezes play behind the popup; the punch tween below sets ignoretimescale, so it
			// still animates.
			Time.timeScale=0;
			Transform skip=outOfSkipTips.transform.Find("skip");
			Transform unlock=outOfSkipTips.transform.Find("unlock");
			Transform cancel =outOfSkipTips.transform.Find("Cancel");
			
			Transform price=skip.Find("Price");
			tk2dTextMesh text=price.GetComponent<tk2dTextMesh>();
			text.text=Game.Instance.skipPrice;
			text.Commit();
			
			Transform priceUnlock=unlock.Find("Price");
			tk2dTextMesh textUnlock=priceUnlock.GetComponent<tk2dTextMesh>();
			textUnlock.text=Game.Instance.unlockLevelPrice;
			textUnlock.Commit();
			
			tk2dButton	skipSaleBtn=skip.GetComponent<tk2dButton>();
			tk2dButton	unlockSaleBtn=unlock.GetComponent<tk2dButton>();
			tk2dButton	cancelSaleBtn=cancel.GetComponent<tk2dButton>();
			
			// The popup buttons send these message names to this object, so OnSkip, OnUnlock and
			// OnCancel must keep their names.
			skipSaleBtn.targetObject=this.gameObject;
			skipSaleBtn.messageName="OnSkip";
			
			unlockSaleBtn.targetObject=this.gameObject;
			unlockSaleBtn.messageName="OnUnlock";
			
			cancelSaleBtn.targetObject=this.gameObject;
			cancelSaleBtn.messageName="OnCancel";
			
			iTween.PunchScale(outOfSkipTips,
				iTween.Hash(
				"amount",new Vector3(0.2f,0.2f,0.0f),
				"time",1f,
				"ignoretimescale",true));
		}
	}
	
	private void Pause()
	{
		if(CameraControl.instance.roam)
			return;
		if(Game.instance.transitioning)
			return;
		
		if(Game.Instance.IsTutorialLevel())
			return;
		
		AudioManager.instance.PlayUISound();
		UISet.SetActiveRecursively(false);
		// Freezes play; PlayAnim then drives the in animation on real time.
		Time.timeScale=0;
		pause=true;	
		pauseAnim.SetActiveRecursively(true);
		pauseAnim.transform.position=Camera.main.transform.position+new Vector3(0,0,0.5f);
		
		anim=pauseAnim.animation;
		outAnim=anim["out"];
		inAnim=anim["in"];
		
		// Mute(true) silences play, and its result is kept in oldMute for Resume to restore.
		oldMute=AudioManager.instance.Mute(true);
		
		StartCoroutine(PlayAnim(inAnim));
	}
	
	private	IEnumerator	WaitAndHidePauseAnim(float time)
	{
		yield return new WaitForSeconds(time);
		UISet.SetActiveRecursively(true);
		pauseAnim.SetActiveRecursively(false);
	}

	private void Resume()
	{
		// timeScale must be 1 before the coroutine starts, because WaitForSeconds counts scaled
		// time and would not elapse at 0.
		Time.timeScale=1;
		AudioManager.instance.Mute(oldMute);
		
		anim.Play("out");
		StartCoroutine(WaitAndHidePauseAnim(outAnim.length));
	}
	
	private IEnumerator OnFadeOutComplete(int level)
	{
		Game.Instance.startPage=(Application.loadedLevel-Game.Instance.startLevel)/10;
		yield return Application.LoadLevelAsync(level);
	}
	
	public	void		Exit()
	{
		if(CameraControl.instance.roam)
		{
			// Roam toggles roam mode off before the exit goes ahead.
			Roam();
		}
		if(Game.instance.transitioning)
			return;
		UISet.SetActiveRecursively(false);
		AudioManager.instance.PlayUISound();
		AudioManager.instance.Mute(oldMute);
		AudioManager.instance.PlayBgMusic(0);
		pauseAnim.SetActiveRecursively(false);
		// A kinematic ball is no longer moved by physics during the fade.
		Ball.instance.rigidbody.isKinematic=true;
		
		Time.timeScale=1;
		Game.instance.startPage = Game.instance.level/10;
		
		Game.Instance.startPage=(Application.loadedLevel-Game.Instance.startLevel)/10;

		FadeControl.instance.FadeAndLoadLevel(1, 0.5f);
	}
	
	private void RestartFromCheckpoint()
	{
		print ("RestartFromCheckpoint");
		if(CameraControl.instance.roam)
		{
			return;
		}
		if(Game.instance.transitioning)
			return;
		// The camera script is switched off before the ball goes back to its checkpoint.
		if(CameraControl.instance)
			CameraControl.instance.enabled=false;
		Ball.instance.Restart();
	}
	
	private	void		Restart()
	{
		print ("Restart"); 
		if(CameraControl.instance.roam)
		{
			return;
		}
		if(Game.instance.transitioning)
			return;
		AudioManager.instance.PlayUISound();
		AudioManager.instance.Mute(oldMute);
		pauseAnim.SetActiveRecursively(false);
		UISet.SetActiveRecursively(false);
		// Set while the HUD is hidden and time is restored, before Game.Replay restarts the level.
		fading=true;
		pause=false;
		Time.timeScale=1;
		if(Ball.instance)
			Ball.instance.rigidbody.isKinematic=true;
		Game.instance.Replay(false);
	}	
	private void ToggleSound()
	{
		print ("ToggleSound");
		// Only the stored preference and the icon change here; the audio manager gets oldMute
		// later, when Resume, Restart, Exit or Help call Mute(oldMute). The saved int is 0 for
		// muted and 1 for sound on.
		oldMute=!oldMute;
		if(oldMute)
		{
			PlayerPrefs.SetInt(Sound_Token,0);
			uiSound.spriteId=uiSound.GetSpriteIdByName("SoundOff");
		}
		else
		{
			PlayerPrefs.SetInt(Sound_Token,1);
			uiSound.spriteId=uiSound.GetSpriteIdByName("SoundOn");
		}
	}
	
	private	void		Help()
	{
		AudioManager.instance.PlayUISound();
		AudioManager.instance.Mute(oldMute);
		pauseAnim.SetActiveRecursively(false);
		Time.timeScale=1;
		// Leaves the pause screen with time running and spawns the tutorial prefab from Resources.
		Instantiate(Resources.Load("Tutorial",typeof(GameObject)));
	}
	
	private void Roam()
	{
		if(Game.instance.transitioning)
			return;
		if(Game.Instance.IsTutorialLevel())
			return;
		
		// The result of ToggleRoamMode is taken as the new roam state: true freezes time and
		// disables the skip, restart and pause buttons, and false undoes both.
		if(CameraControl.instance.ToggleRoamMode())
		{
			Time.timeScale=0;
			skipBtn.enabled=false;
			restartBtn.enabled=false;
			pauseBtn.enabled=false;
		}
		else
		{
			Time.timeScale=1;
			skipBtn.enabled=true;
			restartBtn.enabled=true;
			pauseBtn.enabled=true;
		}
	}
	
	private	GameObject	outOfSkipTips;
	
	private	float	ratio=0;
	private	bool	ipad=false;
	
	void	OnEnable()
	{
		// The glow markers are hidden again each time this component is enabled.
		if(glowCircle)
			glowCircle.gameObject.SetActiveRecursively(false);
		if(glowRect)
			glowRect.SetActiveRecursively(false);
	}
	
	void OnDrawGizmos() {
		if (Game.instance) {
			Gizmos.color = Color.black;
			// The cube's centre is at deadline-500 and its height is 1000, so its top edge sits on
			// the deadline: deadline 0 gives a cube from -1000 to 0.
			Gizmos.DrawCube (new Vector3(0, (2 * Game.instance.deadline - 1000)/2, 0), new Vector3(1000, 1000, 0.1f));
		}
	}
}
