// Stands in for the GAF animation plugin (GAF.Core.GAFBakedMovieClip): a named sequence plays for one second of game time, then stops.
using System;
using System.Collections.Generic;
using UnityEngine;
using GAFInternal.Core;

namespace GAFInternal.Core
{
	public interface IGAFMovieClip
	{
		uint getCurrentSequenceIndex();
		string sequenceIndexToName(uint index);
	}
}

// Only imported by the scripts; nothing in them is used.
namespace GAF.Assets { static class Placeholder { } }
namespace GAF.MovieClips { static class Placeholder { } }

namespace GAF.Core
{
	public class GAFBakedMovieClip : MonoBehaviour, IGAFMovieClip
	{
		const float SEQUENCE_LENGTH = 1f;

		public event Action<IGAFMovieClip> on_stop_play;

		readonly List<string> mSequences = new List<string>();
		uint mCurrentSequence;
		float mTimeLeft;
		bool mPlaying;

		// Plays the sequence whatever the flag; a new sequence restarts the clock.
		public void setSequence(string sequenceName, bool playImmediately = false)
		{
			int index = mSequences.IndexOf(sequenceName);
			if (index < 0)
			{
				index = mSequences.Count;
				mSequences.Add(sequenceName);
			}
			mCurrentSequence = (uint)index;
			mTimeLeft = SEQUENCE_LENGTH;
			mPlaying = true;
		}

		public uint getCurrentSequenceIndex()
		{
			return mCurrentSequence;
		}

		public string sequenceIndexToName(uint index)
		{
			return index < mSequences.Count ? mSequences[(int)index] : null;
		}

		void Update()
		{
			if (!mPlaying)
				return;
			mTimeLeft -= Time.deltaTime;
			// The margin absorbs float rounding, so 30 frames of 1/30 s make the second.
			if (mTimeLeft > 0.0001f)
				return;
			// Stopped before the event, so a handler may start the next sequence.
			mPlaying = false;
			if (on_stop_play != null)
				on_stop_play(this);
		}
	}
}
