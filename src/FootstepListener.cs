/*
 * Plays a left or right footstep clip whenever the child tk2d sprite animation reaches a frame
 * whose event info is "left" or "right". Awake finds or adds an AudioSource, keeps its starting
 * volume and hooks AnimationEventDelegate onto the animator; ChangeAnimationDelegate and Restore
 * hook it again onto another or the same animator.
 */
using UnityEngine;

public class FootstepListener : MonoBehaviour 
{
	public AudioClip mLeft;
	public AudioClip mRight;
	
	private AudioSource mvAudioSource;
	private float mvStartVolume = 1.0f;
	
	private void Awake()
	{
		// Without both clips, Awake sets up no audio source and hooks nothing.
		if (mLeft == null || mRight == null)
		{
			return;
		}
	
		mvAudioSource = this.GetComponent<AudioSource>();
		
		if (mvAudioSource == null)
		{
			mvAudioSource = this.gameObject.AddComponent<AudioSource>();
		}
		
		// The inspector volume is kept as the base, so each step rescales from it instead of
		// compounding earlier scaling.
		mvStartVolume = mvAudioSource.volume;
		
		tk2dAnimatedSprite lSpriteAnimator = gameObject.GetComponentInChildren<tk2dAnimatedSprite>();
		
		if (lSpriteAnimator == null)
		{
			return;
		}
		
		lSpriteAnimator.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(AnimationEventDelegate);
	}
	
	public void ChangeAnimationDelegate(Transform newAnimSprite)
	{
		tk2dAnimatedSprite lSpriteAnimator = newAnimSprite.GetComponentInChildren<tk2dAnimatedSprite>();
		
		if (lSpriteAnimator == null)
		{
			return;
		}
		
		lSpriteAnimator.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(AnimationEventDelegate);
	}
	
	public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
	{
		if (frame.eventInfo == "left")
		{
			mvAudioSource.volume = mvStartVolume * SoundReference.GetVolume(SoundReference.SourceType.FX);
			mvAudioSource.PlayOneShot(mLeft);
		}
		else if (frame.eventInfo == "right")
		{
			mvAudioSource.volume = mvStartVolume * SoundReference.GetVolume(SoundReference.SourceType.FX);
			mvAudioSource.PlayOneShot(mRight);
		}
	}
	
	public void Restore()
	{
		gameObject.GetComponentInChildren<tk2dAnimatedSprite>().animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(AnimationEventDelegate);
	}
}
