/*
 * Drives a puppet's eyelids, body and head from keyframe tracks on a coroutine. Startup stores the
 * body parts that ApplyKeyframe reads, so it must come before PlayKeyframes. PlayKeyframes
 * restarts KeyframesCoroutine, which picks a frame from elapsed time and passes it to
 * ApplyKeyframe.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Base of the scripts that animate a cinematic puppet: Startup hands it the puppet's body parts,
/// Play keeps the parameters and the end callback for the script, and PlayKeyframes moves the
/// eyelids, head and body along keyframe tracks, one keyframe per frame of a sprite's clip.
/// </summary>
public class CustomCinematicAnimation : MonoBehaviour
{
	public delegate void EndCallback();

	protected CinematicInterface.BodyParts mBodyParts;
	protected CinematicInterface.PlayParameters mParameters;
	protected EndCallback mvCallback;

	/// <summary>
	/// Bundles the three arguments, because the string overload of StartCoroutine passes only one
	/// object.
	/// </summary>
	private class KeyframeRun
	{
		public CinematicInterface.KeyframeData mData;
		public tk2dAnimatedSprite mSprite;
		public bool mReversed;
	}

	public void Startup(CinematicInterface.BodyParts bodyParts)
	{
		mBodyParts = bodyParts;
	}

	public virtual void Play(CinematicInterface.PlayParameters parameters, EndCallback callback)
	{
		mParameters = parameters;
		mvCallback = callback;
	}

	public virtual CinematicInterface.KeyframeData GetKeyframeData()
	{
		return null;
	}

	public virtual void SetKeyframeData(CinematicInterface.KeyframeData data)
	{
	}

	/// <summary>
	/// Plays the tracks at the fps of the sprite's current clip (30 without one), last keyframe
	/// first when reversed; replaces tracks already playing.
	/// </summary>
	protected void PlayKeyframes(CinematicInterface.KeyframeData data, tk2dAnimatedSprite sprite, bool reversed)
	{
		if (data == null)
		{
			return;
		}

		KeyframeRun run = new KeyframeRun();
		run.mData = data;
		run.mSprite = sprite;
		run.mReversed = reversed;

		// Stopping by name ends a run started by name, so two runs never drive the same transforms
		// at once.
		StopCoroutine("KeyframesCoroutine");
		StartCoroutine("KeyframesCoroutine", run);
	}

	private IEnumerator KeyframesCoroutine(KeyframeRun run)
	{
		CinematicInterface.KeyframeData data = run.mData;
		float fps = (run.mSprite != null && run.mSprite.CurrentClip != null && run.mSprite.CurrentClip.fps > 0.0f) ? run.mSprite.CurrentClip.fps : 30.0f;
		// The run lasts as long as the longest track; shorter tracks hold their last keyframe,
		// because Index clamps the frame.
		int length = Mathf.Max(Mathf.Max(Length(data.eyelidsKeyframes), Length(data.bodyRotationKeyframes)),
			Mathf.Max(Length(data.headRotationKeyframes), Length(data.headPositionKeyframes)));
		float start = Time.time;

		int frame = 0;
		while (frame < length)
		{
			ApplyKeyframe(data, frame, run.mReversed);
			yield return null;
			// The frame comes from elapsed time rather than a count, so slow frames skip
			// keyframes: at 12 fps, 0.25 s after start gives frame 3.
			frame = (int)((Time.time - start) * fps);
		}

		// Time usually jumps past the end, so the last keyframe is applied here to land the pose
		// exactly.
		if (length > 0)
		{
			ApplyKeyframe(data, length - 1, run.mReversed);
		}
	}

	private void ApplyKeyframe(CinematicInterface.KeyframeData data, int frame, bool reversed)
	{
		if (data.eyelidsKeyframes != null && data.eyelidsKeyframes.Length > 0 && mBodyParts.mEyelidControl != null)
		{
			Vector2 eyelids = data.eyelidsKeyframes[Index(data.eyelidsKeyframes.Length, frame, reversed)];
			mBodyParts.mEyelidControl.SetTopEyelid(eyelids.x);
			mBodyParts.mEyelidControl.SetBottomEyelid(eyelids.y);
		}

		if (data.bodyRotationKeyframes != null && data.bodyRotationKeyframes.Length > 0 && mBodyParts.mBody != null)
		{
			SetRotation(mBodyParts.mBody, data.bodyRotationKeyframes[Index(data.bodyRotationKeyframes.Length, frame, reversed)]);
		}

		// Head tracks need the head controller; the eyelid and body tracks are already applied by
		// this point.
		if (mBodyParts.mHeadController == null)
		{
			return;
		}

		Transform head = mBodyParts.mHeadController.transform;
		if (data.headRotationKeyframes != null && data.headRotationKeyframes.Length > 0)
		{
			SetRotation(head, data.headRotationKeyframes[Index(data.headRotationKeyframes.Length, frame, reversed)]);
		}

		if (data.headPositionKeyframes != null && data.headPositionKeyframes.Length > 0)
		{
			Vector2 position = data.headPositionKeyframes[Index(data.headPositionKeyframes.Length, frame, reversed)];
			head.localPosition = new Vector3(position.x, position.y, head.localPosition.z);
		}
	}

	/// <summary>
	/// Reversed runs read tracks from the end: with length 5 and frame 7, min gives 4, and reversed
	/// gives 0.
	/// </summary>
	private static int Index(int length, int frame, bool reversed)
	{
		int index = Mathf.Min(frame, length - 1);
		return reversed ? length - 1 - index : index;
	}

	private static int Length(System.Array track)
	{
		return track == null ? 0 : track.Length;
	}

	private static void SetRotation(Transform target, float angle)
	{
		// Only the z angle is replaced; x and y keep their current values.
		Vector3 rotation = target.localRotation.eulerAngles;
		target.localRotation = Quaternion.Euler(rotation.x, rotation.y, angle);
	}
}
