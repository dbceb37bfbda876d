using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : SceneTest
{
	[Fact] // Game: progress is saved and read back by a new game manager
	public void ProgressIsSavedAndReadBack()
	{
		Play.Level(4);
		Game.instance.UnlockNextLevel();
		Game.instance.SaveRank(2);
		bool high = false;
		Game.instance.CalcuScore(3, 3, 0, 30, 60, ref high);
		Game.instance.remainSkips = 1;
		Game.instance.Skip();
		Object.DestroyImmediate(Game.instance.gameObject);
		Object.Instantiate(Resources.Load("GameManager"));
		Assert.Equal(5, Game.instance.unlockedLevel);
		Assert.Equal(0, Game.instance.remainSkips);
		Assert.Equal(2, Game.instance.GetRank(4));
		Assert.Equal(2, Game.instance.GetTotalStar());
		Assert.Equal(9000, Game.instance.GetTotalScore());
	}

	[Fact] // Game.CalcuScore: stars and time left give up to 6000 each, hurts cost 1000, never below 0
	public void ScoreRuleAtItsEdges()
	{
		Play.Level(1);
		bool high = false;
		Assert.Equal(12000, Game.instance.CalcuScore(3, 3, 0, 0, 60, ref high));
		Assert.True(high);
		high = false;
		Assert.Equal(2000, Game.instance.CalcuScore(1, 3, 0, 61, 60, ref high));
		Assert.False(high);
		Assert.Equal(0, Game.instance.CalcuScore(0, 3, 7, 30, 60, ref high));
		Assert.Equal(9000, Game.instance.CalcuScore(0, 0, 0, 30, 60, ref high));
		Assert.Equal(12000, Game.instance.GetTotalScore());
	}

	[Fact] // Game: unlocking stops at the last level, and Continue after it loads the completion scene
	public void UnlockingStopsAtTheLastLevelAndContinueThenCompletes()
	{
		Play.Level(39);
		Game.instance.UnlockNextLevel();
		Assert.Equal(39, Game.instance.unlockedLevel);
		Game.instance.SaveCheckpoint("Checkpoint1", 2, 10);
		Game.instance.cpPriority = 1;
		Game.instance.Continue();
		Assert.True(Game.instance.transitioning);
		Contacts.Until(() => Application.loadedLevel == Scenes.Completion);
		Assert.Equal(-1, Game.instance.cpPriority);
		Assert.False(Game.instance.transitioning);
		Assert.Empty(Game.instance.starsOnCheckpoint);
	}

	[Fact] // Game: a paid answer, which only a test can give, grants the purchase
	public void APaidPurchaseUnlocksEveryLevelAndEndsTheAds()
	{
		Play.Level(1);
		AppStore.SetAnswerForTest(true);
		Game.instance.purchaseUnlockAllLevels();
		Game.instance.purchaseSkip();
		Assert.Equal(39, Game.instance.unlockedLevel);
		Assert.Equal(6, Game.instance.remainSkips);
		Assert.Equal(1, Game.instance.purchased);
	}

	[Fact] // AudioManager: the music crossfades to a new track, and hit sounds play at most once a second
	public void MusicCrossfadesAndHitSoundsPlayOnceASecond()
	{
		Scenes.Start();
		AudioManager am = AudioManager.instance;
		Contacts.Run(4);
		AudioSource menu = am.GetComponentsInChildren<AudioSource>().Last();
		Assert.Equal("BGM/Menu", menu.clip.name);
		am.PlayBgMusic(1);
		Contacts.Run(1);
		AudioSource level = am.GetComponentsInChildren<AudioSource>().Last();
		Assert.Equal("BGM/Level", level.clip.name);
		Assert.InRange(level.volume, 0.3f, 0.7f);
		Assert.InRange(menu.volume, 0.3f, 0.7f);
		Contacts.Run(1.5f);
		Assert.False(menu);
		Assert.Equal(1, level.volume);
		am.PlayBgMusic(1);
		Assert.Same(level, am.GetComponentsInChildren<AudioSource>().Last());

		int Hits() { return am.GetComponentsInChildren<AudioSource>().Sum(s => s.played.Count(c => c.name.StartsWith("hit"))); }
		am.PlayHitSound();
		am.PlayHitSound();
		Contacts.Run(0.5f);
		am.PlayHitSound();
		Assert.Equal(1, Hits());
		Contacts.Run(0.6f);
		am.PlayHitSound();
		Assert.Equal(2, Hits());
	}
}
