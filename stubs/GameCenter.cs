// Stand-in for Game Center. No player is signed in on this machine, so the leaderboard shows nothing.
public static class GameCenter
{
	/// <summary>How many times the game asked to show the leaderboard.</summary>
	public static int requests;
	public static bool playerSignedIn { get { return false; } }
	/// <summary>Shows the leaderboard; false, with nothing shown, when no player is signed in.</summary>
	public static bool ShowLeaderboard()
	{
		requests++;
		return playerSignedIn;
	}
}
