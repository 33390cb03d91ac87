/*
 * Plays a crank animation on a sprite in place of the character. RunRandalManivelaReloj stores the
 * caller's callback, hides the character's renderer and starts the clip. Frame events start and
 * stop the crank sound, and the completion handler hides the sprite, shows the character again and
 * fires the stored callback.
 */
using UnityEngine;

public class RandalManivela : MonoBehaviour
{
    public string mRandalManivelaAnimationName = string.Empty;
    public tk2dAnimatedSprite mRandalManivelaAnimationSprite;

    /// <summary>
    /// Set on each run and called at clip end with no null check, so a second run before the first
    /// ends replaces the earlier callback.
    /// </summary>
    private MultiplexedAnimation.Callback mvCallback;

    public void RunRandalManivelaReloj(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;                            
        CharacterController2D.GetCharacter().SetRendererStatus(false);      
        mRandalManivelaAnimationSprite.gameObject.SetActive(true);           
        mRandalManivelaAnimationSprite.animationEventDelegate = RandalManivelaRelojAnimationEventCallback;
        mRandalManivelaAnimationSprite.animationCompleteDelegate = RandalManivelaRelojAnimationEndCallback;
        mRandalManivelaAnimationSprite.GetComponent<Renderer>().enabled = true; 
        mRandalManivelaAnimationSprite.Play(mRandalManivelaAnimationName);    
    }

    public void RandalManivelaRelojAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("empiezaGiro"))
        {
            // The sound plays from the empiezaGiro frame until the finGiro frame stops it.
            SoundReference.Play("girar tuerca");
        }
        else if (frame.eventInfo.Equals("finGiro"))
        {
            SoundReference.Stop("girar tuerca");
        }
    }

    private void RandalManivelaRelojAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mRandalManivelaAnimationSprite.animationCompleteDelegate = null;
        mRandalManivelaAnimationSprite.GetComponent<Renderer>().enabled = false;
        mRandalManivelaAnimationSprite.gameObject.SetActive(false); 
        CharacterController2D.GetCharacter().SetRendererStatus(true);  
        mvCallback();                                              
    }
}
