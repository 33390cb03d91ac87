/*
 * Handles two scene messages for a bar scene. RunRandalSeSientaAnimation hides the player
 * character and plays a sitting clip. On completion it shows the seated zone, fixes Randal's NPC
 * gaze on Sally and invokes the callback. AvanzarBorrachos fades out, changes props according to
 * how many times it has already run, then fades back in and invokes the callback. The first run
 * shows beers. Each later run swaps the beer sprites and replaces both NPCs with cinematic
 * characters in a drowsy, swaying pose.
 */
using UnityEngine;
using System.Collections;

public class RandalSentadoCharlaSally_4 : MonoBehaviour
{
	public string mAnimationClipName = string.Empty;
	public tk2dAnimatedSprite mRandalSeSientaAnimation;
	public InteractiveZone mRandalSentadoBar;
	public tk2dSprite mBirras1;
	public tk2dSprite mBirras2;
	public tk2dSprite mBirraRandal;
	public CharacterCinematicInterface mRandal;
	public NPC mRandalNPC;
	public CharacterCinematicInterface mSally;
	public NPC mSallyNPC;
	private MultiplexedAnimation.Callback mvCallback;
	/// <summary>
	/// Counts completed AvanzarBorrachos runs: 0 selects the first branch, and any later count
	/// selects the second.
	/// </summary>
	private int mvExecution = 0;
	public telsanex telsanex;
	
	private void Awake()
	{
		// Overwrites any inspector value with the component on this same GameObject.
		telsanex=gameObject.GetComponent<telsanex>();
	}
	
	public void RunRandalSeSientaAnimation(MessageInfo.MessageParameters parameters) 
	{
		mvCallback = parameters.mCallback;
		
		// If any of these is missing, no clip plays and the stored callback is not invoked from
		// here.
		if(!string.IsNullOrEmpty(mAnimationClipName)
		   && mRandalSeSientaAnimation != null
		   && mRandalSentadoBar != null)
		{
			// The player character is hidden, disabled and switch-locked while the clip stands in
			// for it.
			CharacterController2D.GetCharacter().SetRendererStatus(false);
			CharacterController2D.GetCharacter().SetStatus(false);
			CharacterController2D.GetCharacter().SetSwitchLock(true);
			mRandalSeSientaAnimation.GetComponent<Renderer>().enabled = true;
			mRandalSeSientaAnimation.animationCompleteDelegate = CompleteDelegateRandalSienta;
			mRandalSeSientaAnimation.Play(mAnimationClipName);
			telsanex.tienda5(0);
		}
	}
	
	public void CompleteDelegateRandalSienta(tk2dAnimatedSprite sprite, int id)
	{
		mRandalSeSientaAnimation.GetComponent<Renderer>().enabled = false;
		mRandalSentadoBar.SetVisibility(true);
		mRandalSentadoBar.SetStatus(true);
		mRandalNPC.FixedTarget(mSallyNPC.mEyeTransform, true);
		mvCallback();
	}
	
	public void AvanzarBorrachos(MessageInfo.MessageParameters parameters) 
	{
		mvCallback = parameters.mCallback;
		
		StartCoroutine("BorrachosCoroutine");
	}
	
	IEnumerator BorrachosCoroutine()
	{
		// The 0.5 s wait matches the fade-out, so the prop changes happen while the screen is
		// faded.
		SecondaryCamera.sInstance.FadeOut(0.5f);
		yield return new WaitForSeconds(0.5f);
		if(mvExecution == 0)
		{
			mBirraRandal.gameObject.GetComponent<Renderer>().enabled = true;
			mBirras1.GetComponent<Renderer>().enabled = true;
		}
		else
		{
			mBirras1.GetComponent<Renderer>().enabled = false;
			mBirras2.GetComponent<Renderer>().enabled = true;
			
			// The NPC versions are hidden and the cinematic characters activated. Both get head
			// sway and eyelids at 0.9, and their pupils are fixed on each other's eyes.
			mRandalNPC.SetVisibility(false);
			mRandalNPC.SetStatus(false);
			mRandal.gameObject.SetActive(true);
			mRandal.mBodyParts.mHeadController.StartSway(-13.5f,-9.0f, 5.0f, false);
			mRandal.mBodyParts.mEyelidControl.SetTopEyelid(0.9f);
			mRandal.mBodyParts.mEyelidControl.SetBottomEyelid(0.9f);
			mRandal.mBodyParts.mPupilControl.FixedTarget(true, mSally.mEyeTransform);
			
			mSallyNPC.SetVisibility(false);
			mSallyNPC.SetStatus(false);
			CinematicInterface.PlayParameters parameters = new CinematicInterface.PlayParameters();
			parameters.text = "0";
			parameters.vector1 = new Vector3(0, 0, 0);
			mSally.gameObject.SetActive(true);
			mSally.mBodyParts.mHeadController.StartSway(-4.0f, 4.0f, 4.0f, false);
			mSally.mBodyParts.mEyelidControl.SetTopEyelid(0.9f);
			mSally.mBodyParts.mEyelidControl.SetBottomEyelid(0.9f);
			mSally.mBodyParts.mPupilControl.FixedTarget(true, mRandal.mEyeTransform);
		}
		yield return new WaitForSeconds(1.0f);
		SecondaryCamera.sInstance.FadeIn(0.5f);
		yield return new WaitForSeconds(0.5f);
		// Incremented before the callback, so any run started afterwards takes the second branch.
		mvExecution++;
		mvCallback();
	}
}
