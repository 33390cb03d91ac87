/*
 * Plays a door cinematic. It hides the player, locks input, makes the door collider solid, enables
 * a nav polygon and reparents and poses the head onto this sprite before the clip plays. Frame
 * events show the door sprite, toggle the head, and show phrases whose text id and code come from
 * the frame's float and info fields. ShowPhrase and HideTextCallback share mvAssignedTextID, so
 * one phrase is on screen at a time and a new phrase cancels the pending hide. When the clip
 * completes, the callback runs, the close sound plays, the level changes and a LastDoorSetter
 * object is created.
 */
using UnityEngine;
using System.Collections;

public class RandalPuertaAnimationClass : AnimationClass
{
	public const string kAnimationName= "RandalPuerta";

	public const float kMutedDoorSpeed= 1.75f;

	public string mRellanoLevelName = "rellanoCine";

	public float mCorrectXToTalk= 10;

	public int mDoorLinkPolygon= 16;

	public tk2dAnimatedSprite mPuertaSprite;
	public BodyExpression mBodyExpression;

	//Reparenting on the interior door
	public Transform mHead;
	public Vector3 mRelocatedPosition= Vector3.zero;
	public Vector3 mHeadRelocation= Vector3.zero;
	public float mHeadRotation = 8.835873f;
	public Vector2 mEyelidValues= Vector2.zero;
	public EyelidControl mEyeLidControl;
	public EyebrowControl mEyebrowControl;
	public MouthControl mMouthControl;
	/// <summary>
	/// mNormalMouth holds the closed mouth index from before the cinematic; mNewStaticMouth holds
	/// the index of "N", which is used as the closed mouth between phrases.
	/// </summary>
	private int mNormalMouth;
	private int mNewStaticMouth;

	public PupilControl mPupilsControl;
	public Transform mPupilsTarget;

	public NPC mMarconi;
	public AudioClip mKnock;
	public AudioSource mDoorAudioSource;
	public AudioClip mMarconiAudioTrack;
	public AudioClip mCloseDoorSound;

	public Transform mDoor;

	private CharacterCinematicControl.Callback mvCallback;
	private tk2dAnimatedSprite mvSprite;

	/// <summary>
	/// -1 means no phrase is on screen; any other value is the text slot to hide.
	/// </summary>
	private int mvAssignedTextID = -1;
	
