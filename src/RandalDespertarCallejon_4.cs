/*
 * Plays Randal's wake-up scene: Randal's animation and a second animation with a banana and a
 * newspaper run side by side while the real player character is disabled and hidden. Each finishes
 * on its own completion delegate. The newspaper one re-enables the character, activates the
 * newspaper zone and calls back the message's sender. Randal's one shows the character at its
 * start position, reveals the banana and starts the SetMonday coroutine. The Monday number is set
 * to 4 at the start, at both endings and again in SetMonday.
 */
using System.Collections;
using UnityEngine;

public class RandalDespertarCallejon_4 : MonoBehaviour
{
    public tk2dAnimatedSprite mAnimationRandal;
    public string mDespertarAnimationName = string.Empty;

    public tk2dAnimatedSprite mAnimationPlatanoPeriodico;
    public string mPlatanoPeriodicoCaeAnimationName = string.Empty;
    public InteractiveZone mPeriodico;
    public InteractiveZone mPlatano;
    public Vector3 mRandalStartPosition;

    private MultiplexedAnimation.Callback mvCallback;

    public void RunRandalDespertarCallejon(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        //Añadimos el test para que este en este dia.
        GameData.SetMondayNumber(4);

        // Every sprite, clip name and zone must be assigned; if any is missing, nothing here
        // plays, and the stored callback is not invoked from this class.
        if (mAnimationRandal != null && mAnimationPlatanoPeriodico != null
            && !string.IsNullOrEmpty(mDespertarAnimationName)
            && !string.IsNullOrEmpty(mPlatanoPeriodicoCaeAnimationName) && mPeriodico != null && mPlatano != null)
        {
            // Status and renderer are switched off separately; the newspaper ending restores the
            // status and Randal's ending restores the renderer.
            CharacterController2D.GetCharacter().SetStatus(false);
            CharacterController2D.GetCharacter().SetRendererStatus(false);

            mAnimationRandal.animationCompleteDelegate = RandalDespiertaEndCallback;
            mAnimationRandal.animationEventDelegate = RandalLevantadoCallback;

            mAnimationPlatanoPeriodico.animationCompleteDelegate = PlatanoPeriodicoEndCallback;
            mAnimationPlatanoPeriodico.animationEventDelegate = PeriodicoCaeCallBack;

            mAnimationPlatanoPeriodico.GetComponent<Renderer>().enabled = true;
            mAnimationRandal.GetComponent<Renderer>().enabled = true;

            mAnimationRandal.Play(mDespertarAnimationName);
            mAnimationPlatanoPeriodico.Play(mPlatanoPeriodicoCaeAnimationName);
           
        }
    }

    public void RandalLevantadoCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        // The wake-up sounds are keyed to the event name animarPeriodico on Randal's clip.
        if (frame.eventInfo == "animarPeriodico")
        {
            SoundReference.Play("Levantarse");
            SoundReference.Play("Levantarse");
            SoundReference.Play("Periodico levantarse");
        }
        else
        {
            if (frame.eventInfo == "platano")
            {
            }
        }
    }

    public void PeriodicoCaeCallBack(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if(frame.eventInfo == "Periodico")
        {
        }
    }

    public void PlatanoPeriodicoEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        // Delegates are removed before the callback so later plays of this sprite do not run this
        // scene's handlers.
        mAnimationPlatanoPeriodico.animationCompleteDelegate = null;
        mAnimationPlatanoPeriodico.animationEventDelegate = null;
        mAnimationPlatanoPeriodico.GetComponent<Renderer>().enabled = false;
        mPeriodico.SetVisibility(true);
        mPeriodico.SetStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);
		GameData.SetMondayNumber(4);
        mvCallback();
    }

    public void RandalDespiertaEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mAnimationRandal.animationCompleteDelegate = null;
        mAnimationRandal.animationEventDelegate = null;
        mAnimationRandal.GetComponent<Renderer>().enabled = false;
        // The banana is only made visible here; its status is not changed in this class.
        mPlatano.SetVisibility(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetPosition(mRandalStartPosition);
        GameData.SetMondayNumber(4);
        StartCoroutine("SetMonday");
    }

    IEnumerator SetMonday()
    {
        // Removes each listed object id from the inventory through Inventory.DropObject.
        Inventory.GetInstance().DropObject(374);
        Inventory.GetInstance().DropObject(141);
        Inventory.GetInstance().DropObject(375);
        Inventory.GetInstance().DropObject(400);
        Inventory.GetInstance().DropObject(355);
        Inventory.GetInstance().DropObject(106);
        Inventory.GetInstance().DropObject(142);
        Inventory.GetInstance().DropObject(283);
        Inventory.GetInstance().DropObject(284);
        Inventory.GetInstance().DropObject(673);
        Inventory.GetInstance().DropObject(288);
        Inventory.GetInstance().DropObject(145);
        Inventory.GetInstance().DropObject(166);
        Inventory.GetInstance().DropObject(354);
        Inventory.GetInstance().DropObject(352);
        int numeroDeIntentos = 5;

        yield return new WaitForSeconds(0.5f);

        // Rechecks the Monday number every 0.5 s and sets it to 4 again while it differs, for at
        // most 5 tries, so the coroutine ends within about 3 s.
        while ( GameData.GetMondayNumber() != 4 && numeroDeIntentos > 0)
        {
            GameData.SetMondayNumber(4);
            numeroDeIntentos--;
            yield return new WaitForSeconds(0.5f);
        }
    }
}
