/*
 * Runs the level-complete screen. Awake hides the result elements and the game UI. The Start
 * coroutine then computes the score and rank, saves the rank, and reveals the banners, stats, rank
 * stars, high-score badge, rank label and buttons in a timed sequence of iTween animations and
 * sounds. The sequence sets valid only at its very end, so OnContinue, OnReplay and OnMenu ignore
 * input until every step has played. In test mode each handler just destroys this object instead
 * of advancing the game.
 */
using UnityEngine;

public class LevelClear : MonoBehaviour
{
	public int star=0;
	public int totalStar=10;
	public int hurts=0;
	/// <summary>
	/// Start shows this as minutes:seconds, so it counts seconds; the default 110 displays as 1:50.
	/// </summary>
	public int time=110;
	public int totaltime=120;

	/// <summary>
	/// Start switches the first rank entries to Star_ON, and rank can reach 3, so this array needs
	/// at least three sprites.
	/// </summary>
	public tk2dSprite[] rankStars;
	public tk2dSprite rankText;
	public tk2dTextMesh stStar;
	public tk2dTextMesh stScore;
	public tk2dTextMesh stHurt;
	public tk2dTextMesh stTime;
	/// <summary>
	/// Indexed directly by rank, which ranges from 0 to 3, so four names are needed.
	/// </summary>
	public string[] rankSpriteName;
	
	public GameObject continueButton;
	public GameObject replayButton;
	public GameObject menuButton;
	
	public GameObject starText;
	public GameObject hurtText;
	public GameObject timeText;
	public GameObject scoreText;
	public GameObject highScore;
	public GameObject topBanner;
	public GameObject bottomBanner;
	public GameObject rankObject;
	public GameObject birdObject;
	
	/// <summary>
	/// Multiplies the 0.4 s step delay; the default 1.2 waits 0.48 s before each number appears.
	/// </summary>
	public float digitDelay=1.2f;
	/// <summary>
	/// Static, so every LevelClear shares it; Awake fills it from Game.instance only while it is
	/// still null.
	/// </summary>
	private static Game game;
	
	private bool skipState;
	private bool pauseState;
	private bool roamState;
	
	/// <summary>
	/// Stays false until the whole Start sequence has finished; the button handlers check it to
	/// block early presses.
	/// </summary>
	private bool valid;
	
	void Awake()
	{
		if(null==game)game=Game.instance;
		name = "LevelClear";
		
		starText.SetActiveRecursively(false);
		timeText.SetActiveRecursively(false);
		hurtText.SetActiveRecursively(false);
		scoreText.SetActiveRecursively(false);
		highScore.SetActiveRecursively(false);
		rankText.gameObject.SetActiveRecursively(false);
		rankObject.SetActiveRecursively(false);
		birdObject.SetActiveRecursively(false);
		continueButton.SetActiveRecursively(false);
		replayButton.SetActiveRecursively(false);
		menuButton.SetActiveRecursively(false);
		
		GameUI.instance.UISet.SetActiveRecursively(false);
	}
	
	void OnDestroy()
	{
	}
	
