// Stand-in for the Unity engine's audio clips, sources, listener and settings (plain, no drawing/physics/sound output).

namespace UnityEngine
{
	public partial class AudioClip : Object
	{
		private float mLength;

		public AudioClip()
		{
		}

		public static AudioClip Create(string name, float lengthSeconds)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.mLength = lengthSeconds;
			return clip;
		}

		public float length { get { return mLength; } set { mLength = value; } }
	}

	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1
	}

	public partial class AudioSettings
	{
		public static double dspTime
		{
			get { return (double)Time.realtimeSinceStartup; }
		}
	}

	public partial class AudioListener : Behaviour
	{
		public AudioListener()
		{
		}
	}

	// Plays nothing: it only keeps time. Play starts at `time` and runs in game time until the clip's
	// length (or a scheduled end) has passed; a looping source keeps playing until stopped.
	public partial class AudioSource : Behaviour
	{
		private AudioClip mClip;
		private float mVolume = 1f;
		private bool mLoop;
		private bool mPlayOnAwake = true;
		private float mPanStereo;
		private float mSpatialBlend;
		private float mMaxDistance = 500f;
		private float mDopplerLevel = 1f;
		private AudioRolloffMode mRolloffMode = AudioRolloffMode.Logarithmic;

		private bool mStarted;
		private float mStartGameTime;
		private float mStartOffset;
		private float mNextStart;
		private bool mHasScheduledEnd;
		private float mScheduledEndGameTime;

		public AudioSource()
		{
		}

		// A new clip stops the one playing.
		public AudioClip clip
		{
			get { return mClip; }
			set
			{
				if (value != mClip)
					Stop();
				mClip = value;
			}
		}

		public float volume { get { return mVolume; } set { mVolume = Mathf.Clamp01(value); } }
		public bool loop { get { return mLoop; } set { mLoop = value; } }
		public bool playOnAwake { get { return mPlayOnAwake; } set { mPlayOnAwake = value; } }
		public float panStereo { get { return mPanStereo; } set { mPanStereo = value; } }
		public float spatialBlend { get { return mSpatialBlend; } set { mSpatialBlend = value; } }
		public float maxDistance { get { return mMaxDistance; } set { mMaxDistance = value; } }
		public float dopplerLevel { get { return mDopplerLevel; } set { mDopplerLevel = value; } }
		public AudioRolloffMode rolloffMode { get { return mRolloffMode; } set { mRolloffMode = value; } }

		public bool isPlaying
		{
			get
			{
				if (!mStarted || mClip == null)
					return false;
				if (mHasScheduledEnd && Time.time >= mScheduledEndGameTime)
					return false;
				if (!mLoop && mStartOffset + (Time.time - mStartGameTime) >= mClip.length)
					return false;
				return true;
			}
		}

		// Playback position in seconds; set while stopped, it is where the next Play starts.
		public float time
		{
			get
			{
				if (!isPlaying)
					return mNextStart;
				float position = mStartOffset + (Time.time - mStartGameTime);
				if (mLoop && mClip.length > 0f)
					position = Mathf.Repeat(position, mClip.length);
				return position;
			}
			set
			{
				mNextStart = value;
				if (isPlaying)
				{
					mStartOffset = value;
					mStartGameTime = Time.time;
				}
			}
		}

		public void Play()
		{
			if (mClip == null)
				return;
			mStartOffset = mNextStart;
			mNextStart = 0f;
			mStartGameTime = Time.time;
			mHasScheduledEnd = false;
			mStarted = true;
		}

		public void Stop()
		{
			mStarted = false;
			mNextStart = 0f;
			mHasScheduledEnd = false;
		}

		public void Pause()
		{
			float position = time;
			mStarted = false;
			mNextStart = position;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		// The end is given on the dsp clock; it is kept as the matching moment of game time.
		public void SetScheduledEndTime(double time)
		{
			mHasScheduledEnd = true;
			mScheduledEndGameTime = Time.time + (float)(time - AudioSettings.dspTime);
		}
	}
}
