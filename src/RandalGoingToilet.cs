/*
 * Plays a walk to and back from a destination in three sprite stages: a start clip, a walking
 * sprite moved along waypoints, and a final clip. The three sprites are created on first access.
 * GoToilet plays the start clip. Its completion handler, Inicio, starts a coroutine that moves
 * this transform leg by leg along mRoute, scaling it along the way, and then calls the stored
 * callback. ReturnFromToilet walks the same route backwards with the sprite flipped. It then plays
 * the final clip, and that clip's completion calls the callback. Frame events on the walking
 * sprite play step sounds.
 */
using UnityEngine;
using System.Collections;

public class RandalGoingToilet : MonoBehaviour 
{
	/// <summary>
	/// Leg k runs from mRoute[k] to mRoute[k+1] and uses mSpeeds[k], mAnimations[k] and
	/// mAnimationsInv[k]. mScales has one entry per waypoint. So N waypoints need N entries in
	/// mRoute and mScales, and N-1 in the per-leg arrays.
	/// </summary>
	public Vector3[] mRoute;
	public float[] mSpeeds;
	public float[] mAccelerations;
	public string[] mAnimations;
	public string[] mAnimationsInv;
	public float[] mScales;
	
	private tk2dAnimatedSprite sprite;
	private tk2dAnimatedSprite spriteInicio;
	private tk2dAnimatedSprite spriteFinal;
	public string mSpritePrefab;
	public string mSpriteInicioPrefab;
	public string mSpriteFinalPrefab;
	
	private MultiplexedAnimation.Callback mvCallback;
	
	/// <summary>
	/// Created on first get from mSpritePrefab as a child of this transform, at a fixed local
	/// offset and scale, so it moves and scales with the walker.
	/// </summary>
	public tk2dAnimatedSprite mSprite 
	{ 
		get 
		{
			if(sprite == null) 
			{
				sprite = (tk2dAnimatedSprite)RamResourcesLoader.Instantiate(mSpritePrefab).GetComponent<tk2dAnimatedSprite>();
				sprite.transform.parent = this.transform;
				sprite.transform.localPosition = new Vector3(0.0f, 131.1755f, 0.0f);
				sprite.transform.localScale = new Vector3(0.340109f, 0.340109f, 0.340109f);
			} 
			return sprite;
		}
	}
	
	/// <summary>
	/// Parented to this object's parent instead of this transform, so it stays in place while the
	/// walker moves. It shares its position and scale with mSpriteFinal.
	/// </summary>
	public tk2dAnimatedSprite mSpriteInicio 
	{ 
		get 
		{
			if(spriteInicio == null) 
			{
				spriteInicio = (tk2dAnimatedSprite)RamResourcesLoader.Instantiate(mSpriteInicioPrefab).GetComponent<tk2dAnimatedSprite>();
				spriteInicio.transform.parent = this.transform.parent;
				spriteInicio.transform.localPosition = new Vector3(234.2689f, 225.8978f, 785.1942f);
				spriteInicio.transform.localScale = new Vector3(1.185f, 1.185f, 1.185f);
			} 
			return spriteInicio;
		}
	}
	
	public tk2dAnimatedSprite mSpriteFinal 
	{ 
		get 
		{
			if(spriteFinal == null) 
			{
				spriteFinal = (tk2dAnimatedSprite)RamResourcesLoader.Instantiate(mSpriteFinalPrefab).GetComponent<tk2dAnimatedSprite>();
				spriteFinal.transform.parent = this.transform.parent;
				spriteFinal.transform.localPosition = new Vector3(234.2689f, 225.8978f, 785.1942f);
				spriteFinal.transform.localScale = new Vector3(1.185f, 1.185f, 1.185f);
			} 
			return spriteFinal;
		}
	}
	
	public void GoToilet(MultiplexedAnimation.Callback callback)
	{
		mvCallback = callback;
		
		mSpriteInicio.gameObject.SetActive(true);
		mSpriteInicio.animationCompleteDelegate = Inicio;
		mSpriteInicio.GetComponent<Renderer>().enabled = true;
		mSpriteInicio.Play();
	}
	
	public void Inicio(tk2dAnimatedSprite sprite, int id)
	{
		// Clearing the delegate stops a later play of this sprite from restarting the walk.
		mSpriteInicio.animationCompleteDelegate = null;
		mSpriteInicio.GetComponent<Renderer>().enabled = false;
		mSpriteInicio.gameObject.SetActive(false);
		
		mSprite.gameObject.SetActive(true);
		mSprite.GetComponent<Renderer>().enabled = true;
		mSprite.animationEventDelegate = StepListener;
		
		StartCoroutine("GoToiletCoroutine");
	}
	
