/*
 * Swaps the 3D puppet's renderers for a stand-up sprite clip, calls mvCallback when the clip ends,
 * and two seconds later swaps the puppet back.
 */
using UnityEngine;
using System.Collections;

public class SallyStandUp : CustomCinematicAnimation {

	public string mAnimationName = string.Empty;
	public tk2dAnimatedSprite mCinematicSprite;
	public Transform mSallyRenderersRoot;

	public override void Play(CinematicInterface.PlayParameters parameters, EndCallback endCallback)
	{
		base.Play(parameters, endCallback);
		
		SwitchRenderers(false); //disable 3d puppet and enable animated sprite
		
		mCinematicSprite.animationCompleteDelegate = AnimationCompleteDelegate;
		
		mCinematicSprite.Play(mAnimationName);
	}
	
	public void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		// The callback runs before the restore, so the next cinematic step starts while the sprite
		// is still showing.
		if (mvCallback != null)
		{
			mvCallback();
		}
		
		mCinematicSprite.animationCompleteDelegate = null;
		StartCoroutine("Restore");
	}
	
	IEnumerator Restore()
	{
		//To not do an ugly switch
		yield return new WaitForSeconds(2.0f);

		SwitchRenderers(true); //enable 3d puppet and disable animated sprite
	}

	public void SwitchRenderers(bool puppet)
	{
		// The root and all child renderers take the puppet state, and the sprite takes the
		// opposite state.
		mSallyRenderersRoot.GetComponent<Renderer>().enabled = puppet;
		Renderer[] renderers = mSallyRenderersRoot.GetComponentsInChildren<Renderer>();
		
		for (int i = 0; i < renderers.Length; ++i)
		{
			renderers[i].enabled = puppet;
		}
		
		mCinematicSprite.GetComponent<Renderer>().enabled = !puppet;
	}
}
