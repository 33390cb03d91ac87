using UnityEngine;
using System.Collections;

/// <summary>
/// Animation states of a walking character's sprite: idle, walk and talk in four directions,
/// pick-ups and one-off clips with a completion callback. Clips are named by state and by front
/// or back ("IdleFront", "WalkBack", "TalkFront", "PickupMedBack"...); the left directions play
/// the same clips mirrored (negative sprite x scale).
/// </summary>
public class CharacterAnimationManager
{
	public enum LookDirection
	{
		FRONT_LEFT,
		FRONT_RIGHT,
		BACK_LEFT,
		BACK_RIGHT
	}

	public enum EventMode
	{
		TALK_LOOK_FRONT_LEFT,
		TALK_LOOK_FRONT_RIGHT,
		TALK_LOOK_BACK_LEFT,
		TALK_LOOK_BACK_RIGHT,
		HIGH_BACK_LEFT_PICKUP,
		MED_FRONT_LEFT_PICKUP,
		MED_FRONT_RIGHT_PICKUP,
		MED_BACK_LEFT_PICKUP,
		MED_BACK_RIGHT_PICKUP,
		LOW_FRONT_LEFT_PICKUP,
		LOW_BACK_RIGHT_PICKUP
	}

	public delegate void AnimationCompleteCallback();

	protected const int kIdle = 0;
	protected const int kWalk = 1;
	protected const int kTalk = 2;
	protected const int kPickup = 3;
	protected const int kCustom = 4;

	private static string[] kStateNames = { "Idle", "Walk", "Talk" };

	public tk2dAnimatedSprite mAnimatedSprite;
	public bool mEnabled = true;

	private CharacterController2D mvController;
	private int mvState = kIdle;
	private LookDirection mvDirection = LookDirection.FRONT_LEFT;
	private AnimationCompleteCallback mvCallback;
	private int mvPlayCount = 0;

	public CharacterAnimationManager(tk2dAnimatedSprite sprite, CharacterController2D controller)
	{
		mAnimatedSprite = sprite;
		mvController = controller;
	}

	/// <summary>
	/// Called every frame by the controller: walk towards the movement direction, or stand idle
	/// facing the last direction. Pick-ups and one-off clips play to their end first.
	/// </summary>
	public void UpdateAnimation()
	{
		if (!mEnabled || mAnimatedSprite == null || mvState == kPickup || mvState == kCustom)
		{
			return;
		}

		Vector3 movement = mvController.mMovementDirection;
		if (movement.x != 0.0f || movement.y != 0.0f)
		{
			mvState = kWalk;
			mvDirection = GetDirectionFromAngle(mvController.mDirectionAngle);
		}
		else
		{
			mvState = kIdle;
		}

		PlayState();
	}

	/// <summary>
	/// Talk-look events turn the character to that direction; pick-up events play the pick-up clip,
	/// call the controller's sound callback halfway through and its pick-up callback at the end.
	/// </summary>
	public void SendEvent(EventMode mode)
	{
		switch (mode)
		{
		case EventMode.TALK_LOOK_FRONT_LEFT: mvDirection = LookDirection.FRONT_LEFT; return;
		case EventMode.TALK_LOOK_FRONT_RIGHT: mvDirection = LookDirection.FRONT_RIGHT; return;
		case EventMode.TALK_LOOK_BACK_LEFT: mvDirection = LookDirection.BACK_LEFT; return;
		case EventMode.TALK_LOOK_BACK_RIGHT: mvDirection = LookDirection.BACK_RIGHT; return;
		case EventMode.HIGH_BACK_LEFT_PICKUP: PlayPickup("High", LookDirection.BACK_LEFT); return;
		case EventMode.MED_FRONT_LEFT_PICKUP: PlayPickup("Med", LookDirection.FRONT_LEFT); return;
		case EventMode.MED_FRONT_RIGHT_PICKUP: PlayPickup("Med", LookDirection.FRONT_RIGHT); return;
		case EventMode.MED_BACK_LEFT_PICKUP: PlayPickup("Med", LookDirection.BACK_LEFT); return;
		case EventMode.MED_BACK_RIGHT_PICKUP: PlayPickup("Med", LookDirection.BACK_RIGHT); return;
		case EventMode.LOW_FRONT_LEFT_PICKUP: PlayPickup("Low", LookDirection.FRONT_LEFT); return;
		case EventMode.LOW_BACK_RIGHT_PICKUP: PlayPickup("Low", LookDirection.BACK_RIGHT); return;
		}
	}

	public void SetTalkMode(LookDirection direction)
	{
		CancelClip();
		mvDirection = direction;
		mvState = kTalk;
		PlayState();
	}

	public LookDirection GetLookingDirection()
	{
		return mvDirection;
	}

	/// <summary>
	/// State number: the state (idle, walk, talk, pick-up, clip) times four plus the direction.
	/// </summary>
	public int GetCurrentState()
	{
		return mvState * 4 + (int)mvDirection;
	}

	/// <summary>
	/// The state of this sprite that matches another skin's state: the same one when this sprite
	/// has its clip, otherwise standing idle the same way.
	/// </summary>
	public int GetStateEquivalent(int state)
	{
		int kind = state / 4;
		int direction = state % 4;

		if (kind > kTalk || mAnimatedSprite == null || mAnimatedSprite.GetClipIdByName(GetClipName(kind, (LookDirection)direction)) < 0)
		{
			kind = kIdle;
		}

		return kind * 4 + direction;
	}

