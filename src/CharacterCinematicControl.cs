/*
 * Shows a separate cinematic sprite in place of the character's walking sprite while a named clip
 * plays, then can hand the drawing back to the character. Startup must run first: it caches the
 * sprite and the controller, hides this object's renderer, and may show it at once. Play hides the
 * controller's sprite and both speech markers. It then either hands the clip to a component listed
 * for it or plays the clip on the sprite. CompleteCallback, set as the sprite's completion
 * handler, can restore the controller's sprite and runs the stored callback once.
 */
using UnityEngine;
using System;

public class CharacterCinematicControl : MonoBehaviour 
{
	public bool mLookLeft;
	public bool mDontDisableOnLoad = false;
	public AnimationClassRelation[] mAnimationClasses;
	public Transform mRandalSpeak;
	public Transform mRandalSpeakBack;
	public string mDisableIfVariable = string.Empty;
	
	private tk2dAnimatedSprite mvSprite;
	private Callback mvCallback;
	private CharacterController2D mvCharacterController;
	private bool mvSwitchWhenFinished;
	
	[System.Serializable]
	public class AnimationClassRelation
	{
		public string mAnimation = string.Empty;
		public string mClass = string.Empty;
	}
	
	public delegate void Callback();
	
	public void Startup(CharacterController2D controller)
	{
		mvSprite = GetComponent<tk2dAnimatedSprite>();
		GetComponent<Renderer>().enabled = false;
		mvCharacterController = controller;

		// Shown at load when mDontDisableOnLoad is set, or when mDisableIfVariable names a
		// variable GameData reports as unset; with an empty name and the flag off it stays hidden.
		if (mDontDisableOnLoad || (mDisableIfVariable.Length > 0 && !GameData.IsSetVariable(mDisableIfVariable)))
		{
			GetComponent<Renderer>().enabled = true;
			mvCharacterController.SetRendererStatus(false);
		}

		// DontRequireReceiver lets this run without error on objects with no handler for the
		// message.
		gameObject.SendMessage("CinematicAnimationClassStartup", SendMessageOptions.DontRequireReceiver);
	}
	
	public void Flip()
	{
		mvSprite.FlipX();
		mLookLeft = !mLookLeft;
	}
	
	public void Play(string clip, bool switchWhenFinished, Callback callback = null)
	{	
		mvSprite.animationCompleteDelegate = CompleteCallback;
		mvCallback = callback;
		mvSwitchWhenFinished = switchWhenFinished;
		mvCharacterController.SetRendererStatus(false);
		mRandalSpeak.gameObject.SetActive(false);
		mRandalSpeakBack.gameObject.SetActive(false);
		GetComponent<Renderer>().enabled = true;
		
		if (mAnimationClasses != null && mAnimationClasses.Length > 0)
		{
			for (int i = 0; i < mAnimationClasses.Length; ++i)
			{
				// The first entry whose mAnimation matches the clip exactly wins.
				if (mAnimationClasses[i].mAnimation == clip)
				{
					Component cmp = gameObject.GetComponent(mAnimationClasses[i].mClass);
					
					if (cmp != null)
					{
						((AnimationClass)(object)cmp).PlayAnimationClass(callback);
					}
					
					// A listed clip returns here even when its component is missing, so it never
					// reaches mvSprite.Play.
					return;
				}
			}
		}
		
		mvSprite.Play(clip);
	}
	
	public void CompleteCallback(tk2dAnimatedSprite sprite, int id)
	{
		if (mvSwitchWhenFinished)
		{
			mvCharacterController.SetRendererStatus(true);
			GetComponent<Renderer>().enabled = false;
		}
		
		// Cleared before the call so a later clip completion does not run the same callback twice.
		if (mvCallback != null)
		{
			Callback callback = mvCallback;
			mvCallback = null;
			callback();
		}
	}
	
	public tk2dAnimatedSprite GetSprite()
	{
		return mvSprite;
	}
}
