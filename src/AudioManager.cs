/*
 * Plays the game's music and sound effects from one persistent instance. The first AudioManager to
 * wake becomes SharedInstance and survives scene loads, and any later copy is destroyed at once.
 * Short clips go through sfxSource with PlayOneShot, so they can overlap, while one looping
 * background track plays on musicSource.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	[SerializeField] private AudioSource musicSource;
	[SerializeField] private AudioSource sfxSource;

	[SerializeField] private AudioClip buttonClip;
	[SerializeField] private AudioClip levelButtonClip;
	[SerializeField] private AudioClip gameOverClip;
	[SerializeField] private AudioClip gameCompleteClip;
	[SerializeField] private AudioClip menuBGClip;
	[SerializeField] private AudioClip gamePlayBGClip;

	private static AudioManager _instance;

	public static AudioManager SharedInstance {
		get {
			return _instance;
		}
	}

	private void Awake() {
		if(_instance == null) {
			_instance = this;
			DontDestroyOnLoad(this.gameObject);
		} else {
			DestroyImmediate(this.gameObject);
		}
	}

	public void PlayButtonClickedSound() {
		sfxSource.PlayOneShot(buttonClip);
	}

	public void PlayLevelButtonSound() {
		sfxSource.PlayOneShot(levelButtonClip);
	}

	public void PlayGameOverSound() {
		sfxSource.PlayOneShot(gameOverClip);
	}

	public void PlayGameCompleteSound() {
		sfxSource.PlayOneShot(gameCompleteClip);
	}

	/// <summary>
	/// A volume of 0, the default, keeps the source's current volume, so these methods cannot set
	/// it to zero. Assigning the clip and calling Play restarts the track from its beginning.
	/// </summary>
	public void PlayMenuBGSound(float volume = 0) {
		if(volume != 0) {
			musicSource.volume = volume;
		}
		musicSource.clip = menuBGClip;
		musicSource.loop = true;
		musicSource.Play();
	}

	public void PlayGamePlayBGSound(float volume = 0) {
		if(volume != 0) {
			musicSource.volume = volume;
		}
		musicSource.clip = gamePlayBGClip;
		musicSource.loop = true;
		musicSource.Play();
	}

	public void PauseBGMusic() {
		musicSource.Pause();
	}

	public void StopBGMusic() {
		musicSource.Stop();
	}

}