	IEnumerator GoToiletCoroutine()
	{
		int index = 1;
		int iteration = 0;
		ObjectMovement om = null;
		ObjectScale os = null;
		float scaleSpeedEquivalent = 0.0f;
		
		// Snaps to the first waypoint, so the first leg's distance and scale rate are measured
		// from the route start.
		transform.position = mRoute[0];

		while(index < mRoute.Length)
		{
			mSprite.Play(mAnimations[iteration]);
					
			om = new ObjectMovement(this.transform, mRoute[index], mSpeeds[iteration], 0.0f, true);
			// The scale rate is chosen so scaling ends with the leg: scale change divided by
			// travel time (distance / speed). For example, going from scale 1.0 to 0.5 over 200
			// units at 100 units/s gives 0.5 / 2 = 0.25 per second.
			scaleSpeedEquivalent = Mathf.Abs(mScales[index] - this.transform.localScale.x) / (Vector3.Distance(mRoute[index], transform.position) / mSpeeds[iteration]);
			os = new ObjectScale(this.transform, mScales[index], scaleSpeedEquivalent, 0.0f);
			// Each frame moves one step and scales one step in lockstep, until UpdateWithZ returns
			// false.
			while(om.UpdateWithZ())
			{
				os.Update();
				yield return null;
			}
			
			index++;
			iteration++;
		}
		mSprite.Stop();
		mSprite.GetComponent<Renderer>().enabled = false;
		mSprite.gameObject.SetActive(false);
		// The walking sprite is stopped and hidden before the caller resumes.
		mvCallback();
	}
	
	public void StepListener(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        // Frames tagged "left" play "step"; any other event frame plays "stepB".
        if (frame.eventInfo == "left")
		{
			SoundReference.Play("step");
		}
		else
		{
			SoundReference.Play("stepB");
		}
    }
	
	public void ReturnFromToilet(MultiplexedAnimation.Callback callback)
	{
		mvCallback = callback;
		
		mSprite.gameObject.SetActive(true);
		mSprite.GetComponent<Renderer>().enabled = true;
		mSprite.animationEventDelegate = StepListener;
		
		StartCoroutine("ReturnFromToiletCoroutine");
	}
	
	IEnumerator ReturnFromToiletCoroutine()
	{
		// Starts from the last leg in reverse. With 4 waypoints, index and iteration begin at 2,
		// moving from mRoute[3] to mRoute[2], then to 1 and 0.
		int index = mRoute.Length-2;
		int iteration = mRoute.Length-2;
		ObjectMovement om = null;
		ObjectScale os = null;
		float scaleSpeedEquivalent = 0.0f;
		
		// Flipped for the return and flipped back at the end, so the next GoToilet faces the
		// original way.
		mSprite.FlipX();
		
		transform.position = mRoute[mRoute.Length-1];
		
		while(index >= 0)
		{
			mSprite.Play(mAnimationsInv[iteration]);
			
			om = new ObjectMovement(this.transform, mRoute[index], mSpeeds[iteration], 0.0f, true);
			scaleSpeedEquivalent = Mathf.Abs(mScales[index] - this.transform.localScale.x) / (Vector3.Distance(mRoute[index], transform.position) / mSpeeds[iteration]);
			os = new ObjectScale(this.transform, mScales[index], scaleSpeedEquivalent, 0.0f);
			while(om.UpdateWithZ())
			{
				os.Update();
				yield return null;
			}
			
			index--;
			iteration--;
		}
		
		mSprite.FlipX();
		
		mSprite.Stop();
		mSprite.GetComponent<Renderer>().enabled = false;
		mSprite.gameObject.SetActive(false);
		
		// The return finishes through the final clip: Final invokes the callback, not this
		// coroutine.
		mSpriteFinal.gameObject.SetActive(true);
		mSpriteFinal.animationCompleteDelegate = Final;
		mSpriteFinal.GetComponent<Renderer>().enabled = true;
		mSpriteFinal.Play();
	}
	
	public void Final(tk2dAnimatedSprite sprite, int id)
	{
		mSpriteFinal.animationCompleteDelegate = null;
		mSpriteFinal.GetComponent<Renderer>().enabled = false;
		mSpriteFinal.gameObject.SetActive(false);
		mvCallback();
	}
}
