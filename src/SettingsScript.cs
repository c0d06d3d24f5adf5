/*
 * Toggles the sound and music settings from two buttons, showing ON or OFF in the Text on each
 * button's first child.
 */
using UnityEngine;
using UnityEngine.UI;
public class SettingsScript : MonoBehaviour {

	public Button soundButton;
	public Button musicButton;	
			
	void Start() {
		soundButton.onClick.AddListener(() => {OnSoundButtonClicked();});
		musicButton.onClick.AddListener(() => {OnMusicButtonClicked();});

		// The labels start from the saved settings.
		bool soundOn = GameManager.IsSoundOn();
		bool musicOn = GameManager.IsMusicOn();
		soundButton.transform.GetChild(0).GetComponent<Text>().text = soundOn ? "ON" : "OFF";
		musicButton.transform.GetChild(0).GetComponent<Text>().text = musicOn ? "ON" : "OFF";
	}

	private void OnSoundButtonClicked() {
		// InvertSoundOn returns the new state, which the label then shows.
		bool soundOn = GameManager.InvertSoundOn();
		soundButton.transform.GetChild(0).GetComponent<Text>().text = soundOn ? "ON" : "OFF";
	}

	private void OnMusicButtonClicked() {
		bool musicOn = GameManager.InvertMusicOn();
		musicButton.transform.GetChild(0).GetComponent<Text>().text = musicOn ? "ON" : "OFF";
		// Music starts or stops right away through the AudioSource on the object tagged Music.
		if (musicOn) {
			GameObject.FindWithTag("Music").GetComponent<AudioSource>().Play();
		} else {
			GameObject.FindWithTag("Music").GetComponent<AudioSource>().Stop();
		}
	}	
}
