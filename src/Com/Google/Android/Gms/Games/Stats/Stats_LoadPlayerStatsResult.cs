/*
 * Result of a player stats load, combining the Status inherited from Result with the loaded
 * PlayerStats.
 */
#pragma warning disable 1591

namespace Com.Google.Android.Gms.Games.Stats
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.google.android.gms.games.stats']/interface[@name='Stats.LoadPlayerStatsResult']"
	public partial interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
	{
		PlayerStats getPlayerStats();
	}
}
