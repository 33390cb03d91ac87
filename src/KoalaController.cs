/*
 * Controls a creature sprite that emerges, loops an idle clip, and hides or re-emerges as the
 * player character enters or leaves two radii around mPosition. A game variable records the active
 * state so DelayedAwake can restart the sequence. ThrowHammer runs a longer cutscene that chains
 * dialog lines through their callbacks, each hiding the previous line. It swaps sprites and NPC
 * objects and finally calls the stored message callback and enables the two follow-up zones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KoalaController : MonoBehaviour
{
	#region Vars
	public tk2dAnimatedSprite mKoalaSprite;
	public InteractiveZone mIZone;
	
	public tk2dAnimatedSprite mRandal;
	public tk2dAnimatedSprite mObreroMartillo;
	
	public InteractiveZone mKoalaKOZone, mMartilloZone;
	
	public NPC mRandalNPC;
	public Transform mRandalEyesTarget;
	public NPC mObreroNPC;
	public tk2dAnimatedSprite mBobPainting;
	
	/// <summary>
	/// Entered in world units. Awake squares both so CheckDistance can compare squared distances
	/// without a square root, for example 200 becomes 40000.
	/// </summary>
	public float mRadius = 200f, mRadius2 = 200f;
	
	public Vector3 mPosition = Vector3.zero;
	
	protected MessageInfo.MessageParameters mpParams;
	protected bool mpIsAnimated = false;
	
	// Temp vars
	private AudioSource mvTmpAudioSource = null;
	private Vector2 mvTmpPhraseInfo = Vector2.zero;
	#endregion
	
	#region Init
	void Awake()
	{
		mRadius *= mRadius;
		mRadius2 *= mRadius2;
		StartCoroutine("DelayedAwake");
	}
	
	IEnumerator DelayedAwake()
	{
		yield return new WaitForSeconds(0.1f);
		
		if (GameData.IsSetVariable("KoalaCloacaActivo"))
		{
			// Empty parameters make SalirComplete skip its callback block, because mCallback is
			// null.
			RunKoalaController(new MessageInfo.MessageParameters(null, null));
		}
	}
	#endregion
	
	#region Callbacks
	public void RunKoalaController(MessageInfo.MessageParameters parameters)
	{
		mpParams = parameters;
		
		mIZone.SetVisibility(true);
		mKoalaSprite.animationCompleteDelegate = SalirComplete;
		
		mKoalaSprite.Play("KoalaSalirCloaca");
		mKoalaSprite.animationEventDelegate = KoalaEvents;
		
		// Lets DelayedAwake replay the emerge sequence on a later Awake. ThrowHammer unsets it.
		GameData.SetVariable("KoalaCloacaActivo");
	}
	
	public void KoalaEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo == "golpeKoala")
		{
			SoundReference.Play("GOLPE KOALA");
		}
		else if(frame.eventInfo == "GritoKoala")
		{
			SoundReference.Play("GritoKoala");
		}
		else if(frame.eventInfo.Equals("caeMartillo"))
		{
			SoundReference.Play("CaeMartilloSuelo");
		}
	}

	public void SalirComplete(tk2dAnimatedSprite sprite, int id)
	{
		mKoalaSprite.animationCompleteDelegate = null;
		mKoalaSprite.animationEventDelegate = KoalaLamerAnimationEventCallback;
		mKoalaSprite.Play("KoalaLamer");
		mIZone.SetStatus(true);
		// The callback runs once, and the empty parameters that replace it make any later
		// SalirComplete skip this block.
		if (mpParams.mCallback != null)
		{
			mpParams.mCallback();
			mpParams = new MessageInfo.MessageParameters(null, null);
		}
		
		StartCoroutine("CheckDistance");
	}

	public void KoalaLamerAnimationEventCallback(tk2dAnimatedSprite sprite,
									    	     tk2dSpriteAnimationClip clip,
										   		 tk2dSpriteAnimationFrame frame,
											     int frameNr)
	{
		if (frame.eventInfo.Equals("lame"))
		{
			SoundReference.Play("KOALA CHUPA");
		}
	}
	
	/// <summary>
	/// Two radii give hysteresis. With squared radii of 40000 and 90000, a player at distance 250
	/// (62500) after hiding keeps the sprite hidden, and it re-emerges only at 300 or more. The
	/// loop has no exit of its own and ends only through StopAllCoroutines in ThrowHammer.
	/// </summary>
	IEnumerator CheckDistance()
	{
		bool active = true, hidden = false;
		Transform randalTransform = CharacterController2D.GetCharacter().transform;
		float distanceSquared = 0f;
		
		while(active)
		{
			distanceSquared = Vector3.SqrMagnitude(randalTransform.position - mPosition);
			
			// While a hide or emerge clip plays, checks are skipped so the state cannot flip
			// mid-clip. AnimationComplete clears the flag.
			if (!mpIsAnimated)
			{
				if (!hidden)
				{
					if (distanceSquared < mRadius)
					{
						mKoalaSprite.animationCompleteDelegate = AnimationComplete;
						mpIsAnimated = true;
						mKoalaSprite.Play("KoalaEsconderse");
						
						hidden = true;
						
						mIZone.SetStatus(false);
					}
				}
				else if(distanceSquared >= mRadius2)
				{
					mKoalaSprite.animationCompleteDelegate = AnimationComplete;
					mKoalaSprite.GetComponent<Renderer>().enabled = true;
					mpIsAnimated = true;
					mKoalaSprite.Play("KoalaSalirCloaca");
					
					hidden = false;
				}
			}
			yield return null;
		}
	}
	
	public void AnimationComplete(tk2dAnimatedSprite sprite, int id)
	{
		// Dispatches on the clip that just ended. After hiding, the renderer is turned off. After
		// emerging, the idle loop resumes and the zone becomes interactive again.
		if(sprite.CurrentClip.name == "KoalaEsconderse")
		{
			mKoalaSprite.GetComponent<Renderer>().enabled = false;
		}
		else if(sprite.CurrentClip.name == "KoalaSalirCloaca")
		{
			mKoalaSprite.Play("KoalaLamer");
			mIZone.SetStatus(true);
		}
		mpIsAnimated = false;
		mKoalaSprite.animationCompleteDelegate = null;
	}
	#endregion
	
	#region Cinematic
	public void ThrowHammer(MessageInfo.MessageParameters parameters)
	{
		GameData.UnsetVariable("KoalaCloacaActivo");
		
		// Interrumpimos las animaciones anteriores
		mKoalaSprite.animationCompleteDelegate = null;
		
		// Ends CheckDistance, so the creature no longer reacts to distance during the cutscene.
		StopAllCoroutines();
		
		mpParams = parameters;
		mRandal.GetComponent<Renderer>().enabled = true;
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mRandal.animationEventDelegate = Events;
		mRandal.animationCompleteDelegate = CompleteRandal;
		mRandal.Play();
	}
	
	public void Events(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr)
	{		
		if(frame.eventInfo == "PausaMartilloRobado")
		{
		}
		else if(frame.eventInfo == "RandalDubitativo")
		{
			SoundReference.Play("RandalMartilloEnAlto");
		}
	}
	
	public void CompleteRandal(tk2dAnimatedSprite sprite, int id)
	{
		mRandal.GetComponent<Renderer>().enabled = false;
		mRandalNPC.SetVisibility(true);
		mRandalNPC.SetStatus(true);
		mRandalNPC.PupilsFollow(mRandalEyesTarget.name);
		// ShowPhrase returns a Vector2. Its x is cast to int and passed with false to
		// SetStatusSingle in the next callback, and the chain continues only through these
		// callbacks.
		mvTmpPhraseInfo = DialogAction.ShowPhrase(3144370, true, true, ref mvTmpAudioSource, Callback3144370, true, true, true, false, 0.1f, true);
	}
	
	public void Callback3144370()
	{
		TextUI.sInstance.SetStatusSingle(false, (int)mvTmpPhraseInfo.x, true, true);
		AnimationMux.StaticPlay("ChangeToNPC", ChangeNPCCallback);
		
	}
	
	public void ChangeNPCCallback()
	{
		mvTmpPhraseInfo = DialogAction.ShowPhrase(3144371, true, true, ref mvTmpAudioSource, Callback3144371, true, true, true, false, 0.1f, true);
	}
	
	public void Callback3144371()
	{
		TextUI.sInstance.SetStatusSingle(false, (int)mvTmpPhraseInfo.x, true, true);
		StartCoroutine("Talk2");
	}
	
	IEnumerator Talk2()
	{
		mRandal.GetComponent<Renderer>().enabled = true;
		mRandalNPC.SetVisibility(false);
		mRandalNPC.SetStatus(false);
		mObreroMartillo.GetComponent<Renderer>().enabled = true;
		mBobPainting.Stop();
		mBobPainting.animationEventDelegate = null;
		mObreroNPC.SetVisibility(false);
		mObreroMartillo.animationEventDelegate = ObreroMartilloAnimationEventCallback;
		mObreroMartillo.Play();
		
		// The second Randal clip starts a fixed 1.88 seconds later with no completion handler, so
		// the chain now continues from the koala's KO clip ending.
		yield return new WaitForSeconds(1.88f);
		
		mRandal.animationCompleteDelegate = null;
		mRandal.Play("KoalaAmagoMartillazoB");
	}
	
	public void ObreroMartilloAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr)
	{
		if (frame.eventInfo.Equals("RobaMartillo"))
		{
			SoundReference.Play("ObreroRobaMartillo");
		}
		else if (frame.eventInfo.Equals("ObreroLanzarMartillo"))
		{
			SoundReference.Play("B LANZA MARTILLO");
			// The KO clip reuses KoalaEvents for its sounds, and its completion drives
			// EndAllAnimations to continue the dialog chain.
			mKoalaSprite.animationEventDelegate = KoalaEvents;
			mKoalaSprite.animationCompleteDelegate = EndAllAnimations;
			mKoalaSprite.Play("KoalaKO");
		}
	}
	
	public void EndAllAnimations(tk2dAnimatedSprite sprite, int id)
	{
		mRandal.GetComponent<Renderer>().enabled = false;
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().FastPuppetSwitch(true);
		
		mObreroMartillo.GetComponent<Renderer>().enabled = false;
		mObreroNPC.SetVisibility(true);
		
		mvTmpPhraseInfo = DialogAction.ShowPhrase(3144372, true, true, ref mvTmpAudioSource, Callback3144372, true, true, true, false, 0.1f, true);
	}
	
	public void Callback3144372()
	{
		CharacterController2D.GetCharacter().PupilsFollow(mObreroNPC.GetEyeTransform().name);
		TextUI.sInstance.SetStatusSingle(false, (int)mvTmpPhraseInfo.x, true, true);
		mvTmpPhraseInfo = DialogAction.ShowPhrase(3144373, true, true, ref mvTmpAudioSource, Callback3144373, true, true, true, false, 0.1f, true);
	}
	
	public void Callback3144373()
	{
		TextUI.sInstance.SetStatusSingle(false, (int)mvTmpPhraseInfo.x, true, true);
		mvTmpPhraseInfo = DialogAction.ShowPhrase(3144374, true, true, ref mvTmpAudioSource, Callback3144374, true, true, true, false, 0.1f, true);
	}
	
	public void Callback3144374()
	{
		AnimationMux.StaticPlay("ChangeToAnim");
		// Talk2 stopped the painting loop and detached its handler, so both are restored here.
		mBobPainting.animationEventDelegate = BobPaintingAnimationEventCallback;
		mBobPainting.Play();
		
		TextUI.sInstance.SetStatusSingle(false, (int)mvTmpPhraseInfo.x, true, true);
		CharacterController2D.GetCharacter().FastPuppetSwitch(false);
		
		// The stored message callback runs before cleanup, and the parameters are then emptied.
		mpParams.mCallback();
		mpParams = new MessageInfo.MessageParameters(null, null);
		
		mKoalaSprite.animationCompleteDelegate = null;
		mObreroMartillo.animationEventDelegate = null;
		mRandal.animationEventDelegate = null;
		// The live zone is retired while the KO and hammer zones take over.
		mIZone.SetStatus(false);
		mIZone.SetVisibility(false);
		mKoalaKOZone.SetStatus(true);
		mKoalaKOZone.SetVisibility(true);
		mKoalaKOZone.GetComponent<tk2dAnimatedSprite>().Play();
		mMartilloZone.SetStatus(true);
		mMartilloZone.SetVisibility(true);
	}

	public void BobPaintingAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr)
	{
		if (frame.eventInfo.Equals("pinta"))
		{
			SoundReference.Play("BobPinta");
		}
		else if (frame.eventInfo.Equals("pinta2"))
		{
			SoundReference.Play("BobPinta");
		}
		else if (frame.eventInfo.Equals("pinta3"))
		{
			SoundReference.Play("BobPinta");
		}
		else if (frame.eventInfo.Equals("pinta4"))
		{
			SoundReference.Play("BobPinta");
		}
		else if (frame.eventInfo.Equals("pinta5"))
		{
			SoundReference.Play("BobPinta");
		}
		else if (frame.eventInfo.Equals("pinta6"))
		{
			SoundReference.Play("BobPinta");
		}
	}
	#endregion
	
	#region Gizmos
	void OnDrawGizmosSelected()
	{
		// In play mode these radii are the squared values set in Awake.
		Gizmos.DrawWireSphere(mPosition, mRadius);
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(mPosition, mRadius2);
	}
	#endregion
}
