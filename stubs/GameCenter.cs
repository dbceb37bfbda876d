// Stand-in for Game Center. No player is signed in on this machine, so the leaderboard shows nothing.
public static class GameCenter
{
	public static bool playerSignedIn { get { return false; } }
	/// <summary>Shows the leaderboard; false, with nothing shown, when no player is signed in.</summary>
	public static bool ShowLeaderboard() { return playerSignedIn; }
}
