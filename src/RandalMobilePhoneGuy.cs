/*
 * Message handlers drive a cinematic in which the player character is hidden and this object's own
 * NPC is shown with a phone. Most handlers store the message's callback in mvCallCallback and
 * start a chain of poses or coroutines; the last step of the chain invokes it.
 * StartMobilePhoneCinematic pushes the player 1000 units along z and RestoreRandal's coroutine
 * pulls it back by the same amount, so the two must be paired. Other handlers play single poses on
 * the other character, or enable a portal zone.
 */
using UnityEngine;
using System.Collections;

public class RandalMobilePhoneGuy : MonoBehaviour
{
	public GameObject mOriginalRandal;
	public NPC mOwnNPC;
	public BodyExpression mOwnBodyExpression;
	public BodyExpression mOtherCharacterBE;

	/// <summary>
	/// Shared by every storing handler; a new message overwrites it, so only the most recent
	/// message's callback is invoked.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallCallback;

    public AudioClip audioClip;
    public string audioClipCode;
    
    public WonderMaticTalk mWonderMaticTalk;
    public InteractiveZone mPortalAux;
    public string mWMaticLoopVariable = "wmatic_loop";
	
	private void Awake()
	{
		mOwnNPC.SetVisibility(false);
	}
	
	public void StartMobilePhoneCinematic(MessageInfo.MessageParameters parameters)
	{		
		mvCallCallback= parameters.mCallback;
		mOtherCharacterBE.LockAutoPose(true);
		mOwnBodyExpression.LockAutoPose(true);
		StartCoroutine("OfrecerMovil");
	}
	
	private IEnumerator OfrecerMovil()
	{
		CharacterController2D.sInstance.FastPuppetSwitch(false, IEvent.EventMode.TALK);
		// Waits until the switch out of talk mode has taken effect before the character is hidden.
		while(CharacterController2D.sInstance.IsInTalkMode())
		{
			yield return null;
		}
		CharacterController2D.sInstance.SetStatus(false);
		CharacterController2D.sInstance.SetRendererStatus(false);
		// Moves the player 1000 units along z; FreeRandal subtracts the same offset.
		CharacterController2D.sInstance.transform.position += new Vector3(0, 0, 1000);
		mOwnNPC.SetVisibility(true);
		mOtherCharacterBE.PlayCustomPose("Ofrecer", MobilePhoneOffered);
	}
	
	public void MobilePhoneOffered()
	{
		StartCoroutine("GetMobilePhone");
	}
	
	private IEnumerator GetMobilePhone()
	{
		yield return new WaitForSeconds(0.3f);
		// This "Animation" super lock is released in CogerCallback, after the first pose has
		// ended.
		InputManager.SuperLock("Animation");
		mOwnBodyExpression.PlayCustomPose("CogerMovil", CogerCallback);
	}
	
	public void CogerCallback()
	{
		mOwnBodyExpression.PlayCustomPose("CogerMovil1");
		mOtherCharacterBE.PlayCustomPose("Dar", Coger1Callback);
		InputManager.FreeSuperLock("Animation");
		mOwnBodyExpression.Speak(new IndividualAudioClip(null), FacialExpression.Expressions.NEUTRO);
	}

	public void Coger1Callback()
    {
        mvCallCallback.Invoke();
    }

	public void LlamadaTerminada(MessageInfo.MessageParameters parameters)
	{
		mvCallCallback= parameters.mCallback;
		InputManager.SuperLock("Animation");
		StartCoroutine("PhoneCallEnd");
	}

	private IEnumerator PhoneCallEnd()
	{
		yield return null;
		mOwnBodyExpression.PlayCustomPose("DarMovil");
		mOtherCharacterBE.PlayCustomPose("Recoger", RecogerCallback);
	}

	public void RecogerCallback()
	{
		mOwnBodyExpression.PlayCustomPose("DarMovil1");
        mOtherCharacterBE.PlayCustomPose("Recoger1");
		mOwnBodyExpression.LockAutoPose(false);
		InputManager.FreeSuperLock("Animation");
		mvCallCallback.Invoke();
	}
	
	public void RestoreRandal(MessageInfo.MessageParameters parameters)
	{
		mvCallCallback= parameters.mCallback;
		int lParam= 0;
		// Optional first parameter, parsed with int.Parse, so it must be numeric text; for
		// example, ["1"] gives 1 and an empty array gives 0.
		if(parameters.mParameters.Length > 0)
		{
			lParam= int.Parse(parameters.mParameters[0]);
		}
		CharacterController2D.sInstance.SetStatus(true);
		CharacterController2D.sInstance.SetRendererStatus(true);
		StartCoroutine("FreeRandal", lParam);
		mOwnNPC.SetVisibility(false);
	}
	
	private IEnumerator FreeRandal(int param)
	{
		// When the player is already in talk mode, the switch and the wait are skipped.
		if(!CharacterController2D.sInstance.IsInTalkMode())
		{
			CharacterController2D.sInstance.FastPuppetSwitch(true, IEvent.EventMode.TALK);
			while(!CharacterController2D.sInstance.IsInTalkMode())
			{
				yield return null;
			}
		}
		CharacterController2D.sInstance.transform.position -= new Vector3(0, 0, 1000);
		// Only parameter 1 starts the talk and sets the loop variable and polygon status.
		if(param == 1)
		{
			mWonderMaticTalk.StartTalk(3f);
			GameData.SetVariable(mWMaticLoopVariable);
			NavMeshStructure.SetPolygonStatus(6, false);
			NavMeshStructure.SetPolygonStatus(14, false);
		}
		mvCallCallback.Invoke();
	}
	
	public void WondermaticOreja(MessageInfo.MessageParameters parameters)
	{
		mvCallCallback= parameters.mCallback;
		mOtherCharacterBE.LockAutoPose(true);
		mOtherCharacterBE.PlayCustomPose("Oreja", OrejaCallback);
	}
	
	public void OrejaCallback()
	{
		mvCallCallback.Invoke();
	}
	
	public void WondermaticBase(MessageInfo.MessageParameters parameters)
	{
		mvCallCallback= parameters.mCallback;
		mOtherCharacterBE.PlayCustomPose("Base", BaseCallback);
		// The auto pose lock is released right after the Base pose starts, not when it ends.
		mOtherCharacterBE.LockAutoPose(false);
	}
	
	public void BaseCallback()
	{
		mvCallCallback.Invoke();
	}
	
	public void RunActivarAtajoMetro(MessageInfo.MessageParameters parameters)
	{
		mPortalAux.SetStatus(true);
		mPortalAux.SetVisibility(true);
		// Invokes the message's callback at once without storing it in mvCallCallback.
		parameters.mCallback.Invoke();
	}
}
