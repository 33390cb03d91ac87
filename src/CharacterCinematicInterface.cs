/*
 * Lets a cinematic character speak lines and play named custom animations by handing work to its
 * face and arm part controllers. On Awake it starts each assigned part, registers itself with the
 * shared manager, then starts every configured custom animation with the same BodyParts. Talk
 * shows a phrase's text, plays its audio when a clip exists, and starts a coroutine that calls
 * DisableText once the phrase's time is up. DisableText hides the text, resets the eyebrows and
 * fires the stored callback once.
 */
using UnityEngine;
using System.Collections;

namespace CinematicInterface
{
	[System.Serializable]
	public class BodyParts
	{
		public HeadController		mHeadController		= null;

		public MouthControl			mMouthControl		= null;
		public PupilControl			mPupilControl		= null;

		public EyelidControl		mEyelidControl		= null;
		public EyebrowControl		mEyebrowControl		= null;

		public ArmsControl			mArmsControl		= null;
		public Transform			mBody				= null;

		/// <summary>
		/// Head and arms are called without null checks, so both must be assigned; only the body
		/// renderer is optional.
		/// </summary>
		public void SetRenderStatus(bool status)
		{
			mHeadController.SetRenderStatus(status, true);
			mArmsControl.SetRenderStatus(status);
			if(mBody.GetComponent<Renderer>() != null)
			{
				mBody.GetComponent<Renderer>().enabled = status;
			}
		}
	}

	[System.Serializable]
	public class CustomScriptConfig
	{
		public string					mCinematicName		= string.Empty;
		public CustomCinematicAnimation	mCustomCinematic	= null;
	}

	[System.Serializable]
	public class KeyframeData
	{
		public Vector2[]	eyelidsKeyframes;
		public float[]		bodyRotationKeyframes;
		public float[]		headRotationKeyframes;
		public Vector2[]	headPositionKeyframes;
	}
}

public class CharacterCinematicInterface : MonoBehaviour, CharacterInterface 
{
	public static CharacterCinematicInterface[]		sCharacterList;
	public const float kDefaultWaitTimeAfterPhrase = 0.1f;
	public string	mCharacterName		= string.Empty;
	public CinematicInterface.BodyParts		mBodyParts			= new CinematicInterface.BodyParts();
	public CinematicInterface.CustomScriptConfig[]	mScriptConfigs	= null;
	public Vector3	mOffsetPosition		= Vector3.zero;
	public Transform				mEyeTransform		= null;
	public Color	mColor				= Color.white;
	private int		mvAssignedTextID	= -1;

	private MouthControl.EndCallback	mvCallback			= null;

	private void Awake()
	{
		if(mBodyParts.mMouthControl != null)
		{
			mBodyParts.mMouthControl.Startup();
		}

		if(mBodyParts.mArmsControl != null)
		{
			mBodyParts.mArmsControl.Startup();
		}

		if(mBodyParts.mEyelidControl != null)
		{
			mBodyParts.mEyelidControl.Startup();
		}

		if(mBodyParts.mEyebrowControl != null)
		{
			mBodyParts.mEyebrowControl.Startup();
		}

		if(mBodyParts.mHeadController != null)
		{
			mBodyParts.mHeadController.Startup();
		}

		if(mBodyParts.mPupilControl != null)
		{
			mBodyParts.mPupilControl.Startup();
		}

		CharacterCinematicInterfaceManager.AddCharacter(this);
		
		// Runs after registration; mScriptConfigs must be non-null and every entry needs its
		// mCustomCinematic, or Awake throws partway through.
		for(int i = mScriptConfigs.Length - 1;i >= 0; --i)
		{
			mScriptConfigs[i].mCustomCinematic.Startup(mBodyParts);
		}
	}

	public void Play(string scriptName, CinematicInterface.PlayParameters parameters, CustomCinematicAnimation.EndCallback callback)
	{
		CustomCinematicAnimation script = GetScript(scriptName);
		if(script == null)
		{
			return;
		}

		script.Play(parameters, callback);
	}
	
	public void Talk(AudioClipInterface audio)
	{
		if(mBodyParts.mMouthControl == null)
		{
			return;
		}

		mBodyParts.mMouthControl.PlaySound(audio, null);
	}

