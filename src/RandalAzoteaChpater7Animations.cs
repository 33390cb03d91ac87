/*
 * Runs a set of scripted scene sequences, each started by a Run method or by Vortice or
 * EntraVortice, which receive MessageInfo.MessageParameters. Each entry point stores the caller's
 * completion callback in mvCallback, starts a tk2d animation or a camera fade, and reacts to frame
 * events by playing or stopping sounds. The sequence's last completion handler swaps zones or NPCs
 * and then invokes the stored callback, so only one sequence should be in flight at a time.
 * Several sprites and NPCs are created lazily by properties and destroyed again by assigning to
 * them.
 */
using UnityEngine;
using System.Collections;

public class RandalAzoteaChpater7Animations : MonoBehaviour
{
    /// <summary>
    /// Shared by the enter, evil-form and exit sequences; each one reassigns its delegates before
    /// playing its own clip on it.
    /// </summary>
    public tk2dAnimatedSprite mSallyTranformation;
    public InteractiveZone mSallyNPC;
    public InteractiveZone mEvilSallyNPC;
    /// <summary>
    /// Clip names passed to SallyTranformation.Play; an empty name reaches Play unchanged.
    /// </summary>
    public string mSallyEntersAnimationName = string.Empty;
    public string mSallyExitsAnimationName = string.Empty;
    public string mSallyTransformsAnimationName = string.Empty;
    public InteractiveZone mMattNPC;
    /// <summary>
    /// After the oil-drop sequence ends, mPickableCastorOil is shown and enabled and
    /// mHellRaiderCastorOil is hidden and disabled.
    /// </summary>
    public InteractiveZone mPickableCastorOil;
    public InteractiveZone mHellRaiderCastorOil;
    /// <summary>
    /// Passed straight to SecondaryCamera FadeOut and FadeIn in the eat sequence; the unit is
    /// whatever those methods expect.
    /// </summary>
    public float mFadeOutTime;
    public float mFadeInTime;
    /// <summary>
    /// Scene sprites used directly; their GameObjects are activated for a sequence and deactivated
    /// again when it completes.
    /// </summary>
    public tk2dAnimatedSprite mRicinoAnimation;
    public tk2dAnimatedSprite mComidosAnimation;
    public tk2dAnimatedSprite mVortexAnimation;
    public tk2dAnimatedSprite mRandalVortexAnimation;
    public tk2dAnimatedSprite mConcentrarseAnimation;

    /// <summary>
    /// Completion callback of the sequence in progress. Each entry point overwrites it, so starting
    /// a second sequence before the first finishes makes the first one's end handler call the newer
    /// callback.
    /// </summary>
    private MultiplexedAnimation.Callback mvCallback;

    /// <summary>
    /// The getter instantiates the prefab at a fixed position when the field is null, including
    /// when Unity reports a destroyed object as null, so reading it after destruction recreates it.
    /// </summary>
    public InteractiveZone SallyNPC
    {
        get
        {
            if (mSallyNPC == null)
            {
                mSallyNPC = ResourceInstantiator.InstantiateTransform("Android/azotea_7/SallyNPC", new Vector3(271.1904f, -269.4026f, 145.6278f), default(Quaternion)).GetComponent<InteractiveZone>();
            }
            return mSallyNPC;
        }
        // The assigned value is ignored: any assignment, null included, destroys the current
        // GameObject immediately and clears the field, and does nothing if there is none.
        set
        {
            if (mSallyNPC == null)
            {
                return;
            }
            DestroyImmediate(mSallyNPC.gameObject);
            mSallyNPC = null;
        }
    }

    public InteractiveZone EvilSallyNPC
    {
        get
        {
            if (mEvilSallyNPC == null)
            {
                mEvilSallyNPC = ResourceInstantiator.InstantiateTransform("Android/azotea_7/EvilSallyNPC", new Vector3(259.338f, -270.9087f, 100.603f), default(Quaternion)).GetComponent<InteractiveZone>();
            }
            return mEvilSallyNPC;
        }
        set
        {
            if (mEvilSallyNPC == null)
            {
                return;
            }
            DestroyImmediate(mEvilSallyNPC.gameObject);
            mEvilSallyNPC = null;
        }
    }

    public tk2dAnimatedSprite SallyTranformation
    {
        get
        {
            if (mSallyTranformation == null)
            {
                mSallyTranformation = ResourceInstantiator.InstantiateTransform("Android/azotea_7/SallyTransformacion", new Vector3(-165.2f, -14.59837f, 226.2559f), default(Quaternion)).GetComponent<tk2dAnimatedSprite>();
            }
            return mSallyTranformation;
        }
        set
        {
            if (mSallyTranformation == null)
            {
                return;
            }
            DestroyImmediate(mSallyTranformation.gameObject);
            mSallyTranformation = null;
        }
    }

