/*
 * Swaps the player character for a separate animated object during one clip. It then waits two
 * more seconds, hides the object, shows the character again and invokes the stored message
 * callback.
 */
using UnityEngine;

public class RandalLooksUp : MonoBehaviour
{
	public tk2dAnimatedSprite mRandalLooksUpAnimatedSprite;
	
	public GameObject mRandalLooksUpGameObject;
	
	private MultiplexedAnimation.Callback mvCallback;
	
	public void RunRandalLooksUp(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		// Only the character's renderer is turned off, so its object stays in the scene during the
		// clip.
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mRandalLooksUpGameObject.SetActive(true);
		
        mRandalLooksUpAnimatedSprite.animationCompleteDelegate = RandalLooksUpAnimationEndCallback;
		
        mRandalLooksUpAnimatedSprite.Play();
	}
	
	private void RandalLooksUpAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		StartCoroutine("WaitToSwitch");
	}
	
	private System.Collections.IEnumerator WaitToSwitch()
	{
		yield return new WaitForSeconds(2f);
		
		mRandalLooksUpAnimatedSprite.animationCompleteDelegate = null;
		
		mRandalLooksUpGameObject.SetActive(false);
		
		CharacterController2D.GetCharacter().SetRendererStatus(true);

		mvCallback();
	}
}
