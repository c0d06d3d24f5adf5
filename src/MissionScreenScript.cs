/*
 * Shows the mission list centred on the current mission, with rows fading and shrinking with
 * distance from it, and lets the player claim the current reward. State comes from MissionScript
 * on the SceneManager-tagged object, and claiming advances that script's index while this screen
 * keeps its own copy in step and animates the list. When every mission is done the list is
 * replaced by a completion message.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MissionScreenScript : MonoBehaviour {

	public Text rewardText;
	public Text missionHText;
	public Button claimButton;
	private MissionScript missionScript;
	private int missionIndex;
	public MenuScreenScript menuScript;
	public Text[] missionTexts;
	public Image borderImage;
	private const int totalMissionCount = 26;

	private void Start () {
		missionScript = GameObject.FindWithTag ("SceneManager").GetComponent<MissionScript> ();
		missionIndex = missionScript.GetMissionIndex ();
		if (missionIndex != totalMissionCount) {
			// Child 3 holds all mission rows; raising it by index × 0.05 brings the current row,
			// placed at 0.5 - index × 0.05, to the middle.
			Transform missionsObjectsTransform = transform.GetChild (3);
			RectTransform missionsObjectsRectTransform = missionsObjectsTransform.GetComponent<RectTransform> ();
			missionsObjectsRectTransform.anchorMin = new Vector2 (0.0f, 0.0f + (missionIndex * 0.05f));
			missionsObjectsRectTransform.anchorMax = new Vector2 (1.0f, 1.0f + (missionIndex * 0.05f));

			for (int i = 0; i < totalMissionCount; i++) {
				// Mission table columns are description, coin reward and target.
				missionTexts [i].text = (i + 1) + "- " + missionScript.GetMissionInfo () [i, 0];
				int diff = missionIndex - i;
				float yPos = 0.5f - (i * 0.05f);
				missionTexts [i].rectTransform.anchorMin = new Vector2 (0.5f, yPos);
				missionTexts [i].rectTransform.anchorMax = new Vector2 (0.5f, yPos);
				missionTexts [i].rectTransform.localScale = new Vector3 (1, 1, 1);
				// Fades with the square of the distance, e.g. two rows away gives alpha 0.9 and
				// six rows gives 0.1, while scale falls linearly, 0.8 at four rows.
				float alpha = 1 - Mathf.Abs (diff * diff * 0.025f);
				float scale = 1 - Mathf.Abs (diff * 0.05f);
				Color col = missionTexts [i].color;
				missionTexts [i].color = new Color (col.r, col.g, col.b, alpha);
				missionTexts [i].rectTransform.localScale = new Vector3 (scale, scale);
			}

			rewardText.text = missionScript.GetMissionInfo () [missionIndex, 1].ToString ();

			claimButton.onClick.AddListener (() => OnClaimButtonClicked ());
			IsRewardClaimable ();

			switch (missionIndex) {
				case (int)MissionScript.MISSION.ICECREAM_100: 
				case (int)MissionScript.MISSION.WATER_100: 
				case (int)MissionScript.MISSION.APPLES_100: 
				case (int)MissionScript.MISSION.HAMBURGER_100: 
					// Missions counted across runs also show progress, e.g. "(40/100)".
					missionTexts [missionIndex].text += " (" + missionScript.GetStoredObjectiveCount () + "/" + missionScript.GetMissionInfo () [missionIndex, 2] + ")";
					break;
			}

			missionHText.text = "MISSIONS\n<size=20>(Score x" + missionScript.GetScoreMultiplier ().ToString ("0.00") + ")</size>";
		} else {
			missionHText.text = "MISSIONS\n\nCOMPLETED!\n\n\n\nCONGRATS!\n<size=20>(Score x" + missionScript.GetScoreMultiplier ().ToString ("0.00") + ")</size>";
			claimButton.gameObject.SetActive (false);
			borderImage.gameObject.SetActive (false);
		}
	}

	public void IsRewardClaimable () {
		// This only enables the button; it also syncs the tab color on the menu.
		if (missionScript.rewardClaimable) {
			claimButton.interactable = true;
		}
		menuScript.SetMissionButtonColor (missionScript.rewardClaimable);
	}

	private void OnClaimButtonClicked () {
		// Coins are awarded before the index advances, because the reward is read from the current
		// row.
		GameManager.CoinRewardClaimed ((int)missionScript.GetMissionInfo () [missionIndex, 1]);
		menuScript.UpdateCoinText ();
		// Advancing may at once mark the next mission claimable through the character and upgrade
		// checks, so the tab color is read afterwards.
		missionScript.IncreaseMissionIndex ();
		menuScript.SetMissionButtonColor (missionScript.rewardClaimable);
		missionIndex++;

		RectTransform missionsObjectsRectTransform = transform.GetChild(3).GetComponent<RectTransform>();

		// After the last mission the list shrinks to nothing over two seconds.
		if (missionIndex == totalMissionCount) {
			missionsObjectsRectTransform.DOScale (0.0f, 2.0f);
			missionHText.text = "MISSIONS\n\nCOMPLETED!\n\n\n\nCONGRATS!\n<size=20>(Score x" + missionScript.GetScoreMultiplier ().ToString ("0.00") + ")</size>";
			claimButton.gameObject.SetActive (false);
		} else {
			missionHText.text = "MISSIONS\n<size=20>(Score x" + missionScript.GetScoreMultiplier ().ToString ("0.00") + ")</size>";
			rewardText.text = missionScript.GetMissionInfo ()[missionIndex, 1].ToString();
			float yPos = missionIndex * 0.05f;
			missionsObjectsRectTransform.DOAnchorMin (new Vector2 (0.0f, yPos), 1.0f);
			missionsObjectsRectTransform.DOAnchorMax (new Vector2 (1.0f, 1.0f + yPos), 1.0f);

			for (int i = 0; i < totalMissionCount; i++) {
				int diff = missionIndex - i;
				float alpha = 1 - Mathf.Abs (diff * diff * 0.025f);
				float scale = 1 - Mathf.Abs (diff * 0.05f);
				Color col = missionTexts [i].color;
				missionTexts[i].DOColor (new Color(col.r,col.g,col.b,alpha), 1.0f);
				missionTexts [i].rectTransform.DOScale (new Vector3 (scale, scale, 1.0f), 1.0f);
			}
			claimButton.interactable = missionScript.rewardClaimable;
		}
	}
}