	/// <summary>
	/// Unity runs a Start that returns IEnumerator as a coroutine, so each yield pauses the reveal
	/// without blocking the frame.
	/// </summary>
	System.Collections.IEnumerator  Start ()
	{
		MusicDetector.ShowAds(false);
		
		MusicDetector.PostFlurryEvent ("Level" + (Game.Instance.level+1)+" Completed", time.ToString());
		
		bool newHighScore=false;
		int score=Game.instance.CalcuScore(star,totalStar,hurts,time,totaltime,ref newHighScore);
		// Each 3000 points is one rank, capped at 3: 7500 gives 2, and 12000 gives 3 rather than
		// 4.
		int rank=score/3000;
		if(rank>3)rank=3;
		
		Game.instance.SaveRank(rank);
		
		float delay=1;
		AudioManager.instance.PlayLevelClearSound(0);
		Vector3 pos = topBanner.transform.localPosition;
		pos.x-=4.5f;
		// MoveFrom jumps the banner to the offset position and slides it back to where it was
		// placed.
		iTween.MoveFrom(topBanner,iTween.Hash("position",pos,"time",delay,"islocal",true,"easetype",iTween.EaseType.easeInExpo));
		pos = bottomBanner.transform.localPosition;
		pos.x+=4.5f;
		iTween.MoveFrom(bottomBanner,iTween.Hash("position",pos,"time",delay,"islocal",true,"easetype",iTween.EaseType.easeInExpo));
		
		yield return new WaitForSeconds (delay);
		

		delay=0.4f;
		
		AudioManager.instance.PlayLevelClearSound(0);
		starText.SetActiveRecursively(true);
		pos = starText.transform.localPosition;
		pos.x=-4.5f;
		iTween.MoveFrom(starText,iTween.Hash("position",pos,"time",delay*3f,"islocal",true));
		stStar.text=string.Empty;
		yield return new WaitForSeconds (delay*digitDelay);
		stStar.text=star.ToString()+"/"+totalStar.ToString();
		stStar.Commit();
		iTween.PunchScale(stStar.gameObject,Vector3.one*1.2f,1);
		AudioManager.instance.PlayLevelClearSound(0);
		
		hurtText.SetActiveRecursively(true);
		pos = hurtText.transform.localPosition;
		pos.x-=4.5f;
		iTween.MoveFrom(hurtText,iTween.Hash("position",pos,"time",delay*3f,"islocal",true));
		yield return new WaitForSeconds (delay*digitDelay);
		stHurt.text=hurts.ToString();
		stHurt.Commit();
		iTween.PunchScale(stHurt.gameObject,Vector3.one*1.2f,1);
		AudioManager.instance.PlayLevelClearSound(0);
		
		timeText.SetActiveRecursively(true);
		pos = timeText.transform.localPosition;
		pos.x-=4.5f;
		iTween.MoveFrom(timeText,iTween.Hash("position",pos,"time",delay*3f,"islocal",true));
		yield return new WaitForSeconds (delay*digitDelay);
		// D2 pads the seconds to two digits, so 65 shows as 1:05.
		stTime.text=(time/60).ToString()+":"+(time%60).ToString("D2");
		stTime.Commit();
		iTween.PunchScale(stTime.gameObject,Vector3.one*1.2f,1);
		AudioManager.instance.PlayLevelClearSound(0);
		
		scoreText.SetActiveRecursively(true);
		pos = scoreText.transform.localPosition;
		pos.x-=4.5f;
		iTween.MoveFrom(scoreText,iTween.Hash("position",pos,"time",delay*3f,"islocal",true));
		yield return new WaitForSeconds (delay*digitDelay);
		stScore.text=score.ToString();
		stScore.Commit();
		iTween.PunchScale(stScore.gameObject,Vector3.one*1.2f,1);
		
		birdObject.SetActiveRecursively(true);
		// pos still holds scoreText's offset, so the bird starts 9 units left of scoreText's local
		// position and slides to its own placed position.
		pos.x-=4.5f;
		iTween.MoveFrom(birdObject,iTween.Hash("position",pos,"time",delay*3f,"islocal",true));
		
		yield return new WaitForSeconds (delay);

		rankObject.SetActiveRecursively(true);
		// Lights one star per rank and waits 0.4 s between them; rank 0 lights none.
		for(int i=0;i<rank;i++)
		{
			AudioManager.instance.PlayLevelClearSound(3);
			rankStars[i].spriteId=rankStars[i].GetSpriteIdByName("Star_ON");
			yield return new WaitForSeconds (delay);
		}
		
		if(newHighScore)
		{
			highScore.SetActiveRecursively(true);
			iTween.PunchScale(highScore,Vector3.one,0.5f);
			AudioManager.instance.PlayNewHighScoreSound();
			yield return new WaitForSeconds (delay);
		}
		
		delay=0.5f;
		AudioManager.instance.PlayLevelClearSound(0);
		rankText.gameObject.SetActiveRecursively(true);
		iTween.RotateFrom(rankText.gameObject,new Vector3(0,0,180),delay);
		rankText.spriteId=rankText.GetSpriteIdByName(rankSpriteName[rank]);
		
		yield return new WaitForSeconds (delay);
		
		AudioManager.instance.PlayLevelClearSound(0);
		
		delay=0.2f;
		menuButton.SetActiveRecursively(true);
		continueButton.SetActiveRecursively(true);
		replayButton.SetActiveRecursively(true);
		// Scaling up to 1.3 and then down to 0.97 gives the buttons a short pulse; each phase
		// lasts 0.2 s.
		iTween.ScaleTo(menuButton,iTween.Hash("scale",new Vector3(1.3f,1.3f,1.3f),"time",delay,"easetype",iTween.EaseType.easeInOutQuad));
		iTween.ScaleTo(continueButton,iTween.Hash("scale",new Vector3(1.3f,1.3f,1.3f),"time",delay,"easetype",iTween.EaseType.easeInOutQuad));
		iTween.ScaleTo(replayButton,iTween.Hash("scale",new Vector3(1.3f,1.3f,1.3f),"time",delay,"easetype",iTween.EaseType.easeInOutQuad));
		
		yield return new WaitForSeconds (delay);
		
		iTween.ScaleTo(menuButton,iTween.Hash("scale",new Vector3(0.97f,0.97f,0.97f),"time",delay,"easetype",iTween.EaseType.easeInOutQuad));
		iTween.ScaleTo(continueButton,iTween.Hash("scale",new Vector3(0.97f,0.97f,0.97f),"time",delay,"easetype",iTween.EaseType.easeInOutQuad));
		iTween.ScaleTo(replayButton,iTween.Hash("scale",new Vector3(0.97f,0.97f,0.97f),"time",delay,"easetype",iTween.EaseType.easeInOutQuad));
		
		yield return new WaitForSeconds (delay);
		// Only set here, after the last animation, which unlocks the three handlers.
		valid=true;
	}
	
	void OnContinue()
	{
		if(!valid)
			return;
		// In test mode the screen is just removed, with no continue, replay or menu transition.
		if(Game.Instance.testMode)
		{
			Destroy(gameObject);
			return;
		}
		
		game.Continue();
	}
	
	void OnReplay()
	{
		if(!valid)
			return;
		if(Game.Instance.testMode)
		{
			Destroy(gameObject);
			return;
		}
		
		game.Replay(false);
	}
	
	void OnMenu()
	{
		if(!valid)
			return;
		if(Game.Instance.testMode)
		{
			Destroy(gameObject);
			return;
		}
		
		// Hides this screen before asking GameUI to exit; the exit is skipped when no GameUI
		// instance exists.
		gameObject.SetActiveRecursively(false);
		if(GameUI.instance)GameUI.instance.Exit();
	}
	
	void UUUU()
	{
	}
}
