/*
 * Runs the cutscene in which Randal distracts Murray with a magazine while a thief slips past,
 * chaining clips, camera moves and dialog through completion callbacks.
 * RunRandalShowsMagazineToMurray sets a game variable, hides the player and plays Randal's
 * pull-out clip. A frame event in that clip swaps Murray to his magazine zone, plays the crouch
 * clip, saves the camera and moves it in. When the crouch ends, the loop clip starts, the thief
 * escapes and a chain of dialog phrases runs. After the last phrase, the camera eases back. When
 * the zoom finishes, Randal's put-away clip and Murray's stand-up clip start together. The
 * stand-up's completion restores Murray's zones and invokes the stored callback.
 */
using UnityEngine;

public class RandalRevistaMurray : MonoBehaviour
{
    public tk2dAnimatedSprite mRandalMagazine;
    public tk2dAnimatedSprite mMurrayMagazine;

    public string mDistraerMurrayAgacharseAnimationName = string.Empty;
    public string mDistraerMurrayBucleAnimationName = string.Empty;
    public string mDistraerMurrayGuardarRevistaAnimationName = string.Empty;
    public string mDistraerMurrayLevantarseAnimationName = string.Empty;
    public string mDistraerMurraySacarRevistaAnimationName = string.Empty;
    public int mRandalDistraeMurrayEventID;

    public InteractiveZone mRandalRevistaNPC;
    public InteractiveZone mMurrayNPC;
    public InteractiveZone mMurrayRevistaNPC;

    /// <summary>
    /// Inclusive range of phrase IDs shown in order. With the defaults, 6407454 through 6407458,
    /// five phrases play before the camera returns.
    /// </summary>
    public int mStartConversationID = 6407454;
    public int mEndConversationID = 6407458;
    private int mvCurrentConversationID;

    public ThiefEscaping mThief;

    private MultiplexedAnimation.Callback mvCallback;

    public Vector3 mCameraDestination = new Vector3(98.48f, 13.61f, -10f);
    public float mZoomTarget = 213.2133f;

    /// <summary>
    /// Camera position and orthographic size captured just before the cinematic move, so
    /// AdvanceConversation can ease back to them.
    /// </summary>
    private Vector3 mOriginalPosition;
    private float mOriginalZoom;

    public void RunRandalShowsMagazineToMurray(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        GameData.SetVariable("LadronEnRellanoParaPalizaBogs_6");
        DistraerMurraySacarRevistaAnimationExecute();
    }

    /************************************************************/
    /* DISTRAERS MURRAY - SACAR REVISTA                         */
    /************************************************************/
    public void DistraerMurraySacarRevistaAnimationExecute()
    {
        // The player stays hidden until the put-away clip completes.
        CharacterController2D.GetCharacter().SetVisiblity(false);

        mRandalMagazine.gameObject.SetActive(true);
        mRandalMagazine.animationEventDelegate = DistraerMurraySacarRevistaAnimationEventCallback;
        mRandalMagazine.animationCompleteDelegate = DistraerMurraySacarRevistaAnimationEndCallback;
        mRandalMagazine.GetComponent<Renderer>().enabled = true;
        mRandalMagazine.Play(mDistraerMurraySacarRevistaAnimationName);
    }

    public void DistraerMurraySacarRevistaAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("MurrayAgacharse"))
        {
            DistraerMurrayAgacharseAnimationExecute();
        }
        // If the event name is "sacaRevista", play the magazine sound
        else if (frame.eventInfo.Equals("sacaRevista"))
        {
            SoundReference.Play("SacarRevista");
        }
    }

    /// <summary>
    /// Leaves the sprite active with its renderer on, because the put-away clip later plays on this
    /// same sprite.
    /// </summary>
    public void DistraerMurraySacarRevistaAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mRandalMagazine.animationEventDelegate = null;
        mRandalMagazine.animationCompleteDelegate = null;
    }
    /************************************************************/

    /************************************************************/
    /* DISTRAERS MURRAY - GUARDAR REVISTA                       */
    /************************************************************/
    public void DistraerMurrayGuardarRevistaAnimationExecute()
    {
        // The renderer is not switched on here, so this relies on it still being enabled from the
        // pull-out clip.
        mRandalMagazine.gameObject.SetActive(true);
        mRandalMagazine.animationEventDelegate = DistraerMurrayGuardarRevistaAnimationEventCallback;
        mRandalMagazine.animationCompleteDelegate = DistraerMurrayGuardarRevistaAnimationEndCallback;

        mRandalMagazine.Play(mDistraerMurrayGuardarRevistaAnimationName);
    }

    public void DistraerMurrayGuardarRevistaAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("guardaRevista"))
        {
            SoundReference.Play("GuardarRevista");
        }
    }

    /// <summary>
    /// Clears only the completion delegate. Once the clip ends, it hides the sprite and gives
    /// control back to the player.
    /// </summary>
    public void DistraerMurrayGuardarRevistaAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mRandalMagazine.animationCompleteDelegate = null;

        mRandalMagazine.GetComponent<Renderer>().enabled = false;
        mRandalMagazine.gameObject.SetActive(false);

        CharacterController2D.GetCharacter().SetVisiblity(true);
        CharacterController2D.GetCharacter().FastPuppetSwitch(false);
        CharacterController2D.GetCharacter().SetStatus(true);
    }
    /************************************************************/

    /************************************************************/
    /* DISTRAERS MURRAY - AGACHARSE                             */
    /************************************************************/
    public void DistraerMurrayAgacharseAnimationExecute()
    {
        // Swaps the normal Murray zone for the magazine variant for the rest of the distraction.
        SetMurrayNPCStatus(false);

        mMurrayMagazine.gameObject.SetActive(true);
        mMurrayMagazine.GetComponent<Renderer>().enabled = true;
        mMurrayMagazine.animationCompleteDelegate = DistraerMurrayAgacharseAnimationEndCallback;
        mMurrayMagazine.Play(mDistraerMurrayAgacharseAnimationName);

        // Saved before SwitchToCinematic so that the values are the gameplay camera's own.
        mOriginalPosition = Camera2D.sInstance.transform.position;
        mOriginalZoom = Camera2D.sInstance.GetComponent<Camera>().orthographicSize;

        Camera2D.sInstance.SwitchToCinematic();
        CinematicCamera.sInstance.ZoomEasing(mZoomTarget, 1f, 0.30f, 0.20f);
        CinematicCamera.sInstance.MoveWithEasing(mCameraDestination, 1f, Vector2.zero/*direction*/, 0.3f, 0.20f);
    }

    /// <summary>
    /// Chains straight into the loop clip, with no completion delegate left on Murray's sprite.
    /// </summary>
    public void DistraerMurrayAgacharseAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mMurrayMagazine.animationCompleteDelegate = null;
        DistraerMurrayBucleAnimationExecute();
    }
    /************************************************************/

    /************************************************************/
    /* DISTRAERS MURRAY - BUCLE                                 */
    /************************************************************/
    public void DistraerMurrayBucleAnimationExecute()
    {
        // The loop clip gets no completion delegate; it keeps going until
        // RandalDespistaMurrayEventEndCallback calls Stop on the sprite.
        mMurrayMagazine.gameObject.SetActive(true);
        mMurrayMagazine.Play(mDistraerMurrayBucleAnimationName);

        // The thief runs its own coroutine, so the escape plays alongside the dialog rather than
        // before it.
        mThief.gameObject.SetActive(true);
        mThief.Escape();

        AudioSource talkingAudioSource = null;

        mvCurrentConversationID = mStartConversationID;
        // AdvanceConversation is passed as the phrase callback, so each phrase leads into the
        // next.
        DialogAction.ShowPhrase(mvCurrentConversationID, true, true, ref talkingAudioSource, AdvanceConversation, false, true, true, false, 0.1f);
    }

    public void AdvanceConversation()
    {
        // Worked example with the defaults: the phrase just shown was 6407458, so the ID becomes
        // 6407459. That exceeds mEndConversationID, so the camera returns instead of showing
        // another phrase.
        mvCurrentConversationID++;

        if (mvCurrentConversationID > mEndConversationID)
        {
            // Only the zoom receives RestoreCamera as its callback, so the closing clips start
            // when the zoom ends; the move runs alongside it.
            CinematicCamera.sInstance.ZoomEasing(mOriginalZoom, 1.8f, 0.30f, 0.20f, RestoreCamera);
            CinematicCamera.sInstance.MoveWithEasing(mOriginalPosition, 1.8f, Vector2.zero/*direction*/, 0.3f, 0.20f);

        }
        else
        {
            AudioSource talkingAudioSource = null;
            DialogAction.ShowPhrase(mvCurrentConversationID, true, true, ref talkingAudioSource, AdvanceConversation, false, true, true, false, 0.1f);
        }
    }

    public void RestoreCamera()
    {
        RandalDespistaMurrayEventEndCallback(false);
    }

    /// <summary>
    /// Stops the loop and then starts both closing clips in the same frame, one on each sprite.
    /// mvCallback fires when Murray's stand-up ends, while the player comes back when Randal's
    /// put-away ends.
    /// </summary>
    public void RandalDespistaMurrayEventEndCallback(bool canceled)
    {
        mMurrayMagazine.Stop();

        DistraerMurrayGuardarRevistaAnimationExecute();
        DistraerMurrayLevantarseAnimationExecute();
    }
    /************************************************************/

    /************************************************************/
    /* DISTRAERS MURRAY - LEVANTARSE                            */
    /************************************************************/
    public void DistraerMurrayLevantarseAnimationExecute()
    {
        mMurrayMagazine.gameObject.SetActive(true);
        mMurrayMagazine.animationCompleteDelegate = DistraerMurrayLevantarseAnimationEndCallback;
        mMurrayMagazine.Play(mDistraerMurrayLevantarseAnimationName);
    }

    public void DistraerMurrayLevantarseAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mMurrayMagazine.animationCompleteDelegate = null;

        mMurrayMagazine.GetComponent<Renderer>().enabled = false;
        mMurrayMagazine.gameObject.SetActive(false);

        SetMurrayNPCStatus(true);

        // Completes the cutscene for the caller that sent the message.
        mvCallback();
    }
    /************************************************************/

    private void SetMurrayNPCStatus(bool status)
    {
        // Keeps the two Murray zones opposite: true shows and enables the normal Murray, false
        // shows and enables the magazine variant.
        mMurrayNPC.SetStatus(status);
        mMurrayNPC.SetVisibility(status);

        mMurrayRevistaNPC.SetStatus(!status);
        mMurrayRevistaNPC.SetVisibility(!status);
    }
}