    public tk2dAnimatedSprite VortexAnimation
    {
        get
        {
            if (mVortexAnimation == null)
            {
                mVortexAnimation = ResourceInstantiator.InstantiateTransform("Android/azotea_7/Vortex", new Vector3(84.02026f, 80.81535f, 968.1758f), default(Quaternion)).GetComponent<tk2dAnimatedSprite>();
            }
            return mVortexAnimation;
        }
        set
        {
            if (mVortexAnimation == null)
            {
                return;
            }
            DestroyImmediate(mVortexAnimation.gameObject);
            mVortexAnimation = null;
        }
    }

    public tk2dAnimatedSprite RandalVortexAnimation
    {
        get
        {
            if (mRandalVortexAnimation == null)
            {
                mRandalVortexAnimation = ResourceInstantiator.InstantiateTransform("Android/azotea_7/VortexRandal", new Vector3(-17.16089f, 95.69328f, 965.8877f), default(Quaternion)).GetComponent<tk2dAnimatedSprite>();
            }
            return mRandalVortexAnimation;
        }
        set
        {
            if (mRandalVortexAnimation == null)
            {
                return;
            }
            DestroyImmediate(mRandalVortexAnimation.gameObject);
            mRandalVortexAnimation = null;
        }
    }

    /// <summary>
    /// Plays the entrance clip on the shared transformation sprite with the footstep sound running
    /// until the "finPasos" frame event, then replaces the sprite with the interactive SallyNPC.
    /// </summary>
    public void RunSallyEntersScene(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        // Delegates are set before Play so events raised from the first frames are caught. The
        // event delegate stays assigned until the next sequence replaces it.
        SallyTranformation.animationEventDelegate = SallyEntersSceneAnimationEventCallback;
        SallyTranformation.animationCompleteDelegate = SallyEntersSceneAnimationEndCallback;
        SallyTranformation.GetComponent<Renderer>().enabled = true;

        SoundReference.Play("Pasos");

        SallyTranformation.Play(mSallyEntersAnimationName);
    }

