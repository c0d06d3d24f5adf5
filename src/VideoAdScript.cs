/*
 * Shows a Unity Ads video and reports completion to whichever screen is linked, menuScreenScript
 * first, then gameScene; SceneManager sets and clears these links.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class VideoAdScript : MonoBehaviour {
	
	public GameScene gameScene;
	public MenuScreenScript menuScreenScript;
	
	void Start() {
		// The second argument turns on test mode.
		Advertisement.Initialize("YOUR_ADS_GAME_ID", true);
	}

	public void ShowAd() {
		StartCoroutine(PrepareAdUnity());
	}

	/// <summary>
	/// Tries to show the ad at once, waits one second and tries once more, then gives up without
	/// notice.
	/// </summary>
	IEnumerator PrepareAdUnity() {
		if (Advertisement.IsReady()) {
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show(string.Empty, options);
			yield break;
		} else {
			yield return new WaitForSeconds(1);
			if (Advertisement.IsReady()) {
				var options = new ShowOptions { resultCallback = HandleShowResult };
				Advertisement.Show(string.Empty, options);
				yield break;
			} else {
				yield break;
			}
		}
	}
	
	void HandleShowResult (ShowResult result)
	{
		// Finished and Skipped both count as completed; Failed does nothing.
		switch (result)
		{
		case ShowResult.Finished:
			if (menuScreenScript != null) {
				menuScreenScript.VideoAdCompleted();
			} else if (gameScene != null) {
				gameScene.VideoAdCompleted();
			}
			break;
		case ShowResult.Skipped:
			if (menuScreenScript != null) {
				menuScreenScript.VideoAdCompleted();
			} else if (gameScene != null) {
				gameScene.VideoAdCompleted();
			}
			break;
		case ShowResult.Failed:
			break;
		}
	}
}
