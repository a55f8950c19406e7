// Stand-in for the Unity engine's audio: AudioClip and AudioSource, which report what they are asked to play.
namespace UnityEngine {

	public class AudioClip : Object {
		internal AudioClip(string name) { this.name = name; }
	}

	/// <summary>Plays nothing: reports "Audio: play|stop|pause|resume NAME". A clip played (not one-shot) stays playing until stopped.</summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;

		private bool mPlaying, mPaused;

		public bool isPlaying { get { return mPlaying; } }

		public void Play() {
			mPaused = false;
			mPlaying = clip != null;
			if (clip != null) Engine.Report("Audio: play " + clip.name + (loop ? " (loop)" : ""));
		}

		public void PlayOneShot(AudioClip clip) {
			if (clip != null) Engine.Report("Audio: play " + clip.name);
		}

		/// <summary>Reports only when something was playing or paused.</summary>
		public void Stop() {
			if (mPlaying || mPaused) Report("stop");
			mPlaying = mPaused = false;
		}

		public void Pause() {
			if (!mPlaying) return;
			mPlaying = false;
			mPaused = true;
			Report("pause");
		}

		public void UnPause() {
			if (!mPaused) return;
			mPaused = false;
			mPlaying = true;
			Report("resume");
		}

		private void Report(string what) { if (clip != null) Engine.Report("Audio: " + what + " " + clip.name); }
	}
}
