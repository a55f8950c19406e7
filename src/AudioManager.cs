using UnityEngine;

/// <summary>
/// The game's sounds: the general popup and button sounds, the background music of each screen
/// and the pipe sounds of screens 10-27, loaded from Resources/Sounds. Nothing plays while the
/// player has sound off.
/// </summary>
public class AudioManager : Singleton<AudioManager> {

	protected AudioManager() {}

	// general sounds (clip names in Resources/Sounds)
	public const string Sound_general_popin				= "general_popin";
	public const string Sound_general_popout			= "general_popout";
	public const string Sound_general_button_click		= "general_button_click";

	// the sounds of the pipe animations of screens 10-27 (their screen scripts play them)
	private static string[] PIPES_SOUNDS = { "pipes_water", "pipes_steam" };

	private AudioSource mMusicSource;
	private AudioSource mSoundsSource;

	private bool mMusicPlaying;
	private bool mMusicPaused;
	private bool mSoundsPaused;

	private AudioClip[] mPipesClips;


	void Awake () {
		mMusicSource = gameObject.AddComponent<AudioSource>();
		mMusicSource.loop = true;

		mSoundsSource = gameObject.AddComponent<AudioSource>();
	}

	/// <summary>
	/// Plays a general sound (Sound_general_...) once.
	/// </summary>
	public void PlayGeneralSound(string soundName) {
		if (!SoundsEnabled()) {
			return;
		}

		AudioClip clip = LoadClip(soundName);
		if (clip != null) {
			mSoundsSource.PlayOneShot(clip);
		}
	}

	/// <summary>
	/// Loops the music of that screen (-1: the current screen). Music already playing goes on.
	/// </summary>
	public void PlayBackgroundMusicScreen(int screenIndex) {
		if (screenIndex == -1) {
			screenIndex = Singleton<ScreensManager>.Instance.currentScreen;
		}

		if (!SoundsEnabled()) {
			return;
		}

		AudioClip clip = GetMusicClip(GetScreenMusicName(screenIndex));
		if (clip == null) {
			return;
		}

		if (mMusicPlaying && mMusicSource.clip == clip) {
			return;
		}

		StopBackgroundMusic();

		mMusicSource.clip = clip;
		mMusicSource.loop = true;
		mMusicSource.Play();
		mMusicPlaying = true;
	}

	/// <summary>
	/// Readies the current screen's sounds: its music is loaded and started, unless the music
	/// playing is kept.
	/// </summary>
	public void PrepareAudioForScreen(bool keepBackgroundMusic) {
		int screenIndex = Singleton<ScreensManager>.Instance.currentScreen;
		GetMusicClip(GetScreenMusicName(screenIndex));

		if (!keepBackgroundMusic) {
			PlayBackgroundMusicScreen(screenIndex);
		}
	}

	public void StopBackgroundMusic() {
		if (mMusicPlaying) {
			mMusicSource.Stop();
		}
		mMusicPlaying = false;
		mMusicPaused = false;
	}

	/// <summary>
	/// Stops the sounds playing, but not the background music.
	/// </summary>
	public void StopAllSound() {
		if (mSoundsSource.isPlaying || mSoundsPaused) {
			mSoundsSource.Stop();
		}
		mSoundsPaused = false;
	}

	public void PauseAllSounds() {
		if (mMusicPlaying && !mMusicPaused) {
			mMusicSource.Pause();
			mMusicPaused = true;
		}

		if (mSoundsSource.isPlaying) {
			mSoundsSource.Pause();
			mSoundsPaused = true;
		}
	}

	/// <summary>
	/// Resumes what PauseAllSounds paused; with sound turned off meanwhile, it is stopped instead.
	/// </summary>
	public void ContinueAllSounds() {
		if (!SoundsEnabled()) {
			StopBackgroundMusic();
			StopAllSound();
			return;
		}

		if (mMusicPaused) {
			mMusicSource.UnPause();
			mMusicPaused = false;
		}

		if (mSoundsPaused) {
			mSoundsSource.UnPause();
			mSoundsPaused = false;
		}
	}

	/// <summary>
	/// Loads the pipe sounds once, for screens 10-27.
	/// </summary>
	public void PreparePipesAudio() {
		if (mPipesClips != null) {
			return;
		}

		Debug.Log("Loading pipes audio");
		mPipesClips = new AudioClip[PIPES_SOUNDS.Length];
		for (int i = 0; i < PIPES_SOUNDS.Length; i++) {
			mPipesClips[i] = LoadClip(PIPES_SOUNDS[i]);
		}
	}

	public void UnLoadPipesAudio() {
		if (mPipesClips == null) {
			return;
		}

		Debug.Log("Unloading pipes audio");
		for (int i = 0; i < mPipesClips.Length; i++) {
			if (mPipesClips[i] != null) {
				Resources.UnloadAsset(mPipesClips[i]);
			}
		}
		mPipesClips = null;
	}


	private bool SoundsEnabled() {
		PlayerData data = Singleton<GameManager>.Instance.playerData;
		return data == null || data.general.mSoundsEnabled;
	}

	private AudioClip GetMusicClip(string musicName) {
		if (musicName == null) {
			return null;
		}

		// Resources.Load gives the clip already loaded, so a clip compares equal to the one playing.
		return LoadClip(musicName);
	}

	private AudioClip LoadClip(string clipName) {
		AudioClip clip = Resources.Load<AudioClip>("Sounds/" + clipName);
		if (clip == null) {
			Debug.LogWarning("Sound not found: " + clipName);
		}
		return clip;
	}

	/// <summary>
	/// One music a scene, the opening screen and the intro movie of Scene1 each their own; null for
	/// no screen.
	/// </summary>
	private static string GetScreenMusicName(int screenIndex) {
		if (screenIndex == 0) {
			return "music_opening";
		} else if (screenIndex == 1) {
			return "music_intro";
		} else if (screenIndex >= 2 && screenIndex <= 3) {
			return "music_scene2";
		} else if (screenIndex >= 4 && screenIndex <= 5) {
			return "music_scene3";
		} else if (screenIndex >= 6 && screenIndex <= 7) {
			return "music_scene4";
		} else if (screenIndex >= 8 && screenIndex <= 9) {
			return "music_scene5";
		} else if (screenIndex >= 10 && screenIndex <= 16) {
			return "music_scene6";
		} else if (screenIndex >= 17 && screenIndex <= 27) {
			return "music_scene7";
		} else if (screenIndex >= 28 && screenIndex <= 33) {
			return "music_scene8";
		} else if (screenIndex >= 34 && screenIndex <= 36) {
			return "music_scene9";
		}
		return null;
	}
}
