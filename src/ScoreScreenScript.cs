/*
 * Fills in the end-of-run score screen and opens the Play Games leaderboard, signing in first when
 * GameManager.gplayLogged is false.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;

public class ScoreScreenScript : MonoBehaviour {

	public Text deathCauseText;
	public Text tombScoreText;
	public Text tombCharacterText;
	public Text bestCoinsText;
	public Button leaderboardButton;
	
	public void SetTexts(string deathCause, int score, string character) {
		// The first line shows the record from GameManager, the second the coins collected.
		bestCoinsText.text = GameManager.GetRecord().ToString() + "\n" + GameManager.collectedCoins;
		tombScoreText.text = score.ToString();
		tombCharacterText.text = character;
		// An unknown cause leaves deathCauseText unchanged.
		switch (deathCause) {
		case "Fall":
			deathCauseText.text = "Oops!" + "\n" + "<size=20>TIP:Just.. Don't fall, okay?</size>";
			break;
		case "Punch":
			deathCauseText.text = "Punched into Oblivion" + "\n" + "<size=20>TIP:Punch direction is shown on the box</size>";
			break;
		case "Trap":
			deathCauseText.text = "Baited!" + "\n" + "<size=20>TIP:Beware of fake coins, they are tempting!</size>";
			break;
		case "Energy":
			deathCauseText.text = "Out of Energy!" + "\n" + "<size=20>TIP:Eat some apples or whatever</size>";
			break;
		case "Hit":
			deathCauseText.text = "BUMP" + "\n" + "<size=20>TIP:Bumping things is bad for your health</size>";
			break;
		}
		// Each call registers one more click listener.
		leaderboardButton.onClick.AddListener(() => {OnLeaderboardButtonClicked();});
	}

	public void OnLeaderboardButtonClicked() {
		if (GameManager.gplayLogged) {
			ShowLeaderboardScreen(true);
		} else {
			Social.localUser.Authenticate ((bool success) => {
				ShowLeaderboardScreen(success);
			});
		}
	}

	/// <summary>
	/// Stores the sign-in outcome, so a failed sign-in started from the button also clears
	/// gplayLogged; the leaderboard opens only on success.
	/// </summary>
	public void ShowLeaderboardScreen(bool success) {
		GameManager.gplayLogged = success;
		if (success) {
			PlayGamesPlatform.Instance.ShowLeaderboardUI(GPGSIds.leaderboard_best_scores);
		}
	}
}