	public void CinematicAnimationClassStartup()
	{
		mvSprite= GetComponent<tk2dAnimatedSprite>();
	}
	
	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null)
	{
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		InputManager.Lock(InputManager.LockLevel.INTERACTIVE_ZONE);
		mDoor.GetComponent<Collider>().isTrigger= false;
		mvCallback= callback;
		
		NavMeshStructure.SetPolygonStatus(mDoorLinkPolygon, true);
		
		transform.localPosition= mRelocatedPosition;
		
		mvSprite.animationEventDelegate= EventCallback;
		mvSprite.animationCompleteDelegate= CompleteCallback;
		mvSprite.Play(kAnimationName);
		
		mBodyExpression.SetDirection(CharacterAnimationManager.LookDirection.FRONT_LEFT);
		
		mHead.parent= transform;
		mHead.localPosition= mHeadRelocation;
		Vector3 lRotation= mHead.localRotation.eulerAngles;
		mHead.localRotation= Quaternion.Euler(lRotation.x, lRotation.y, mHeadRotation);
		
		mEyeLidControl.SetTopEyelid(mEyelidValues.x);
		mEyeLidControl.SetBottomEyelid(mEyelidValues.y);
		
		//Pupils
		mPupilsControl.mRadius= 17;
		mPupilsControl.SetPositionLeft(new Vector2(-17.4f, -4.1f));
		mPupilsControl.SetPositionRight(new Vector2(-24.52f, -3.83f));
		
		mMouthControl.SetSprite("N");
		mNormalMouth= mMouthControl.mClosedMouth;
		CharacterController2D.sInstance.SetCurrentBodyExpression(false);
		
		// Checks every entry, so if "N" appears more than once the last match wins; if none
		// matches, both indices keep their earlier values.
		for(int i= 0; i < mMouthControl.mAnimations.Length; ++i)
		{
			if(mMouthControl.mAnimations[i] == "N")
			{
				mNewStaticMouth= i;
				mMouthControl.mClosedMouth= i;
				
			}
		}
		
		mHead.gameObject.SetActive(false);
		
		// The sprite is detached first so that moving the parent does not move it too; for
		// example, a parent at x 100 with the default 10 ends at x 110.
		Transform lParentTransform= transform.parent;
		transform.parent= null;
		lParentTransform.position= new Vector3(lParentTransform.position.x + mCorrectXToTalk, lParentTransform.position.y, lParentTransform.position.z);
	}

	public void EventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// The knock test is independent of the eventInt switch, so one frame can both knock and
		// run a case.
		if(frame.eventInfo == "Knock")
		{
			mDoorAudioSource.volume= SoundReference.GetVolume(SoundReference.SourceType.FX);
			mDoorAudioSource.PlayOneShot(mKnock);
		}
		switch(frame.eventInt)
		{
		case 0:
			mHead.gameObject.SetActive(false);
			mPuertaSprite.GetComponent<Renderer>().enabled= true;
			mPuertaSprite.Play("Puerta");
			break;
		case 3:
			mPuertaSprite.GetComponent<Renderer>().enabled= false;
			break;
		case 4:
			mHead.gameObject.SetActive(true);
			break;
		case 6:
			// While a phrase is shown the closed mouth reverts to the normal index; PhraseEnd,
			// HideTextCallback or the next ShowPhrase set it back to mNewStaticMouth.
			mMouthControl.mClosedMouth= mNormalMouth;
			// eventFloat is truncated to the text id, and eventInfo carries the text code.
			ShowPhrase((int)frame.eventFloat, frame.eventInfo);
			break;
		default:
			break;
		}
	}

	public void PhraseEnd()
	{
		mMouthControl.mClosedMouth= mNewStaticMouth;
	}
	
	public void CompleteCallback(tk2dAnimatedSprite sprite, int id)
	{
		if(mvCallback != null)
		{
			// The callback runs before the close sound and the level change.
			mvCallback.Invoke();
		}
		mDoorAudioSource.volume= SoundReference.GetVolume(SoundReference.SourceType.FX);
		mDoorAudioSource.PlayOneShot(mCloseDoorSound);
		GameData.ChangeLevel(mRellanoLevelName, false, null, 0f);
		SoundSystem.sInstance.MusicEvent(mMarconiAudioTrack, 0.1f, 0, true, true, true);
		GameObject lObject= new GameObject("LastDoorSetter");
		LastDoorSetter lSetter= lObject.AddComponent<LastDoorSetter>();
		lSetter.mName= "RandalHallDoor";
	}

	private void ShowPhrase(int textID, string textCode)
	{
		XMLTextReader.Phrase lPhrase= XMLTextReader.GetPhrase(textID);
		if(mvAssignedTextID != -1)
		{
			// Clears the previous phrase and cancels its pending hide, so that the hide cannot
			// remove the new phrase.
			StopCoroutine("HideTextCallback");
			mMouthControl.mClosedMouth= mNewStaticMouth;
			TextUI.sInstance.SetStatusSingle(false, mvAssignedTextID, true, true);
			mvAssignedTextID = -1;
		}
		// Time given by TextUI for the text; it is kept unless a clip plays.
		float lTime= TextUI.sInstance.ShowPhrase(lPhrase.mText, DialogAction.GetEntityPosition(lPhrase.mCharacter), ref mvAssignedTextID, DialogAction.GetEntityColor(lPhrase.mCharacter));
		
		AudioClipInterface lAudioClip= ClipRetriever.GetAudioClip(lPhrase.mCode);
		if(lAudioClip != null)
		{
			AudioSource lSource= DialogAction.GetEntityAudioSource(lPhrase.mCharacter);
			if(lSource != null)
			{
				// The clip length replaces the text time only when both a clip and the speaker's
				// audio source exist.
				lTime= lAudioClip.GetLength();
				// Randal's line goes through the head's FacialExpression for mouth sync instead of
				// the entity's audio source.
				if(lPhrase.mCharacter.ToLower() == "randal")
				{
					mHead.GetComponent<FacialExpression>().SetExpression(lPhrase.mEmotion);
					mHead.GetComponent<FacialExpression>().SendMouthAudio(lAudioClip);
				}
				else
				{
					lAudioClip.Play(lSource, SoundReference.GetVolume(SoundReference.SourceType.VOICE));
				}
			}
		}
		
		StartCoroutine("HideTextCallback", lTime);
	}
	
	private IEnumerator HideTextCallback(float length)
	{
		// length is the text time or the clip length chosen in ShowPhrase.
		yield return new WaitForSeconds(length);
		mMouthControl.mClosedMouth= mNewStaticMouth;
		TextUI.sInstance.SetStatusSingle(false, mvAssignedTextID, true, true);
		mvAssignedTextID= -1;
	}
}
