/*
 * Cinematic handlers that each receive message parameters and must call their callback.
 * RandalPickUp turns puppet mode off for a pick-up animation, turns it back on after a delay, then
 * calls the callback. GetMoney sets a hint variable, requests a level change and calls the
 * callback at once.
 */
using UnityEngine;
using System.Collections;

public class PawnShopCinematics : MonoBehaviour
{
	private MultiplexedAnimation.Callback mvCallback;
	
	public void RandalPickUp(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
		CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_BACK_LEFT_PICKUP, null, null);
		StartCoroutine("SwitchBack");
	}
	
	private IEnumerator SwitchBack()
	{
		yield return new WaitForSeconds(0.5f);
		CharacterController2D character = CharacterController2D.GetCharacter();
		character.FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
		yield return null;
		// The field is cleared before the call. A callback that starts another pick-up can then
		// store its own callback without it being wiped.
		MultiplexedAnimation.Callback callback = mvCallback;
		mvCallback = null;
		callback();
		yield break;
	}
	
	public void GetMoney(MessageInfo.MessageParameters parameters)
	{
		GameData.SetVariable("HINT_1_4");
		GameData.ChangeLevel("entregaDinero", false, null, 0f, new Vector2(-0f, 0f));
		parameters.mCallback();
	}
}
