// Stand-in for the Google Play Games plug-in (GooglePlayGames): the leaderboard screen is printed.
using System;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
		public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) { }
		public static PlayGamesPlatform Activate() { return Instance; }
		public void ShowLeaderboardUI(string leaderboardId) { Console.WriteLine("PlayGames leaderboard shown: " + leaderboardId); }
	}
}

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}
