/*
 * Plays a jump animation in place of the player character: the character is hidden and moved to a
 * fixed point, a separate sprite plays, and on completion the character is shown again and the
 * stored callback runs.
 */
using UnityEngine;

public class CallejonMattSalto : MonoBehaviour
{

    public tk2dAnimatedSprite mSaltoSprite;

    private MultiplexedAnimation.Callback mvCallback;

    public void Saltar(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_RIGHT);
        CharacterController2D.GetCharacter().SetRendererStatus(false);
        mSaltoSprite.GetComponent<Renderer>().enabled = true;
        // The character is moved while hidden, and UpdateZAndScale then refreshes its depth and
        // size for the new point so it appears correctly when shown again.
        CharacterController2D.GetCharacter().transform.position = new Vector3(-192.0f, -133.0f, 0.0f);
        CharacterController2D.GetCharacter().UpdateZAndScale();
        mSaltoSprite.Play();
        mSaltoSprite.animationCompleteDelegate = CompletedAnimation;
        mSaltoSprite.animationEventDelegate = SaltoEvent;
    }

    /// <summary>
    /// Every animation event on this sprite plays the landing sound, whatever the event's name.
    /// </summary>
    public void SaltoEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        SoundReference.Play("TocarSuelo");
    }

    public void CompletedAnimation(tk2dAnimatedSprite sprite, int id)
    {
        CharacterController2D.GetCharacter().SetRendererStatus(true);
        mSaltoSprite.GetComponent<Renderer>().enabled = false;
        // The callback field is invoked without being cleared, so each Saltar call supplies the
        // callback used here.
        mvCallback();
    }
}