    public void SallyEntersSceneAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        switch (frame.eventInfo)
        {
            case "finPasos":
                SoundReference.Stop("Pasos");
                break;
        }
    }

    /// <summary>
    /// Clears only the complete delegate so it cannot fire again, hides the sprite, then reads
    /// SallyNPC, which instantiates the NPC if needed, before handing control back.
    /// </summary>
    private void SallyEntersSceneAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        SallyTranformation.animationCompleteDelegate = null;
        SallyTranformation.GetComponent<Renderer>().enabled = false;

        SallyNPC.SetVisibility(true);
        SallyNPC.SetStatus(true);

        mvCallback();
    }

    /// <summary>
    /// Destroys the current SallyNPC, pauses the sound system and starts the evil-form music, then
    /// plays the transformation clip. The end handler brings in EvilSallyNPC the same way the
    /// entrance brings in SallyNPC.
    /// </summary>
    public void RunSallyChangesToEvilForm(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        // Assigning null runs the setter, which destroys the NPC's GameObject.
        SallyNPC = null;
        SallyTranformation.animationEventDelegate = SallyChangesToEvilFormEventCallback;
        SallyTranformation.animationCompleteDelegate = SallyChangesToEvilFormEndCallback;
        SallyTranformation.GetComponent<Renderer>().enabled = true;

        // The pause comes before the new music starts, so MusicaSallyMala is not the one being
        // paused.
        SoundSystem.GetInstance().Pause();

        SoundReference.Play("MusicaSallyMala");

        SallyTranformation.Play(mSallyTransformsAnimationName);
    }

    public void SallyChangesToEvilFormEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        switch (frame.eventInfo)
        {
            case "enfado":
                SoundReference.Play("SallyEnfado");
                break;
            case "transformacion":
                SoundReference.Play("SallyTransformacion");
                break;
        }
    }

    private void SallyChangesToEvilFormEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        SallyTranformation.animationCompleteDelegate = null;
        SallyTranformation.GetComponent<Renderer>().enabled = false;

        EvilSallyNPC.SetVisibility(true);
        EvilSallyNPC.SetStatus(true);

        mvCallback();
    }

    /// <summary>
    /// Destroys EvilSallyNPC and plays the exit clip; the wing sound starts on the "alas" event and
    /// is stopped in the end handler.
    /// </summary>
    public void RunSallyExitsScene(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        EvilSallyNPC = null;

        SallyTranformation.animationEventDelegate = SallyExitsSceneEventCallback;
        SallyTranformation.animationCompleteDelegate = SallyExitsSceneEndCallback;
        SallyTranformation.GetComponent<Renderer>().enabled = true;

        SallyTranformation.Play(mSallyExitsAnimationName);
    }

    public void SallyExitsSceneEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        switch (frame.eventInfo)
        {
            case "alas":
                SoundReference.Play("Alas");
                break;
        }
    }

    private void SallyExitsSceneEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        SoundReference.Stop("Alas");

        SallyTranformation.animationCompleteDelegate = null;
        SallyTranformation.GetComponent<Renderer>().enabled = false;

        // Destroys the shared sprite; a later sequence that reads SallyTranformation gets a
        // freshly instantiated copy.
        SallyTranformation = null;

        mvCallback();
    }

    /// <summary>
    /// Only starts the fade-out; the scene change happens in FadeOutCallback, and mvCallback is
    /// invoked later by CompleteEatAnimation.
    /// </summary>
    public void RunRidersEatMatt(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        SecondaryCamera.sInstance.FadeOut(mFadeOutTime, FadeOutCallback);
    }

    /// <summary>
    /// Runs while the screen is faded out, so the zone swaps, player reposition and sprite
    /// activation happen unseen before FadeIn starts the eat animation in view.
    /// </summary>
    public void FadeOutCallback()
    {
        mMattNPC.SetStatus(false);
        mMattNPC.SetVisibility(false);

        CharacterController2D.GetCharacter().SetPosition(new Vector3(-190.0921f, -231.4f, 0.0f));

        // Starts a coroutine that turns the player puppet off and on again around a facing change.
        StartCoroutine("ChangeRandal");
        // Hides the riders; with false this also hides and disables both Hambre zones, so the next
        // two calls repeat that for one of them.
        SetRidersVisibility(false);

        IZonesManager.SetZoneVisibility("Hambre_SinAceiteAzotea7", false);
        IZonesManager.SetZoneStatus("Hambre_SinAceiteAzotea7", false);
        // The complete delegate is set here and the event delegate just before Play, and both are
        // in place before playback begins.
        mComidosAnimation.gameObject.SetActive(true);
        mComidosAnimation.animationCompleteDelegate = CompleteEatAnimation;

        // Swaps the skeleton zone for its other variant, and this is not undone when the animation
        // ends.
        IZonesManager.SetZoneVisibility("Murray - esqueleto_EsqueletoAzotea7", false);
        IZonesManager.SetZoneStatus("Murray - esqueleto_EsqueletoAzotea7", false);
        IZonesManager.SetZoneVisibility("Murray - esqueleto_EsqueletoConCarneAzotea7", true);
        IZonesManager.SetZoneStatus("Murray - esqueleto_EsqueletoConCarneAzotea7", true);

        SecondaryCamera.sInstance.FadeIn(mFadeInTime, null);

        SoundReference.Play("ComerMatt");

        mComidosAnimation.animationEventDelegate = ComidosAnimatioEventCallback;
        mComidosAnimation.Play();
    }

    public void ComidosAnimatioEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        switch (frame.eventInfo)
        {
            case "lanzanRestos1":
                SoundReference.Play("LanzarRestosMatt");
                break;
                
            case "lanzanRestos2":
                SoundReference.Play("LanzarRestosMatt");
                break;
        }
    }

    /// <summary>
    /// Spreads the steps over frames: the puppet is switched off, the facing is set a frame later,
    /// and the puppet is switched back on after 0.1 seconds.
    /// </summary>
    private IEnumerator ChangeRandal()
    {
        CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
        yield return null;
        CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_LEFT, false);
        yield return new WaitForSeconds(0.1f);
        CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL);
    }

    /// <summary>
    /// Restores the riders with the default flag, which shows Hambre_Azotea7, then overrides that
    /// so only Hambre_SinAceiteAzotea7 is shown and enabled, giving the same end state as
    /// SetRidersVisibility(true, true).
    /// </summary>
    public void CompleteEatAnimation(tk2dAnimatedSprite sprite, int id)
    {
        SetRidersVisibility(true);
        IZonesManager.SetZoneVisibility("Hambre_Azotea7", false);
        IZonesManager.SetZoneStatus("Hambre_Azotea7", false);

        IZonesManager.SetZoneVisibility("Hambre_SinAceiteAzotea7", true);
        IZonesManager.SetZoneStatus("Hambre_SinAceiteAzotea7", true);

        mComidosAnimation.gameObject.SetActive(false);

        mvCallback();
    }

    /// <summary>
    /// Hides all riders while the mRicinoAnimation sprite plays; CompleteRicino restores them and
    /// makes the pickable oil available.
    /// </summary>
    public void RunCastorOilDropsToFloor(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        SetRidersVisibility(false);

        mRicinoAnimation.animationEventDelegate = EventRicino;
        mRicinoAnimation.animationCompleteDelegate = CompleteRicino;

        mRicinoAnimation.gameObject.SetActive(true);

        mRicinoAnimation.Play();
    }

    /// <summary>
    /// The three ground-hit events all play the same sound, once per hit.
    /// </summary>
    public void EventRicino(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        switch (frame.eventInfo)
        {
            case "golpe":
                SoundReference.Play("GolpeHambre");
                break;

            case "aceiteCae":
                SoundReference.Play("AceiteCae");
                break;

            case "golpeSuelo":
                SoundReference.Play("AceiteGolpeSuelo");
                break;

            case "golpeSuelo2":
                SoundReference.Play("AceiteGolpeSuelo");
                break;

            case "golpeSuelo3":
                SoundReference.Play("AceiteGolpeSuelo");
                break;
        }
    }

    /// <summary>
    /// Same zone end state as CompleteEatAnimation, plus swapping which of the two oil zones is
    /// interactive.
    /// </summary>
    public void CompleteRicino(tk2dAnimatedSprite sprite, int id)
    {
        SetRidersVisibility(true);
        IZonesManager.SetZoneVisibility("Hambre_Azotea7", false);
        IZonesManager.SetZoneStatus("Hambre_Azotea7", false);

        IZonesManager.SetZoneVisibility("Hambre_SinAceiteAzotea7", true);
        IZonesManager.SetZoneStatus("Hambre_SinAceiteAzotea7", true);

        mRicinoAnimation.gameObject.SetActive(false);

        mPickableCastorOil.SetVisibility(true);
        mPickableCastorOil.SetStatus(true);

        mHellRaiderCastorOil.SetVisibility(false);
        mHellRaiderCastorOil.SetStatus(false);

        mvCallback();
    }

    /// <summary>
    /// Starts a chain of three animations: the concentration clip, a "finInvocacion" frame event in
    /// it that opens the portal, and the portal-opening completion, which calls back the caller.
    /// The concentration clip's own end only restores the riders.
    /// </summary>
    public void Vortice(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        mConcentrarseAnimation.gameObject.SetActive(true);
        // With affectSecondHunger true, the later restore in ConcentrarEnd shows
        // Hambre_SinAceiteAzotea7 rather than Hambre_Azotea7.
        SetRidersVisibility(false, true);
        mConcentrarseAnimation.animationCompleteDelegate = ConcentrarEnd;
        mConcentrarseAnimation.animationEventDelegate = ConcentrarEvents;

        SoundReference.Play("Invocar");
        SoundReference.Play("ConcentracionJinetes");
        
        mConcentrarseAnimation.Play();
    }

    /// <summary>
    /// Opening the portal from a frame event lets it overlap the rest of the concentration clip;
    /// the vortex sprite is created on first use by the property.
    /// </summary>
    public void ConcentrarEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo == "finInvocacion")
        {
            VortexAnimation.GetComponent<Renderer>().enabled = true;
            SoundReference.Stop("Invocar");
            VortexAnimation.Play("PortalAbrir");
            SoundReference.Play("PortalAbrir");
            VortexAnimation.animationCompleteDelegate = VortexFirst;
            
        }
    }

    /// <summary>
    /// Does not call mvCallback; the sequence's completion is signalled by VortexFirst instead.
    /// </summary>
    public void ConcentrarEnd(tk2dAnimatedSprite sprite, int id)
    {
        SetRidersVisibility(true, true);
        mConcentrarseAnimation.gameObject.SetActive(false);
    }

    /// <summary>
    /// Switches the portal from its opening clip to its looping clip once, then detaches so the
    /// loop does not trigger this again.
    /// </summary>
    public void VortexFirst(tk2dAnimatedSprite sprite, int id)
    {
        VortexAnimation.animationCompleteDelegate = null;
        VortexAnimation.Play("PortalBucle");
        SoundReference.Play("Portal");
        // The field is cleared before invoking, so a new sequence that the callback starts can
        // store its own callback without it being wiped afterwards.
        MultiplexedAnimation.Callback callback = mvCallback;
        mvCallback = null;
        callback();
    }

    /// <summary>
    /// Enables navmesh polygon 4 so the forced walk can reach the target point, switches the puppet
    /// off, and walks the player there; RandalAtStairs continues the sequence on arrival.
    /// </summary>
    public void EntraVortice(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        NavMeshStructure.SetPolygonStatus(4, true);
        
        CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
        CharacterController2D.GetCharacter().ForceDestination(new Vector3(152.23f, -84.00f, 0.0f), false, false, RandalAtStairs);
    }

    /// <summary>
    /// The cancelled flag is ignored; the swap to the vortex animation starts whether or not the
    /// walk completed.
    /// </summary>
    public void RandalAtStairs(bool cancelled)
    {
        StartCoroutine("SwitchCoroutine");
    }

    /// <summary>
    /// After a short delay, disables the player character and its renderer and shows
    /// RandalVortexAnimation in its place.
    /// </summary>
    private IEnumerator SwitchCoroutine()
    {
        yield return new WaitForSeconds(0.1f);

        CharacterController2D.GetCharacter().SetStatus(false);
        CharacterController2D.GetCharacter().SetRendererStatus(false);

        RandalVortexAnimation.GetComponent<Renderer>().enabled = true;
        RandalVortexAnimation.animationEventDelegate = RandalVortexEvent;
        RandalVortexAnimation.animationCompleteDelegate = RandalVortexFinished;
        RandalVortexAnimation.Play();
    }

    public void RandalVortexEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        switch (frame.eventInfo)
        {
            case "escaleras":
                SoundReference.Play("RandalSubeEscaleras");
                break;

            case "finEscaleras":
                SoundReference.Stop("RandalSubeEscaleras");
                break;

            case "saltoRandal":
                SoundReference.Play("SaltoRandalPortal");
                break;

            case "atraviesaPortal":
                SoundReference.Play("RandalAtraviesaPortal");
                break;

            case "chispaPortal":
                SoundReference.Play("ChispaFinalPortal");
                break;
        }
    }

    /// <summary>
    /// Hides the vortex sprite but leaves the player disabled, shifts the player 1000 units along
    /// z, and then calls back the caller.
    /// </summary>
    public void RandalVortexFinished(tk2dAnimatedSprite sprite, int id)
    {
        RandalVortexAnimation.animationCompleteDelegate = null;

        RandalVortexAnimation.GetComponent<Renderer>().enabled = false;

        CharacterController2D.GetCharacter().transform.position += new Vector3(0, 0, 1000);

        mvCallback();
    }

    /// <summary>
    /// The three other riders only have their visibility changed; the two Hambre zones also have
    /// their status set. For example, false hides and disables both Hambre zones; (true, false)
    /// shows Hambre_Azotea7 and hides the other; (true, true) does the reverse.
    /// </summary>
    public void SetRidersVisibility(bool status, bool affectSecondHunger = false)
    {
        IZonesManager.SetZoneVisibility("Guerra_Azotea7", status);
        IZonesManager.SetZoneVisibility("Peste_Azotea7", status);
        IZonesManager.SetZoneVisibility("Muerte_Azotea7", status);

        // Hiding ignores affectSecondHunger.
        if(status == false)
        {
            IZonesManager.SetZoneVisibility("Hambre_Azotea7", false);
            IZonesManager.SetZoneStatus("Hambre_Azotea7", false);

            IZonesManager.SetZoneVisibility("Hambre_SinAceiteAzotea7", false);
            IZonesManager.SetZoneStatus("Hambre_SinAceiteAzotea7", false);
        }
        else
        {
            if(affectSecondHunger)
            {
                IZonesManager.SetZoneVisibility("Hambre_Azotea7", false);
                IZonesManager.SetZoneStatus("Hambre_Azotea7", false);

                IZonesManager.SetZoneVisibility("Hambre_SinAceiteAzotea7", true);
                IZonesManager.SetZoneStatus("Hambre_SinAceiteAzotea7", true);
            }
            else
            {
                IZonesManager.SetZoneVisibility("Hambre_Azotea7", true);
                IZonesManager.SetZoneStatus("Hambre_Azotea7", true);

                IZonesManager.SetZoneVisibility("Hambre_SinAceiteAzotea7", false);
                IZonesManager.SetZoneStatus("Hambre_SinAceiteAzotea7", false);
            }
        }
    }
}