	public void SetStartState(int state)
	{
		CancelClip();
		mvState = state / 4 > kTalk ? kIdle : state / 4;
		mvDirection = (LookDirection)(state % 4);
		PlayState();
	}

	public void PlayAnimation(tk2dSpriteAnimationClip clip, AnimationCompleteCallback callback)
	{
		PlayClip(clip.name, false, kCustom, callback);
	}

	public void PlayAnimation(string clipName, AnimationCompleteCallback callback, bool flip)
	{
		PlayClip(clipName, flip, kCustom, callback);
	}

	/// <summary>
	/// Ends a pick-up or one-off clip at once, without its callback.
	/// </summary>
	public void FinishAnimation()
	{
		CancelClip();
		mvState = kIdle;
		PlayState();
	}

	private void PlayPickup(string height, LookDirection direction)
	{
		mvDirection = direction;
		string back = IsBack(direction) ? "Back" : "Front";
		PlayClip("Pickup" + height + back, false, kPickup, null);

		tk2dSpriteAnimationClip clip = mAnimatedSprite.GetClipByName("Pickup" + height + back);
		float length = (clip != null && clip.frames != null && clip.fps > 0.0f) ? clip.frames.Length / clip.fps : 0.0f;
		mvController.StartCoroutine(PickupSound(mvPlayCount, length * 0.5f));
	}

	private IEnumerator PickupSound(int playCount, float delay)
	{
		yield return new WaitForSeconds(delay);

		if (playCount == mvPlayCount)
		{
			mvController.SoundPickupCallbackMethod();
		}
	}

	/// <summary>
	/// Plays a clip to its end, then stands idle and calls back. A clip the sprite doesn't have
	/// ends on the next frame.
	/// </summary>
	private void PlayClip(string clipName, bool flip, int state, AnimationCompleteCallback callback)
	{
		CancelClip();
		mvState = state;
		mvCallback = callback;

		if (mAnimatedSprite == null || mAnimatedSprite.GetClipIdByName(clipName) < 0)
		{
			mvController.StartCoroutine(CompleteNextFrame(mvPlayCount));
			return;
		}

		Face(mvDirection);
		if (flip)
		{
			mAnimatedSprite.FlipX();
		}

		mAnimatedSprite.animationCompleteDelegate = ClipComplete;
		mAnimatedSprite.Play(clipName);
	}

	private IEnumerator CompleteNextFrame(int playCount)
	{
		yield return null;

		if (playCount == mvPlayCount)
		{
			Complete();
		}
	}

	private void ClipComplete(tk2dAnimatedSprite sprite, int clipId)
	{
		Complete();
	}

	private void Complete()
	{
		bool pickup = mvState == kPickup;
		AnimationCompleteCallback callback = mvCallback;

		CancelClip();
		mvState = kIdle;
		PlayState();

		if (pickup)
		{
			mvController.SoundPickupCallbackMethod();
			mvController.PickupCallbackMethod();
		}

		if (callback != null)
		{
			callback();
		}
	}

	private void CancelClip()
	{
		mvPlayCount++;
		mvCallback = null;

		if (mAnimatedSprite != null && (mvState == kPickup || mvState == kCustom))
		{
			mAnimatedSprite.animationCompleteDelegate = null;
		}
	}

	private void PlayState()
	{
		if (mAnimatedSprite == null)
		{
			return;
		}

		string clipName = GetClipName(mvState, mvDirection);
		if (mAnimatedSprite.GetClipIdByName(clipName) < 0)
		{
			clipName = GetClipName(kIdle, mvDirection);
		}

		Face(mvDirection);

		if (mAnimatedSprite.GetClipIdByName(clipName) >= 0 &&
			(mAnimatedSprite.CurrentClip == null || mAnimatedSprite.CurrentClip.name != clipName))
		{
			mAnimatedSprite.Play(clipName);
		}
	}

	private void Face(LookDirection direction)
	{
		bool left = direction == LookDirection.FRONT_LEFT || direction == LookDirection.BACK_LEFT;
		if ((mAnimatedSprite.scale.x < 0.0f) != left)
		{
			mAnimatedSprite.FlipX();
		}
	}

	private static string GetClipName(int state, LookDirection direction)
	{
		return kStateNames[state > kTalk ? kIdle : state] + (IsBack(direction) ? "Back" : "Front");
	}

	private static bool IsBack(LookDirection direction)
	{
		return direction == LookDirection.BACK_LEFT || direction == LookDirection.BACK_RIGHT;
	}

	/// <summary>
	/// Moving up the screen shows the back, down or sideways the front; left or right by the
	/// horizontal half the angle is in.
	/// </summary>
	private static LookDirection GetDirectionFromAngle(float angle)
	{
		bool back = angle > 0.0f && angle < 180.0f;
		bool left = angle > 90.0f && angle < 270.0f;

		if (back)
		{
			return left ? LookDirection.BACK_LEFT : LookDirection.BACK_RIGHT;
		}

		return left ? LookDirection.FRONT_LEFT : LookDirection.FRONT_RIGHT;
	}
}
