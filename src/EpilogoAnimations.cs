/*
 * Runs the epilogue's scripted scenes, each started by a message handler that stores the caller's
 * completion callback in mvCallback and invokes it when its sequence ends. Bailecito swaps the
 * hidden player character for a dance sprite whose frame events play step sounds and shift its
 * depth, and BailecitoEnd restores the NPCs. Periodico shows the newspaper camera for a fixed
 * time. EndVideo starts a video and a foreground phrase together, and mvCallbacksFinished holds
 * the credits back until both have reported. Because every handler overwrites the one mvCallback
 * field, only one sequence should be running at a time.
 */
using UnityEngine;
using System.Collections;

public class EpilogoAnimations : MonoBehaviour {
    /// <summary>
    /// Completion callback of the sequence now running; a handler started before the previous one
    /// finishes replaces it, and the earlier callback is then never invoked.
    /// </summary>
    MultiplexedAnimation.Callback mvCallback;

    public GameObject mRandalAnimatedSprite;
    public tk2dAnimatedSprite mRandalBailecito;
    public tk2dAnimatedSprite mMattComiendoCereales;
    public NPC mRandalNPC;
    public NPC mMattNPC;
    public Camera mNewspaperCamera;
    public NewspaperController mNewspaperController;
    public CreditsCamera mCreditsCamera;

    /// <summary>
    /// Seconds the newspaper camera stays enabled before PeriodicoCoroutine invokes the callback.
    /// </summary>
    public float mNewspaperTime = 5;
    /// <summary>
    /// Depth given to the dance sprite on its "cambiaZ" frame event; its x and y are kept.
    /// </summary>
    public float m2ndZ = 250;

    /// <summary>
    /// Number of EndVideo completions reported so far; EndVideo resets it to 0 and the credits open
    /// on the second report, whichever of the two arrives first.
    /// </summary>
    int mvCallbacksFinished = 0;

    public void Bailecito(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        // The player character is switched out, disabled and hidden, so that only the dance sprite
        // shows Randal during the dance.
        CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
        CharacterController2D.GetCharacter().SetStatus(false);
        CharacterController2D.GetCharacter().SetRendererStatus(false);
        mRandalAnimatedSprite.SetActive(false);
        mRandalBailecito.gameObject.SetActive(true);

        mRandalBailecito.GetComponent<Renderer>().enabled = true;
        // Both delegates are set before Play() so that events from the first frames already reach
        // BailecitoEvents; the completion handler ends the sequence.
        mRandalBailecito.animationCompleteDelegate = BailecitoEnd;
        mRandalBailecito.animationEventDelegate = BailecitoEvents;
        SoundReference.Play("PasoI");
        SoundReference.Play("SilbidoBaile");
        mRandalBailecito.Play();


    }

