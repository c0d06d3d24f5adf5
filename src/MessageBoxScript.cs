/*
 * Sets up a popup that either says there are not enough coins, with one OK button, or asks a
 * yes/no question, which is either the rating prompt or an offer that leads to the purchase page.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBoxScript : MonoBehaviour {

	public Button yesButton;
	public Button noButton;
	public Text messageText;

	public void Init (MenuScreenScript menuScreenScript, bool askRate = false) {
		// Resets scale, position and size after the caller reparents it to the canvas, so the box
		// fills its parent.
		transform.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
		transform.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);
		transform.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0, 0);

		noButton.onClick.AddListener (() => OnNoButtonClicked ());

		// A null menu script selects the not-enough-coins form: the yes button is removed and the
		// no button is centred and relabelled OK.
		if (menuScreenScript == null) {
			messageText.text = "NOT ENOUGH COINS";
			Destroy (yesButton.gameObject);
			noButton.GetComponent<RectTransform> ().anchorMin = new Vector2 (0.5f, 0.25f);
			noButton.GetComponent<RectTransform> ().anchorMax = new Vector2 (0.5f, 0.25f);
			noButton.transform.GetChild (0).GetComponent<Text> ().text = "OK";
		} else {
			yesButton.onClick.AddListener (() => OnYesButtonClicked (menuScreenScript, askRate));
			if (askRate)
				messageText.text = "WOULD YOU LIKE TO RATE HOPPY RACE?";
		}
	}

	private void OnYesButtonClicked (MenuScreenScript menuScreenScript, bool askRate) {
		if (!askRate) {
			// Without askRate, yes opens panel 0, the purchase page.
			menuScreenScript.OnPanelButtonClicked (0);
		}
		else {
			Application.OpenURL ("market://details?id=com.SolteRix.HoppyRunners");
		}
		Destroy (this.gameObject);
	}

	private void OnNoButtonClicked () {
		Destroy (this.gameObject);
	}
}
