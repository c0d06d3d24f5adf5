/*
 * Shows and sells upgrade levels. Index i ties together upgradeButtons[i], titleTexts[i],
 * upgradeButtonTexts[i], the i-th child area of level pips, and the GameManager.UPGRADE value with
 * ordinal i. Start builds prices, titles and pips from the saved levels. A click spends coins
 * through GameManager.Upgrade, redraws that row, refreshes the menu coin text, and may update an
 * upgrade mission. Level 5 is the maximum.
 */
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class UpgradeScreen : MonoBehaviour {
	
	public Button[] upgradeButtons;
	public Text[] titleTexts;
	public Text[] upgradeButtonTexts;
	/// <summary>
	/// Price of the next level for each upgrade: 2*5^(level+1) gives 10, 50, 250, 1250 and 6250 for
	/// levels 0 to 4.
	/// </summary>
	private int[] upgradePrice;
	public MenuScreenScript menuScreenScript;

	private Sprite upgradedSprite, emptySprite;
	
	void Start() {
		upgradedSprite = Resources.Load<Sprite>("Sprites/upgraded");
		emptySprite = Resources.Load<Sprite>("Sprites/emptyButton");
		upgradePrice = new int[upgradeButtons.Length];
		for (var i=0; i<upgradeButtons.Length; i++) {

			// Copy of i for the closure; capturing i itself would pass upgradeButtons.Length to
			// every click handler.
			var j = i;
			int level = GameManager.GetUpgradeLevel(i);
			// Below level 5 the row shows a price and a current->next value; at level 5 it shows
			// MAX and only the current value.
			if (level < 5) {
				upgradePrice[i] = (int)(System.Math.Pow(5.0, level + 1) * 2);
				upgradeButtonTexts[i].text = upgradePrice[i].ToString();
				upgradeButtons[i].onClick.AddListener(() => {OnUpgradeButtonClicked(j);});

				// Chance upgrades show percentages such as (a%->b%); the others show plain
				// numbers.
				switch ((GameManager.UPGRADE)i) {
				case GameManager.UPGRADE.ENERGY:
				case GameManager.UPGRADE.COIN_VALUE:
				case GameManager.UPGRADE.FOOD:
				case GameManager.UPGRADE.FAST:
					titleTexts[i].text += " (" + GameManager.GetUpgradeValue(i) + "->" + GameManager.GetNextUpgradeValue(i) + ")";
					break;
				case GameManager.UPGRADE.COIN_CHANCE:
				case GameManager.UPGRADE.FAST_CHANCE:
					titleTexts[i].text += " (" + GameManager.GetUpgradeValue(i) + "%->" + GameManager.GetNextUpgradeValue(i) + "%)";
					break;
				}

			} else {

				upgradeButtonTexts[i].text = "MAX";
				// Anchoring the text's upper corner at (1,1) widens it so MAX fills the button.
				upgradeButtonTexts[i].rectTransform.anchorMax = new Vector2(1, 1);
				upgradeButtons[i].GetComponent<Image>().sprite = emptySprite;

				switch ((GameManager.UPGRADE)i) {
				case GameManager.UPGRADE.ENERGY:
				case GameManager.UPGRADE.COIN_VALUE:
				case GameManager.UPGRADE.FOOD:
				case GameManager.UPGRADE.FAST:
					titleTexts[i].text += " (" + GameManager.GetUpgradeValue(i) + ")";
					break;
				case GameManager.UPGRADE.COIN_CHANCE:
				case GameManager.UPGRADE.FAST_CHANCE:
					titleTexts[i].text += " (" + GameManager.GetUpgradeValue(i) + "%)";
					break;
				}

			}


			// Child i holds the pips for upgrade i; the first level pips get the upgraded sprite.
			Transform upgradeArea = transform.GetChild(i);
			for (var k=0; k<level; k++) {
				upgradeArea.GetChild(k).GetComponent<Image>().sprite = upgradedSprite;
			}
		}
	}

	/// <summary>
	/// Buys one level of the given upgrade if affordable, otherwise shows a message panel.
	/// </summary>
	private void OnUpgradeButtonClicked(int type) {
		if (GameManager.GetUpgradeLevel(type) >= 5) {
			return;
		}
		// Update price
		if (GameManager.GetCoin() >= upgradePrice[type]) {

			GameManager.Upgrade((GameManager.UPGRADE)type, upgradePrice[type]);
		
			int level = GameManager.GetUpgradeLevel(type);
			// Price recomputed for the new level; at level 5 it is 2*5^6 = 31250, but no longer
			// shown or used.
			upgradePrice[type] = (int)(System.Math.Pow(5.0, level+1)*2);

			string titleString = titleTexts[type].text;
			// Strips the " (...)" suffix added earlier: the cut ends one character before '(' to
			// drop the space too, so the title must already carry that suffix.
			titleString = titleString.Substring(0, titleString.IndexOf('(')-1);
			titleTexts[type].text = titleString;

			if (level < 5) {
				upgradeButtons[type].transform.GetChild(0).GetComponent<Text>().text = upgradePrice[type].ToString();

				switch ((GameManager.UPGRADE)type) {
				case GameManager.UPGRADE.ENERGY:
				case GameManager.UPGRADE.COIN_VALUE:
				case GameManager.UPGRADE.FOOD:
				case GameManager.UPGRADE.FAST:
					titleTexts[type].text += " (" + GameManager.GetUpgradeValue(type) + "->" + GameManager.GetNextUpgradeValue(type) + ")";
					break;
				case GameManager.UPGRADE.COIN_CHANCE:
				case GameManager.UPGRADE.FAST_CHANCE:
					titleTexts[type].text += " (" + GameManager.GetUpgradeValue(type) + "%->" + GameManager.GetNextUpgradeValue(type) + "%)";
					break;
				}

			} else {

				Text buttonText = upgradeButtons[type].transform.GetChild(0).GetComponent<Text>();
				buttonText.text = "MAX";
				buttonText.rectTransform.anchorMax = new Vector2(1, 1);
				upgradeButtons[type].GetComponent<Image>().sprite = emptySprite;

				switch ((GameManager.UPGRADE)type) {
				case GameManager.UPGRADE.ENERGY:
				case GameManager.UPGRADE.COIN_VALUE:
				case GameManager.UPGRADE.FOOD:
				case GameManager.UPGRADE.FAST:
					titleTexts[type].text += " (" + GameManager.GetUpgradeValue(type) + ")";
					break;
				case GameManager.UPGRADE.COIN_CHANCE:
				case GameManager.UPGRADE.FAST_CHANCE:
					titleTexts[type].text += " (" + GameManager.GetUpgradeValue(type) + "%)";
					break;
				}

			}

			// Marks pip level-1, the pip for the level just reached, matching Start, which fills
			// pips 0 to level-1.
			transform.GetChild(type).GetChild(level-1).GetComponent<Image>().sprite = upgradedSprite;

			menuScreenScript.UpdateCoinText();

			MissionScript missionScript = GameObject.FindWithTag("SceneManager").GetComponent<MissionScript>();

			// The mission check runs only while the current mission is one of the three upgrade
			// missions; the mission screen then re-checks the reward.
			if (missionScript.GetMissionIndex() == (int)MissionScript.MISSION.UPGRADE_1 || missionScript.GetMissionIndex() == (int)MissionScript.MISSION.UPGRADE_3 || missionScript.GetMissionIndex() == (int)MissionScript.MISSION.UPGRADE_MAX) {
				missionScript.CheckUpgradeMission();
				menuScreenScript.missionScreenScript.IsRewardClaimable();
			}
		} else {

			// Not enough coins: a message panel is added to the Canvas.
			GameObject msgPanelObj = (GameObject)Instantiate(Resources.Load("MessagePanel"));
			msgPanelObj.transform.SetParent(GameObject.FindWithTag("Canvas").transform);
			msgPanelObj.GetComponent<MessageBoxScript>().Init(menuScreenScript, false);

		}
	}
}
