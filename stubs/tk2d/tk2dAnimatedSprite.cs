// Stand-in for 2D Toolkit 1.x tk2dAnimatedSprite: plays the clips of its library at their fps as frames pass, calling the event and complete delegates.
using UnityEngine;

public class tk2dAnimatedSprite : tk2dSprite
{
	public tk2dSpriteAnimation anim;
	public int clipId = 0;

	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);
	public AnimationCompleteDelegate animationCompleteDelegate;

	public delegate void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum);
	public AnimationEventDelegate animationEventDelegate;

	private tk2dSpriteAnimationClip mCurrentClip = null;
	// Clip time counted in frames, as 2D Toolkit does.
	private float mClipTime = 0.0f;
	private float mClipFps = -1.0f;
	// Frames entered since the clip started, before wrapping.
	private int mFrameCount = -1;
	private bool mPlaying = false;
	// Changes on every Play and Stop, so a delegate that restarts or stops the sprite ends the
	// frame step in progress.
	private int mPlayCount = 0;

	public bool Playing
	{
		get { return mPlaying; }
	}

	public tk2dSpriteAnimationClip CurrentClip
	{
		get { return mCurrentClip; }
	}

	public float ClipFps
	{
		get { return mClipFps; }
	}

	public float ClipTimeSeconds
	{
		get { return mClipFps > 0.0f ? mClipTime / mClipFps : 0.0f; }
	}

	public int GetClipIdByName(string name)
	{
		if (anim == null)
		{
			return -1;
		}
		return anim.GetClipIdByName(name);
	}

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		int id = GetClipIdByName(name);
		if (id < 0)
		{
			return null;
		}
		return anim.clips[id];
	}

	public void Play()
	{
		Play(clipId, 0.0f);
	}

	public void Play(float clipStartTime)
	{
		Play(clipId, clipStartTime);
	}

	public void Play(int id)
	{
		Play(id, 0.0f);
	}

	/// <summary>
	/// A name that is not in the library stops the sprite and plays nothing.
	/// </summary>
	public void Play(string name)
	{
		int id = GetClipIdByName(name);
		if (id < 0)
		{
			Debug.LogWarning("tk2dAnimatedSprite: no clip named \"" + name + "\" in the library");
			Stop();
			return;
		}
		Play(id, 0.0f);
	}

	/// <summary>
	/// Starts the clip at clipStartTime seconds and shows that frame at once (calling its event);
	/// a Single clip, or one without frames, shows its first frame and does not play.
	/// </summary>
	private void Play(int id, float clipStartTime)
	{
		if (anim == null || anim.clips == null || id < 0 || id >= anim.clips.Length || anim.clips[id] == null)
		{
			Debug.LogWarning("tk2dAnimatedSprite: no clip with id " + id + " in the library");
			Stop();
			return;
		}

		tk2dSpriteAnimationClip clip = anim.clips[id];
		clipId = id;
		mCurrentClip = clip;
		mClipFps = clip.fps;
		mPlayCount++;

		if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single || clip.frames == null || clip.frames.Length == 0)
		{
			mPlaying = false;
			mClipTime = 0.0f;
			mFrameCount = 0;
			if (clip.frames != null && clip.frames.Length > 0)
			{
				EnterFrame(clip, 0);
			}
			return;
		}

		mPlaying = true;
		mClipTime = clipStartTime * mClipFps;
		mFrameCount = (int)mClipTime - 1;
		Advance((int)mClipTime);
	}

	public void Stop()
	{
		mPlaying = false;
		mPlayCount++;
	}

	/// <summary>
	/// Shows frame currFrame (wrapped to the clip's length) of the current clip, calling its event,
	/// and carries on from there if the clip plays. Without a current clip the library's clip
	/// clipId is used; with none, nothing happens.
	/// </summary>
	public void SetFrame(int currFrame)
	{
		if (mCurrentClip == null)
		{
			if (anim == null || anim.clips == null || clipId < 0 || clipId >= anim.clips.Length)
			{
				return;
			}
			mCurrentClip = anim.clips[clipId];
			if (mCurrentClip != null)
			{
				mClipFps = mCurrentClip.fps;
			}
		}
		if (mCurrentClip == null || mCurrentClip.frames == null || mCurrentClip.frames.Length == 0)
		{
			return;
		}

		int frame = currFrame % mCurrentClip.frames.Length;
		mClipTime = frame;
		mFrameCount = frame;
		EnterFrame(mCurrentClip, frame);
	}

	void Update()
	{
		if (!mPlaying || mCurrentClip == null)
		{
			return;
		}

		mClipTime += Time.deltaTime * mClipFps;
		Advance((int)mClipTime);
	}

	/// <summary>
	/// Enters every frame from the last one entered up to frame count target, wrapping as the clip's
	/// wrap mode says; a Once clip that passes its last frame stops and calls the complete delegate.
	/// </summary>
	private void Advance(int target)
	{
		int playCount = mPlayCount;
		tk2dSpriteAnimationClip clip = mCurrentClip;
		int length = clip.frames.Length;

		while (mFrameCount < target)
		{
			mFrameCount++;
			int frame;
			if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once)
			{
				if (mFrameCount >= length)
				{
					mFrameCount = length - 1;
					mPlaying = false;
					if (animationCompleteDelegate != null)
					{
						animationCompleteDelegate(this, clipId);
					}
					return;
				}
				frame = mFrameCount;
			}
			else
			{
				frame = WrapFrame(clip, mFrameCount);
			}

			EnterFrame(clip, frame);
			if (playCount != mPlayCount)
			{
				return;
			}
		}
	}

	private static int WrapFrame(tk2dSpriteAnimationClip clip, int count)
	{
		int length = clip.frames.Length;
		switch (clip.wrapMode)
		{
			case tk2dSpriteAnimationClip.WrapMode.LoopSection:
				int loopStart = Mathf.Clamp(clip.loopStart, 0, length - 1);
				if (count < loopStart)
				{
					return count;
				}
				return loopStart + (count - loopStart) % (length - loopStart);

			case tk2dSpriteAnimationClip.WrapMode.PingPong:
				int period = 2 * length - 2;
				if (period <= 0)
				{
					return 0;
				}
				int pos = count % period;
				return pos < length ? pos : period - pos;

			default:
				return count % length;
		}
	}

	private void EnterFrame(tk2dSpriteAnimationClip clip, int frameIndex)
	{
		tk2dSpriteAnimationFrame frame = clip.frames[frameIndex];
		if (frame == null)
		{
			return;
		}

		SwitchCollectionAndSprite(frame.spriteCollection, frame.spriteId);
		if ((frame.triggerEvent || !string.IsNullOrEmpty(frame.eventInfo)) && animationEventDelegate != null)
		{
			animationEventDelegate(this, clip, frame, frameIndex);
		}
	}
}
