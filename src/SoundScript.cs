/*
 * Loads one BypassAudioSource per sound prefab under this object and plays them by SOUND value
 * only while sound is enabled.
 */
using AndroidAudioBypass;
using UnityEngine;

public class SoundScript : MonoBehaviour {

	/// <summary>
	/// Each value's ordinal indexes sounds, so this order must match soundFiles in LoadSounds.
	/// </summary>
	public enum SOUND{
		COIN,
		JUMP,
		FALL,
		FAST,
		PUNCH_GLOVE,
		TRAP_TILE,
		APPLE,
		BUMP,
		WATER,
		HAMBURGER,
		ICECREAM
	}

	private BypassAudioSource[] sounds;

	public void LoadSounds() {

		string[] soundFiles = {"CoinSound", "JumpSound", "FallSound", "FastSound", "PunchGloveSound", "TrapTileSound", "AppleSound", "BumpSound", "WaterSound", "HamburgerSound", "IcecreamSound"};
		sounds = new BypassAudioSource[soundFiles.Length];

		// Every source is given the manager found on the AudioManager-tagged object.
		BypassAudioManager bypassAudio = GameObject.FindWithTag("AudioManager").GetComponent<BypassAudioManager>();
		for (var i=0; i<soundFiles.Length; i++) {
			GameObject sound = (GameObject)Instantiate(Resources.Load("Sounds/"+soundFiles[i]));
			sound.transform.SetParent(transform);
			sound.GetComponent<BypassAudioSource>().m_bypassAudioManager = bypassAudio;
			sounds[i] = sound.GetComponent<BypassAudioSource>();
		}
	}

	/// <summary>
	/// Reads from sounds, which LoadSounds fills; SceneManager.Awake calls LoadSounds.
	/// </summary>
	public void PlaySound(SOUND soundType) {
		if (GameManager.IsSoundOn()) {
			sounds[(int)soundType].Play();
		}
	}

}
