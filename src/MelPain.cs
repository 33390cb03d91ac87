/*
 * Switches the Mel character between states by enabling and hiding interactive zones: an animated
 * pain NPC, a puppet pain NPC, and a serious-pain zone with its own sprite. The three instant
 * switches change zones and then invoke the caller's callback directly. RunMelSeriousPain instead
 * stores the callback and resumes the caller only when its clip completes, then returns to the
 * puppet state.
 */
using System;

using UnityEngine;

using MessageInfo;

using MessageInfo.Send;




public class MelPain : MonoBehaviour 
{
	public tk2dAnimatedSprite mMelSeriousPainAnimatedSprite;

	public InteractiveZone mMelPainNPC;

	public InteractiveZone mMelPuppetPainNPC;

	public InteractiveZone mMelSeriousPain;
	
	public tk2dAnimatedSprite mMelPainAnimatedSprite;
	
	public string mMelSeriousPainAnimationName = string.Empty;

	/// <summary>
	/// Used only by the serious-pain sequence, between RunMelSeriousPain and its completion
	/// handler.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;
	
	public void RunMelSeriousPain(MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		mMelPuppetPainNPC.SetVisibility(false);
		mMelPuppetPainNPC.SetStatus(false);

		mMelSeriousPain.SetVisibility(true);
		mMelSeriousPain.SetStatus(true);

		mMelSeriousPainAnimatedSprite.GetComponent<Renderer>().enabled = true;
		mMelSeriousPainAnimatedSprite.animationEventDelegate = MelSeriousPainAnimationEventCallback;
		mMelSeriousPainAnimatedSprite.animationCompleteDelegate = MelSeriousPainAnimationEndCallback;
		mMelSeriousPainAnimatedSprite.Play(mMelSeriousPainAnimationName);
	}

	public void MelSeriousPainAnimationEventCallback(tk2dAnimatedSprite sprite,
	                                               tk2dSpriteAnimationClip clip,
	                                               tk2dSpriteAnimationFrame frame,
	                                               int nr)
	{
		// Both table-hit frame events play the same sound.
		if (frame.eventInfo.Equals("golpeMesa1"))
		{
			SoundReference.Play("golpeMesa");
		}
		else if (frame.eventInfo.Equals("golpeMesa2"))
		{
			SoundReference.Play("golpeMesa");
		}
	}
	
	/// <summary>
	/// Unbinds both delegates before anything else, so later clips on this sprite do not reach
	/// these handlers.
	/// </summary>
	public void MelSeriousPainAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mMelSeriousPainAnimatedSprite.animationCompleteDelegate = null;
		mMelSeriousPainAnimatedSprite.animationEventDelegate = null;

		mMelSeriousPainAnimatedSprite.GetComponent<Renderer>().enabled = false;

		mMelPuppetPainNPC.SetVisibility(true);
		mMelPuppetPainNPC.SetStatus(true);
		
		mMelSeriousPain.SetVisibility(false);
		mMelSeriousPain.SetStatus(false);

		mvCallback();
	}

	public void RunMelChangesToPainPuppet(MessageParameters parameters)
	{
		// The pain sprite is stopped only if its renderer is showing, so calling this from the
		// puppet state just swaps the zones.
		if (mMelPainAnimatedSprite.GetComponent<Renderer>().enabled)
		{
			mMelPainAnimatedSprite.Stop();
			mMelPainAnimatedSprite.GetComponent<Renderer>().enabled = false;
		}

		mMelPainNPC.SetStatus(false);
		mMelPainNPC.SetVisibility(false);

		mMelPuppetPainNPC.SetStatus(true);
		mMelPuppetPainNPC.SetVisibility(true);
		
		parameters.mCallback();
	}

	public void RunMelChangesToPain(MessageParameters parameters)
	{
		mMelPuppetPainNPC.SetStatus(false);
		mMelPuppetPainNPC.SetVisibility(false);

		mMelPainNPC.SetStatus(true);
		mMelPainNPC.SetVisibility(true);
		
		mMelPainAnimatedSprite.GetComponent<Renderer>().enabled = true;
		mMelPainAnimatedSprite.Play();

		parameters.mCallback();
	}

	/// <summary>
	/// Hides the animated pain NPC without showing the puppet, leaving neither pain zone active.
	/// </summary>
	public void RunDisableMelPain(MessageParameters parameters)
	{
		if (mMelPainAnimatedSprite.GetComponent<Renderer>().enabled)
		{
			mMelPainAnimatedSprite.Stop();
			mMelPainAnimatedSprite.GetComponent<Renderer>().enabled = false;
		}
		
		mMelPainNPC.SetStatus(false);
		mMelPainNPC.SetVisibility(false);
		
		parameters.mCallback();
	}
}
