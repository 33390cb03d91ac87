using UnityEngine;
using System.Collections;

/// <summary>
/// Talking body of a character (one facing front, one facing back): shown while the character
/// talks, it speaks through its face, plays named poses on its arms (or its own sprite) with a
/// callback, and turns to the left or right. Optional clips play when it is shown and hidden.
/// </summary>
public class BodyExpression : MonoBehaviour
{
	public delegate void CustomPoseCallback();

	public string mActivateAnimation = string.Empty;
	public string mDeactivateAnimation = string.Empty;
	/// <summary>
	/// Poses one of which plays, at random, each time the body starts speaking, unless locked.
	/// </summary>
	public string[] mAutoPoses;

	private FacialExpression mvFace;
	private MouthControl mvMouth;
	private PupilControl mvPupils;
	private ArmsControl mvArms;
	private tk2dAnimatedSprite mvSprite;
	private bool mvAutoPoseLocked = false;
	private CustomPoseCallback mvPoseCallback;
	private CustomPoseCallback mvActiveCallback;
	private bool mvSwitchingOn;
	private int mvSwitchCount = 0;

	public void Startup()
	{
		mvFace = GetComponentInChildren<FacialExpression>();
		mvMouth = GetComponentInChildren<MouthControl>();
		mvPupils = GetComponentInChildren<PupilControl>();
		mvArms = GetComponentInChildren<ArmsControl>();
		mvSprite = GetComponent<tk2dAnimatedSprite>();

		if (mvFace != null)
		{
			mvFace.Startup();
		}
		else if (mvMouth != null)
		{
			mvMouth.Startup();
		}

		if (mvPupils != null)
		{
			mvPupils.Startup();
		}

		if (mvArms != null)
		{
			mvArms.Startup();
		}
	}

	public MouthControl GetMouth()
	{
		return mvMouth;
	}

	public PupilControl GetPupils()
	{
		return mvPupils;
	}

	/// <summary>
	/// Shows or hides the body. The callback runs once it is up or down: after the show or hide
	/// clip when the body's sprite has one, on the next frame without one, at once when immediate.
	/// </summary>
	public void SetActive(bool active, CustomPoseCallback callback, bool immediate = false)
	{
		string clipName = active ? mActivateAnimation : mDeactivateAnimation;
		mvSwitchCount++;

		if (active)
		{
			gameObject.SetActive(true);
		}

		if (!immediate && mvSprite != null && clipName.Length > 0 && mvSprite.GetClipIdByName(clipName) >= 0)
		{
			mvActiveCallback = callback;
			mvSwitchingOn = active;
			mvSprite.animationCompleteDelegate = SwitchClipComplete;
			mvSprite.Play(clipName);
			return;
		}

		if (immediate || !gameObject.activeInHierarchy)
		{
			FinishSwitch(active, callback);
			return;
		}

		StartCoroutine(FinishSwitchNextFrame(active, callback, mvSwitchCount));
	}

	private IEnumerator FinishSwitchNextFrame(bool active, CustomPoseCallback callback, int switchCount)
	{
		yield return null;

		if (switchCount == mvSwitchCount)
		{
			FinishSwitch(active, callback);
		}
	}

	private void SwitchClipComplete(tk2dAnimatedSprite sprite, int clipId)
	{
		mvSprite.animationCompleteDelegate = null;
		mvSwitchCount++;
		CustomPoseCallback callback = mvActiveCallback;
		mvActiveCallback = null;
		FinishSwitch(mvSwitchingOn, callback);
	}

	private void FinishSwitch(bool active, CustomPoseCallback callback)
	{
		if (!active)
		{
			Cancel();
			gameObject.SetActive(false);
		}

		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// As with the other sprites of the character, the left-facing directions mirror the art
	/// (negative x scale).
	/// </summary>
	public void SetDirection(CharacterAnimationManager.LookDirection direction)
	{
		bool left = direction == CharacterAnimationManager.LookDirection.FRONT_LEFT || direction == CharacterAnimationManager.LookDirection.BACK_LEFT;
		Vector3 scale = transform.localScale;
		scale.x = left ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
		transform.localScale = scale;
	}

	public void Speak(AudioClipInterface clip, FacialExpression.Expressions expression)
	{
		if (mvFace != null)
		{
			mvFace.SetExpression(expression);
			mvFace.SendMouthAudio(clip);
		}
		else if (mvMouth != null)
		{
			mvMouth.SetExpression(expression);
			mvMouth.PlaySound(clip, null);
		}

		if (!mvAutoPoseLocked && mAutoPoses != null && mAutoPoses.Length > 0)
		{
			PlayCustomPose(mAutoPoses[Random.Range(0, mAutoPoses.Length)]);
		}
	}

	public void Cancel()
	{
		if (mvMouth != null)
		{
			mvMouth.Cancel();
		}
	}

	public void LockAutoPose(bool locked)
	{
		mvAutoPoseLocked = locked;
	}

	public void PlayCustomPose(string pose)
	{
		PlayCustomPose(pose, null);
	}

	/// <summary>
	/// Plays the pose clip on the arms, or on the body's own sprite without arms, and calls back
	/// when it ends; a pose that can't be played calls back at once.
	/// </summary>
	public void PlayCustomPose(string pose, CustomPoseCallback callback)
	{
		mvPoseCallback = callback;

		if (mvArms != null && mvArms.mvArmsSprite != null && mvArms.mvArmsSprite.GetClipIdByName(pose) >= 0)
		{
			mvArms.Play(pose, null, PoseComplete);
			return;
		}

		if (mvSprite != null && mvSprite.GetClipIdByName(pose) >= 0)
		{
			mvSprite.animationCompleteDelegate = PoseComplete;
			mvSprite.Play(pose);
			return;
		}

		PoseComplete(null, -1);
	}

	private void PoseComplete(tk2dAnimatedSprite sprite, int clipId)
	{
		if (sprite != null)
		{
			sprite.animationCompleteDelegate = null;
		}

		CustomPoseCallback callback = mvPoseCallback;
		mvPoseCallback = null;

		if (callback != null)
		{
			callback();
		}
	}
}