	/// <summary>
	/// Returns the display time plus kDefaultWaitTimeAfterPhrase, e.g. a 2.0 s clip gives 2.1. The
	/// TextUI duration is used only when no audio clip is found for the phrase code.
	/// </summary>
	public float Talk (int clipID, MouthControl.EndCallback callback = null)
	{
		XMLTextReader.Phrase phrase = XMLTextReader.GetPhrase(clipID);
		float duration = TextUI.sInstance.ShowPhrase(phrase.mText, mOffsetPosition + transform.position, ref mvAssignedTextID, mColor);

		AudioClipInterface audio = ClipRetriever.GetAudioClip(phrase.mCode);

		// A second Talk before the first ends overwrites a pending callback without firing it.
		mvCallback = callback;

		if(audio != null)
		{
			duration = audio.GetLength();//Prevail over phrase length

			if(mBodyParts.mMouthControl != null)
			{
				mBodyParts.mMouthControl.SetExpression(phrase.mEmotion);
				mBodyParts.mMouthControl.PlaySound(audio, null);
			}
		}

		SpeakingEntityListener.SNewSpeaker(this);

		if(mBodyParts.mEyebrowControl != null)
		{
			mBodyParts.mEyebrowControl.SetExpression(phrase.mEmotion);
		}
		
		// Stopping the previous wait first keeps an earlier phrase's timer from hiding this
		// phrase's text early.
		StopCoroutine("WaitToDisableText");
		StartCoroutine("WaitToDisableText", duration);

		return duration + kDefaultWaitTimeAfterPhrase;
	}
	
	public void DisableText()
	{
		TextUI.sInstance.SetStatusSingle(false, mvAssignedTextID, true, true);
		if(mBodyParts.mEyebrowControl != null)
		{
			mBodyParts.mEyebrowControl.SetExpression(FacialExpression.Expressions.NEUTRO);
		}

		// Copied and cleared before the call so the callback runs at most once, even if it starts
		// another Talk that stores a new one.
		if(mvCallback != null)
		{
			MouthControl.EndCallback callback = mvCallback;
			mvCallback = null;
			callback();
		}

		mvAssignedTextID = -1;
	}
	
	private IEnumerator WaitToDisableText(float clipDuration)
	{
		yield return new WaitForSeconds(clipDuration);
		DisableText();
	}

	public void PlayMouthAnim(string anim, tk2dAnimatedSprite.AnimationCompleteDelegate callback)
	{
		if(mBodyParts.mMouthControl != null)
		{
			mBodyParts.mMouthControl.PlayAnimation(anim, callback);
		}
	}

	/// <summary>
	/// Searches from the end, so with duplicate names the last config wins; returns null on no
	/// match, which makes Play do nothing.
	/// </summary>
	public CustomCinematicAnimation GetScript(string scriptName)
	{
		for(int i = mScriptConfigs.Length - 1; i >= 0; --i)
		{
			if(mScriptConfigs[i].mCinematicName == scriptName)
			{
				return mScriptConfigs[i].mCustomCinematic;
			}
		}

		return null;
	}

	public Transform GetEyeTransform()
	{
		return mEyeTransform;
	}

	public Vector3 GetTopPosition()
	{
		return transform.position + mOffsetPosition;
	}

	/// <summary>
	/// Prefers the mouth part's AudioSource and falls back to this object's own, which may also be
	/// absent.
	/// </summary>
	public AudioSource GetAudioSource()
	{
		if(mBodyParts.mMouthControl == null ||
		   mBodyParts.mMouthControl.GetComponent<AudioSource>() == null)
		{
			return GetComponent<AudioSource>();
		}
		
		return mBodyParts.mMouthControl.GetComponent<AudioSource>();
	}

	public Color GetTextColor()
	{
		return mColor;
	}

	/// <summary>
	/// Sets mouth and eyebrow expressions and plays the clip, but never starts the text timer or
	/// stores a callback, and always returns null.
	/// </summary>
	public BodyExpression Speak(AudioClipInterface clip, FacialExpression.Expressions expression)
	{
		if(mBodyParts.mMouthControl != null)
		{
			mBodyParts.mMouthControl.SetExpression(expression);
			mBodyParts.mMouthControl.PlaySound(clip, null);
		}
		
		if(mBodyParts.mEyebrowControl != null)
		{
			mBodyParts.mEyebrowControl.SetExpression(expression);
		}


		return null;
	}

	public void CancelSpeak ()
	{
		// Unity's overloaded equality makes this true for a destroyed component, so nothing is
		// touched on it.
		if(this == null)
		{
			return;
		}
		// Cancels the pending WaitToDisableText so DisableText runs now instead of later, firing
		// any stored callback immediately.
		StopAllCoroutines();
		if(mBodyParts.mMouthControl != null)
		{
			mBodyParts.mMouthControl.Cancel();
		}
		DisableText();
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere(transform.position + mOffsetPosition, 50.0f);
	}

	public string GetName()
	{
		// E.g. "Guard_2" gives "Guard"; a name with no underscore is returned whole.
		return mCharacterName.Split('_')[0]; //Retrieve only first part of name
	}

	public bool ReadyToTalk()
	{
		return true;
	}

	public void GetReadyToTalk()
	{
		//Do nothing
	}
}