    /// <summary>
    /// Dispatches on each frame's eventInfo string; step events alternate PasoD and PasoI sounds,
    /// and a string that matches none of them does nothing.
    /// </summary>
    public void BailecitoEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo == "cambiaZ")
        {
            mRandalBailecito.transform.position = new Vector3(mRandalBailecito.transform.position.x, mRandalBailecito.transform.position.y, m2ndZ);
        }
        else if (frame.eventInfo == "paso1D")
        {
            SoundReference.Play("PasoD");
        }
        else if (frame.eventInfo == "paso2I")
        {
            SoundReference.Play("PasoI");
        }
        else if (frame.eventInfo == "paso3D")
        {
            SoundReference.Play("PasoD");
        }
        else if (frame.eventInfo == "paso4I")
        {
            SoundReference.Play("PasoI");
        }
        else if (frame.eventInfo == "paso5D")
        {
            SoundReference.Play("PasoD");
        }
        else if (frame.eventInfo == "paso6I")
        {
            SoundReference.Play("PasoI");
        }
        else if (frame.eventInfo == "paso7D")
        {
            SoundReference.Play("PasoD");
        }
        else if (frame.eventInfo == "paso8I")
        {
            SoundReference.Play("PasoI");
        }
        else if (frame.eventInfo == "salto")
        {
            SoundReference.Play("SaltoRandalSofa");
        }
        else if (frame.eventInfo == "caerSalto")
        {
            SoundReference.Play("CaerSofa");
        }
        else if (frame.eventInfo == "sentarse")
        {
            SoundReference.Play("SentarseSofa");
        }

    }

    /// <summary>
    /// Replaces the finished dance with the two NPCs and shuts down the cereal animation, clearing
    /// its event delegate so it plays no more eating sounds; the stored callback runs only after
    /// the scene is rebuilt.
    /// </summary>
    public void BailecitoEnd(tk2dAnimatedSprite sprite, int id)
    {
        CharacterController2D.GetCharacter().SetRendererStatus(false);
        CharacterController2D.GetCharacter().SetSwitchLock(true);
        mRandalBailecito.GetComponent<Renderer>().enabled = false;
        mRandalBailecito.gameObject.SetActive(false);

        mRandalNPC.SetStatus(true);
        mRandalNPC.SetVisibility(true);

        mMattComiendoCereales.Stop();
        mMattComiendoCereales.animationEventDelegate = null;
        mMattComiendoCereales.GetComponent<Renderer>().enabled = false;
        mMattComiendoCereales.gameObject.SetActive(false);

        mMattNPC.SetVisibility(true);
        mMattNPC.SetStatus(true);
        mvCallback.Invoke();
    }

    public void Periodico(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        // Started by name, so StopCoroutine("PeriodicoCoroutine") could end it.
        StartCoroutine("PeriodicoCoroutine");
    }

    IEnumerator PeriodicoCoroutine()
    {
        mNewspaperCamera.enabled = true;
        mNewspaperController.SetSubtitle(7);
        CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_LEFT, true);
        CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_FRONT_LEFT_PICKUP);
        CharacterController2D.GetCharacter().SetPosition(new Vector3(365.4355f, -39.78f, 0));
        yield return new WaitForSeconds(mNewspaperTime);

        // The camera is turned off before the callback, so the next step starts with the newspaper
        // view already gone.
        mNewspaperCamera.enabled = false;
        mvCallback.Invoke();
    }

    public void EndVideo(MessageInfo.MessageParameters parameters)
    {
        mvCallbacksFinished = 0;
        mvCallback = parameters.mCallback;
        // Turns off the sofa zone and the eating-sound hook before the main camera is disabled and
        // the audio fades out.
        IZonesManager.SetZoneStatus("Matt_Sofa8", false);
        mMattComiendoCereales.animationEventDelegate = null;
        Camera2D.sInstance.GetComponent<Camera>().enabled = false;
        SoundSystem.GetInstance().FadeOut(3, 0);
        // Depth 30 is set only when the secondary camera and its Camera component exist.
        if ( SecondaryCamera.sInstance != null && SecondaryCamera.sInstance.GetComponent<Camera>() != null )
            SecondaryCamera.sInstance.GetComponent<Camera>().depth = 30;

        // The video and the foreground phrase run at the same time; each one reports to its own
        // callback, and those callbacks share the counter.
        VideoPlayer.PlayVideo("Tanque", VideoCallback, 0);

        DialogAction.ShowForegroundPhrase(80610492, EndPhraseCallback );

    }

    /// <summary>
    /// Waits data.y seconds and then counts as the video finishing; data.x is not read.
    /// </summary>
    IEnumerator WaitForVoiceover( Vector2 data)
    {
        yield return new WaitForSeconds(data.y);
        VideoCallback();
    }

    /// <summary>
    /// First report (e.g. the phrase ends): counter 1, return. Second report (the video ends):
    /// counter 2, credits shown with CreditsEnd as their completion.
    /// </summary>
    public void VideoCallback()
    {
        mvCallbacksFinished++;
        if (mvCallbacksFinished < 2)
            return;

        mCreditsCamera.Show(new MessageInfo.MessageParameters(null,CreditsEnd));
    }

    public void CreditsEnd() {
        MultiplexedAnimation.Callback callback = mvCallback;
        // Cleared before the call so the callback is not invoked twice.
        mvCallback = null;
        callback.Invoke();
    }

    public void EndPhraseCallback()
    {
        mvCallbacksFinished++;
        if (mvCallbacksFinished < 2)
            return;

        Debug.Log("asdfdasfasfdasf");
        mCreditsCamera.Show(new MessageInfo.MessageParameters(null, CreditsEnd));
        
    }

    /// <summary>
    /// Unlocks the achievement only when the hints variable was never set; it then hooks the eating
    /// sound and invokes the callback at once without storing it.
    /// </summary>
    public void RunMattComeCereales(MessageInfo.MessageParameters parameters) {
        if(!GameData.IsSetVariable( HintsSystem.kHintsActive ))
            SteamManager.UnlockAchievement( (int)SteamManager.Achievement.ACH_11_HINT_BOOK_NOT_USED );

        mMattComiendoCereales.animationEventDelegate = ComerEvents;
        parameters.mCallback.Invoke();
    }

    /// <summary>
    /// Only the "comer1" frame event plays a sound; other events are ignored.
    /// </summary>
    public void ComerEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
       
        if (frame.eventInfo == "comer1")
        {
            SoundReference.Play("MattComeCereales");
        }
    }
}
