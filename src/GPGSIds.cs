/*
 * Leaderboard ID constant that the score screen passes to ShowLeaderboardUI.
 */
using UnityEngine;

public static class GPGSIds {

	public const string leaderboard_best_scores = "YOUR_LEADERBOARD_ID";
}
