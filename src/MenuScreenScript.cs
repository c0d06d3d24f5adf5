/*
 * Drives the main menu: six tab buttons slide one wide panel strip so a single page shows at a
 * time, and the SceneManager feeds touch data into CheckInput so the strip can also be dragged and
 * swiped. Start sizes the tab bar, shows the coin total and bumps the play count, which decides
 * whether an interstitial ad or a rating prompt appears. Coin changes are animated toward
 * GameManager's value. Ad handlers re-create GameManager.interstitial after each close or load
 * failure so a fresh ad is ready next time. The mission screen calls back here to recolor its tab
 * and refresh coins.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GoogleMobileAds.Api;
using System;

public class MenuScreenScript : MonoBehaviour {
	public Button[] panelButtons;
	public GameObject[] panels;
	public Button playButton;
	public HoppyRunners.SceneManager sceneManager;
	public RectTransform panel;
	public RectTransform characterScreenRectTransform;
	public ScoreScreenScript scoreScreenScript;
	public Text coinText;

	/// <summary>
	/// X of the previous drag sample, with -500 meaning no sample yet in the current touch.
	/// </summary>
	private float lastX;
	private float differenceX;
	private float timeDifference;
	/// <summary>
	/// Last non-zero drag delta, kept after the finger stops so the release can tell the swipe
	/// direction.
	/// </summary>
	private float oldDiffX;
	private MENU_TYPE menuType;
	public Image topImage;
	private Sprite selectedSprite;
	private Sprite deselectedSprite;
	private int previousPanelIndex;
	private float anchorMaxX;
	public MissionScreenScript missionScreenScript;

	private void Start () {
		selectedSprite = Resources.Load<Sprite> ("Sprites/emptyButtonSelected");
		deselectedSprite = Resources.Load<Sprite> ("Sprites/emptyButton");

		lastX = -500;
		menuType = MENU_TYPE.SCORE;

		float scaleFactor = GameObject.FindWithTag ("Canvas").GetComponent<Canvas> ().scaleFactor;
		// Six buttons share the screen width in canvas units; height is two thirds of width, e.g.
		// 1080 px at scale 1 gives 180 by 120.
		float panelButtonWidth = Screen.width / 6.0f / scaleFactor;
		for (int i = 0; i < 6; i++) {
			int panelIndex = i;
			panelButtons [i].onClick.AddListener (() => OnPanelButtonClicked (panelIndex));
			panelButtons [i].GetComponent<RectTransform> ().sizeDelta = new Vector2 (panelButtonWidth, 0.6666667f * panelButtonWidth);
		}

		// Places the top bar one eighth of the screen width below the top, e.g. 1080x1920 gives 1
		// - 135/1920 ≈ 0.93.
		float topPanelYRatio = 1 - Screen.width / 8.0f / Screen.height;
		topImage.rectTransform.anchorMin = new Vector2 (0, topPanelYRatio);
		topImage.rectTransform.anchorMax = new Vector2 (1, topPanelYRatio);

		playButton.onClick.AddListener (() => OnPlayButtonClicked ());

		coinText.text = GameManager.GetCoin ().ToString ();

		previousPanelIndex = (int)MENU_TYPE.SCORE;
		int playCount = GameManager.IncreasePlayCount ();
		// Every fifth play shows an ad when ads are on, so with ads on the 25th play gets an ad
		// instead of the rating prompt.
		if (GameManager.showAd && playCount % 5 == 0) {
			StartCoroutine (DisplayAd ());
		}
		else if(playCount == 25){
			GameObject messagePanel = (GameObject)Instantiate (Resources.Load ("MessagePanel"));
			messagePanel.transform.SetParent (GameObject.FindWithTag ("Canvas").transform);
			messagePanel.GetComponent<MessageBoxScript> ().Init (this,true);
		}
	}

	public void SetDeathCauseText (string cause, int score, string charName) {
		scoreScreenScript.SetTexts (cause, score, charName);
	}

	public void OnPanelButtonClicked (int index) {
		if (index == (int)MENU_TYPE.MISSION) {
			playButton.gameObject.SetActive (false);
		} else {
			playButton.gameObject.SetActive (true);
		}
		panelButtons [previousPanelIndex].GetComponent<Image> ().sprite = deselectedSprite;
		panelButtons [index].GetComponent<Image> ().sprite = selectedSprite;
		previousPanelIndex = index;
		// Page index i sits where anchorMin.x = 2 - i, so index 2 (SCORE) is centred at 0..1 and
		// index 0 is at 2..3; the strip tweens there in 0.25 s.
		panel.DOAnchorMin (new Vector2 (2 - index, 0.0f), 0.25f);
		panel.DOAnchorMax (new Vector2 (3 - index, 1.0f), 0.25f);
		menuType = (MENU_TYPE)index;
		if (index == (int)MENU_TYPE.PURCHASE) {
			panels [index].GetComponent<PurchaseScreen> ().SetButtonTexts ();
		}
	}

	private void OnPlayButtonClicked () {
		sceneManager.ChangeScene (HoppyRunners.SceneManager.SCENE.GAME_SCENE);
	}

	/// <summary>
	/// The first switch turns the touch phase into a per-sample X delta, and the second moves or
	/// snaps the strip. ENDED is rewritten to NONE through the ref parameter, so the caller sees
	/// the touch as consumed and the NONE label handles the release.
	/// </summary>
	public void CheckInput (ref HoppyRunners.SceneManager.INPUT_PHASE inputPhase, Vector2 beganVec, Vector2 stationaryVec, Vector2 movingVec, Vector2 endedVec, float timeDifference) {
	
		switch (inputPhase) {
			case HoppyRunners.SceneManager.INPUT_PHASE.MOVING:
				if (lastX != -500) {
					differenceX = movingVec.x - lastX;
					lastX = movingVec.x;
					if (differenceX != 0.0f)
						oldDiffX = differenceX;
				} else {
					lastX = movingVec.x;
				}
				break;
			case HoppyRunners.SceneManager.INPUT_PHASE.STATIONARY:
				differenceX = 0.0f;
				break;
			case HoppyRunners.SceneManager.INPUT_PHASE.ENDED:
				inputPhase = HoppyRunners.SceneManager.INPUT_PHASE.NONE;
				lastX = -500;
				differenceX = 0.0f;
				break;
		}

		switch (inputPhase) {
			case HoppyRunners.SceneManager.INPUT_PHASE.MOVING:
				anchorMaxX = panel.anchorMax.x;
				// 800 pixels of drag moves the strip by one page; anchorMax.x is clamped to [-2,
				// 3], the range of page indices 5 to 0, and anchorMin stays one unit to its left.
				float xChange = differenceX / 800.0f;
				panel.anchorMax = new Vector2 (anchorMaxX + xChange, 1);

				if (panel.anchorMax.x > 3) {
					panel.anchorMax = new Vector2 (3, 1);
				} else if (panel.anchorMax.x < -2) {
					panel.anchorMax = new Vector2 (-2, 1);
				}
				panel.anchorMin = new Vector2 (panel.anchorMax.x - 1, 0);
				break;
			case HoppyRunners.SceneManager.INPUT_PHASE.ENDED:
			case HoppyRunners.SceneManager.INPUT_PHASE.NONE:
				// A release after 0.1 to 0.5 s with more than 5 px of last movement steps one
				// page, where a rightward move goes to the lower index; slower releases snap to
				// the nearest page, e.g. anchorMin.x -0.4 rounds to 0, giving index 2.
				if (timeDifference < 0.5f && timeDifference > 0.1f) {
					if (oldDiffX > 5) {
						int newPanelNo = previousPanelIndex - 1;
						if (newPanelNo >= 0)
							OnPanelButtonClicked (newPanelNo);
					} else if (oldDiffX < -5) {
						int newPanelNo = previousPanelIndex + 1;
						if (newPanelNo < 6)
							OnPanelButtonClicked (newPanelNo);
					} else if (oldDiffX != 0) {
						OnPanelButtonClicked (2 - Mathf.RoundToInt (panel.anchorMin.x));
					}
				} else if (timeDifference > 0.1f) {
					OnPanelButtonClicked (2 - Mathf.RoundToInt (panel.anchorMin.x));
				}
				oldDiffX = 0.0f;
				break;
		}
	}

	public void UpdateCoinText () {
		// Reads the shown number back from the label, so the label must hold a plain integer.
		float shownCoin = Convert.ToInt32 (coinText.text);
		float goldCoin = GameManager.GetCoin ();
		float coinDifference = goldCoin - shownCoin;
		if (coinDifference > 0) {
			StartCoroutine (CoinTextIncreaseAnimation (goldCoin, shownCoin));
		} else {
			StartCoroutine (CoinTextDecreaseAnimation (goldCoin, shownCoin));
		}
	}

	private IEnumerator CoinTextDecreaseAnimation (float current, float previous) {
		// Steps one fiftieth of the gap per frame, e.g. from 350 to 100 it falls by 5 each frame;
		// it is also used when the values are equal, where it only writes the final value.
		float decreaseAmount = (current - previous) / 50.0f;
		while (current < previous) {
			previous += decreaseAmount;
			if (previous < current) {
				previous = current;
			}
			coinText.text = ((int)previous).ToString ();
			yield return null;
		}
		coinText.text = ((int)current).ToString ();
	}

	private IEnumerator CoinTextIncreaseAnimation (float current, float previous) {
		float increaseAmount = (current - previous) / 50.0f;
		while (current > previous) {
			previous += increaseAmount;
			if (previous > current) {
				previous = current;
			}
			coinText.text = ((int)previous).ToString ();
			yield return null;
		}
		coinText.text = ((int)current).ToString ();
	}

	public void ShowVideoAd () {
		sceneManager.ShowVideoAd ();
	}

	public void VideoAdCompleted () {
		// A finished video ad pays 250 coins.
		GameManager.IncreaseCoinBy (250);
		UpdateCoinText ();
	}

	private IEnumerator DisplayAd () {
		// When no ad is ready, a new one is requested and given two seconds to load before it is
		// shown; otherwise the ad is skipped for this visit.
		if (GameManager.interstitial != null && GameManager.interstitial.IsLoaded ()) {
			GameManager.interstitial.OnAdClosed += LoadNewAd;
			GameManager.interstitial.OnAdFailedToLoad += LoadNewAd;
			GameManager.interstitial.Show ();
		} else {
			if (GameManager.interstitial != null) {
				GameManager.interstitial.Destroy ();
			}
			GameManager.interstitial = new InterstitialAd ("YOUR_INTERSTITIAL_AD_UNIT_ID");
			AdRequest request = new AdRequest.Builder ().Build ();
			GameManager.interstitial.LoadAd (request);
			yield return new WaitForSeconds (2.0f);
			if (GameManager.interstitial.IsLoaded ()) {
				GameManager.interstitial.OnAdClosed += LoadNewAd;
				GameManager.interstitial.OnAdFailedToLoad += LoadNewAd;
				GameManager.interstitial.Show ();
			}
		}
	}

	private void LoadNewAd (object sender, EventArgs args) {
		// Detaches from the old instance before destroying it, so the next ad's events do not also
		// reach the destroyed one.
		GameManager.interstitial.OnAdClosed -= LoadNewAd;
		GameManager.interstitial.OnAdFailedToLoad -= LoadNewAd;
		GameManager.interstitial.Destroy ();
		GameManager.interstitial = new InterstitialAd ("YOUR_INTERSTITIAL_AD_UNIT_ID");
		AdRequest request = new AdRequest.Builder ().Build ();
		GameManager.interstitial.LoadAd (request);
	}

	public void SetMissionButtonColor (bool rewardClaimable) {
		if (rewardClaimable) {
			// The mission tab label turns red while a reward is waiting and white otherwise.
			panelButtons [(int)MENU_TYPE.MISSION].transform.GetChild (0).GetComponent<Text> ().color = new Color (1, 0, 0);
		} else {
			panelButtons [(int)MENU_TYPE.MISSION].transform.GetChild (0).GetComponent<Text> ().color = new Color (1, 1, 1);
		}
	}

	enum MENU_TYPE {
		PURCHASE,
		UPGRADE,
		SCORE,
		CHARACTER,
		MISSION,
		SETTINGS
	}
}
