using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Persistent game manager: saved progress (unlocked level, ranks, best scores, skips, purchase),
/// the current level's state and checkpoint, the score rule and the flow between level scenes.
/// Level k is scene startLevel + k; the scene after the last level is the completion scene.
/// </summary>
public class Game : MonoBehaviour {
	public enum GameMode {
		Normal,
		ArcadeMode,
	}

	public static Game instance;
	public static Game Instance { get { return instance; } }

	public int levelCount = 40;
	public int startLevel = 3;
	public string skipPrice = "$0.99";
	public string unlockLevelPrice = "$1.99";
	public bool showLogo = true;
	public int avail = 0;

	[HideInInspector] public int level;
	[HideInInspector] public int unlockedLevel;
	[HideInInspector] public int remainSkips;
	[HideInInspector] public int purchased;
	[HideInInspector] public int startPage;
	[HideInInspector] public int totalStar;
	[HideInInspector] public int totalTime;
	[HideInInspector] public float deadline;
	[HideInInspector] public float levelStartTime;
	[HideInInspector] public bool transitioning;
	[HideInInspector] public bool checkpoint;
	[HideInInspector] public int cpPriority = -1;
	[HideInInspector] public List<Star> starsOnCheckpoint = new List<Star>();
	[HideInInspector] public bool editMode;
	[HideInInspector] public bool testMode;
	[HideInInspector] public GameMode gameMode = GameMode.Normal;

	private int[] ranks;
	private int[] scores;
	private string cpName;
	private int cpStar;
	private int cpTime;

	void Awake () {
		instance = this;
		DontDestroyOnLoad(gameObject);
		unlockedLevel = PlayerPrefs.GetInt("UnlockedLevel", 0);
		remainSkips = PlayerPrefs.GetInt("RemainSkips", 3);
		purchased = PlayerPrefs.GetInt("Purchased", 0);
		ranks = new int[levelCount];
		scores = new int[levelCount];
		for (int k = 0; k < levelCount; k++) {
			ranks[k] = PlayerPrefs.GetInt("Rank" + k, 0);
			scores[k] = PlayerPrefs.GetInt("Score" + k, 0);
		}
	}

	void Save () {
		PlayerPrefs.SetInt("UnlockedLevel", unlockedLevel);
		PlayerPrefs.SetInt("RemainSkips", remainSkips);
		PlayerPrefs.SetInt("Purchased", purchased);
	}

	void OnLevelWasLoaded (int index) {
		level = index - startLevel;
		levelStartTime = Time.time;
		transitioning = false;
		cpPriority = -1;
		starsOnCheckpoint.Clear();
		Star.usedStars.Clear();
		if (level >= 0 && level < levelCount)
			AudioManager.instance.PlayBgMusic(1);
	}

	public void SaveCheckpoint (string name, int star, int time) {
		cpName = name;
		cpStar = star;
		cpTime = time;
	}

	public string GetCheckpointName () {
		return cpName;
	}

	public int GetCheckpointStar () {
		return cpStar;
	}

	/// <summary>
	/// True only for the first checkpoint since the ball was made.
	/// </summary>
	public bool FirstCheckpoint () {
		if (checkpoint)
			return false;
		checkpoint = true;
		return true;
	}

	/// <summary>
	/// Runs on Game because the exploded ball is already handed to Destroy. A new ball rests on the
	/// checkpoint and starts to move a second later.
	/// </summary>
	public IEnumerator RespawnBall () {
		yield return new WaitForSeconds(2);
		if (Ball.instance)
			Destroy(Ball.instance.gameObject);
		GameObject obj = (GameObject)Instantiate(Resources.Load("Ball", typeof(GameObject)));
		obj.name = "Ball";
		Ball ball = obj.GetComponent<Ball>();
		ball.Respawn();
		if (CameraControl.instance)
			CameraControl.instance.enabled = true;
		yield return new WaitForSeconds(1);
		if (ball)
			ball.rigidbody.isKinematic = false;
	}

	/// <summary>
	/// Restarts the level from its beginning; after an explosion only once the explosion's 1 s has
	/// passed.
	/// </summary>
	public void Replay (bool exploded) {
		transitioning = true;
		StartCoroutine(FadeTo(Application.loadedLevel, exploded ? 1 : 0));
	}

	public void Continue () {
		transitioning = true;
		StartCoroutine(FadeTo(startLevel + level + 1, 0));
	}

	IEnumerator FadeTo (int scene, float delay) {
		if (delay > 0)
			yield return new WaitForSeconds(delay);
		FadeControl.instance.FadeAndLoadLevel(scene, 0.5f);
	}

	public void Skip () {
		remainSkips--;
		UnlockNextLevel();
		Continue();
	}

	public void UnlockNextLevel () {
		if (level + 1 > unlockedLevel)
			unlockedLevel = level + 1;
		if (unlockedLevel > levelCount - 1)
			unlockedLevel = levelCount - 1;
		Save();
	}

	/// <summary>
	/// Stars give up to 6000 and time left up to 6000, less 1000 a hurt, never below 0: 12000 is
	/// the best. A score above this level's best is saved and sets newHighScore.
	/// </summary>
	public int CalcuScore (int star, int totalStar, int hurts, int time, int totaltime, ref bool newHighScore) {
		int score = totalStar > 0 ? 6000 * star / totalStar : 6000;
		if (totaltime > 0 && time < totaltime)
			score += 6000 * (totaltime - time) / totaltime;
		score -= 1000 * hurts;
		if (score < 0)
			score = 0;
		if (score > scores[level]) {
			newHighScore = true;
			scores[level] = score;
			PlayerPrefs.SetInt("Score" + level, score);
		}
		return score;
	}

	public void SaveRank (int rank) {
		if (rank > ranks[level]) {
			ranks[level] = rank;
			PlayerPrefs.SetInt("Rank" + level, rank);
		}
	}

	public int GetRank (int k) {
		return ranks[k];
	}

	public int GetTotalScore () {
		int sum = 0;
		foreach (int s in scores)
			sum += s;
		return sum;
	}

	public int GetTotalStar () {
		int sum = 0;
		foreach (int r in ranks)
			sum += r;
		return sum;
	}

	public bool IsTutorialLevel () {
		return level == 0;
	}

	public AsyncOperation LoadLevel (int scene) {
		return Application.LoadLevelAsync(scene);
	}

	/// <summary>
	/// The skip prompt froze time; it runs again whatever the store answers. Only a paid answer
	/// grants the skips and ends the ads.
	/// </summary>
	public void purchaseSkip () {
		Time.timeScale = 1;
		if (AppStore.Purchase("skip")) {
			remainSkips += 3;
			purchased = 1;
			Save();
		}
	}

	public void purchaseUnlockAllLevels () {
		Time.timeScale = 1;
		if (AppStore.Purchase("unlockall")) {
			unlockedLevel = levelCount - 1;
			purchased = 1;
			Save();
		}
	}

	public void ShowLeaderboard () {
		GameCenter.ShowLeaderboard();
	}
}
