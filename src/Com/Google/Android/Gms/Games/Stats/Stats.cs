/*
 * Entry point for player statistics: loadPlayerStats takes a GoogleApiClient and a bool flag and
 * returns a PendingResult that later delivers a Stats_LoadPlayerStatsResultObject.
 */
#pragma warning disable 1591

namespace Com.Google.Android.Gms.Games.Stats
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.google.android.gms.games.stats']/interface[@name='Stats']"
	public partial interface Stats
	{
		Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
	}
}
