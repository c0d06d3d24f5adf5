/*
 * Read-only view of a player's play and spending statistics: session counts and lengths, days
 * since last played, purchases, percentiles, and predicted churn and spending probabilities.
 */
#pragma warning disable 1591

namespace Com.Google.Android.Gms.Games.Stats
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.google.android.gms.games.stats']/interface[@name='PlayerStats']"
	public partial interface PlayerStats
	{
		float getAverageSessionLength();
		float getChurnProbability();
		int getDaysSinceLastPlayed();
		int getNumberOfPurchases();
		int getNumberOfSessions();
		float getSessionPercentile();
		float getSpendPercentile();
		float getSpendProbability();
		float getHighSpenderProbability();
		float getTotalSpendNext28Days();
	}
}
