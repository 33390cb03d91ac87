/*
 * Runs a scripted bar scene: a dialog-driven conversation, plus a set of animation steps that are
 * started by message handlers and hand control back through callbacks. Many props are created
 * lazily by property getters from resource paths at fixed positions, and are destroyed immediately
 * when any value is assigned to the property. The conversation chains Persistence events, dialogs
 * 125900 and 126200 and two full-screen text fades, then changes level. Each animation handler
 * stores its caller's callback in the single shared slot mvAnimationCallback, plays a tk2d clip,
 * and the clip's completion delegate clears that slot and invokes the callback.
 */
using System.Collections;
using UnityEngine;

public class ConversacionFinalBar : MonoBehaviour
{
    /// <summary>
    /// Phrase ID looked up through XMLTextReader.GetPhrase for the first text fade, which runs once
    /// options 0, 1 and 3 of dialog 125900 have all been chosen.
    /// </summary>
    public int mHalfHourPhraseID = 70210710;
    /// <summary>
    /// Phrase ID for the second text fade, which runs once options 1, 2 and 3 of dialog 126200 have
    /// all been chosen.
    /// </summary>
    public int m5RoundsPhraseID = 70210822;

    /// <summary>
    /// Duration in seconds passed to the SecondaryCamera FadeOut and FadeIn calls. The final fade
    /// callback waits mFadeLength - 0.5 seconds after FadeIn starts, so the default 0.6 gives 0.1
    /// s.
    /// </summary>
    public float mFadeLength = 0.6f;
    /// <summary>
    /// Seconds the text stays at full alpha between its fade-in ramp and its fade-out ramp.
    /// </summary>
    public float mTextDuration = 4f;
    /// <summary>
    /// Seconds between the start of the screen fade-out and the faded-out callback, which is when
    /// the text alpha ramp begins.
    /// </summary>
    public float mTextStartTime = 1.1f;
    /// <summary>
    /// Alpha change per second for both text ramps. At 2, each ramp from 0 to 1 or back takes about
    /// 0.5 s.
    /// </summary>
    public float mTextFadeSpeed = 2f;
    /// <summary>
    /// Seconds between hiding the text and starting the screen fade-in.
    /// </summary>
    public float mAfterTextTime = 0.8f;

    /// <summary>
    /// Prefab names passed to RamResourcesLoader.Instantiate by the four lazy properties below.
    /// Each one is read only on the first access to its property.
    /// </summary>
    public string mJinetesSpriteString = "JinetesEntrada";
    public string mElaineDrinksString = "ElaineSirveBebida";
    public string mRandalCinematicInterfaceString = "RandalPuppet";
    public string mMattCinematicInterfaceString = "MattPuppet";

    /// <summary>
    /// Loose beer sprite. ConversacionFinalCoroutine turns it on, and RandalSientaEnd hides it once
    /// the jar prop replaces it.
    /// </summary>
    public tk2dAnimatedSprite mCervezaRandalSuelta;

    /// <summary>
    /// RandalSienta deactivates both of these so that only the sitting animation shows Randal.
    /// </summary>
    public GameObject mRandalAnimatedSprite;
    public GameObject mRandalCinematicSprite;
    public GameObject mParche;
    /// <summary>
    /// RandalSienta destroys every entry with DestroyImmediate.
    /// </summary>
    public GameObject[] mObjectsToDestroyOnStart;
 
    /// <summary>
    /// Text mesh that TextFadeCoroutine fills with a phrase and fades by changing its material
    /// alpha.
    /// </summary>
    public tk2dTextMesh mText;

    /// <summary>
    /// These public sprite fields are also the backing fields of the lazy properties below. An
    /// object assigned in the inspector is returned as is, and a prefab is instantiated only while
    /// the field is null.
    /// </summary>
    public tk2dAnimatedSprite mMattLevantarse;
    public tk2dAnimatedSprite mMattLevantarseAVomitar;

    public tk2dAnimatedSprite mSallyAgarron;
    public tk2dAnimatedSprite mSallyBirraMatt;
    public tk2dAnimatedSprite mSallyOjosRojos;
    public tk2dAnimatedSprite mSallyPatada;

    public tk2dAnimatedSprite mRandalSentarse;
    /// <summary>
    /// Backing field of mJinetesSprite, filled on the first get.
    /// </summary>
    private tk2dAnimatedSprite jinetesSprite;
    public tk2dAnimatedSprite mRandalLanzaCerveza;
    public tk2dSprite mRandalLanzaCervezaEstatico;

    /// <summary>
    /// The four riders, which SetRidersStatus toggles together.
    /// </summary>
    public InteractiveZone mLaMuerteNPC;
    public InteractiveZone mLaPesteNPC;
    public InteractiveZone mElHambreNPC;
    public InteractiveZone mLaGuerraNPC;
    /// <summary>
    /// Sprite collection that SetCheckPoint1 switches MattLevantarse to, using the frame "Matt a
    /// barra0055".
    /// </summary>
    public tk2dSpriteCollectionData mMattCollectionBarra;

    /// <summary>
    /// MattLevantarse uses this position and scale while it plays MattBarraIr and again at the
    /// "atlasChange" event. The values it had before are kept in the two fields that follow.
    /// </summary>
    public Vector3 mMattJarSpritePosition = new Vector3(979.3f, -2.7f, 0f);
    public Vector3 mMattJarSpriteScale = new Vector3(0.558f, 0.558f, 1.0f);
    /// <summary>
    /// MattLevantaCerveza saves these; the "jarraVacia" event and SetCheckPoint1 restore them. They
    /// stay at zero until MattLevantaCerveza has run, so restoring before that would set a zero
    /// scale.
    /// </summary>
    private Vector3 mvPrevMattJarSpritePosition = Vector3.zero;
    private Vector3 mvPrevMattJarSpriteScale = Vector3.zero;
    /// <summary>
    /// Backing field of mElaineServir.
    /// </summary>
    private tk2dAnimatedSprite elaineDrinks;

    /// <summary>
    /// Backing fields of the two cinematic interface properties. SetCharactersStatus toggles their
    /// game objects.
    /// </summary>
    private CharacterCinematicInterface randalCinematicInterface;
    private CharacterCinematicInterface mattCinematicInterface;

    private MultiplexedAnimation.Callback mvCallback;

    /// <summary>
    /// On the first get, instantiates the prefab named by mJinetesSpriteString and caches its
    /// tk2dAnimatedSprite. Later gets return the cached one. Unity's null check is also true for a
    /// destroyed object, so a destroyed instance is created again on the next get.
    /// </summary>
    public tk2dAnimatedSprite mJinetesSprite
    {
        get
        {
            if (jinetesSprite == null)
                jinetesSprite = RamResourcesLoader.Instantiate(mJinetesSpriteString).
                    GetComponent<tk2dAnimatedSprite>();

            return jinetesSprite;
        }
    }

    /// <summary>
    /// Same lazy pattern for Elaine's serving animation, which MattVolver plays and
    /// ElaineBeerComplete hides.
    /// </summary>
    public tk2dAnimatedSprite mElaineServir
    {
        get
        {
            if (elaineDrinks == null)
                elaineDrinks = RamResourcesLoader.Instantiate(mElaineDrinksString).
                    GetComponent<tk2dAnimatedSprite>();

            return elaineDrinks;
        }
    }

    /// <summary>
    /// Same lazy pattern, caching a CharacterCinematicInterface. CheckPoint2FadedChanges drives its
    /// body parts, and SetCharactersStatus toggles its game object.
    /// </summary>
    public CharacterCinematicInterface mRandalCinematicInterface
    {
        get
        {
            if (randalCinematicInterface == null)
                randalCinematicInterface = RamResourcesLoader.Instantiate(mRandalCinematicInterfaceString).
                    GetComponent<CharacterCinematicInterface>();

            return randalCinematicInterface;
        }
    }

    /// <summary>
    /// Matt's cinematic interface. ConversacionFinal activates it, CheckPoint2FadedChanges makes it
    /// sway, and its mEyeTransform becomes the speaker that Randal's pupils follow.
    /// </summary>
    public CharacterCinematicInterface mMattCinematicInterface
    {
        get
        {
            if (mattCinematicInterface == null)
                mattCinematicInterface = RamResourcesLoader.Instantiate(mMattCinematicInterfaceString).
                    GetComponent<CharacterCinematicInterface>();

            return mattCinematicInterface;
        }
    }

    /// <summary>
    /// The getter instantiates the prefab at a fixed position through ResourceInstantiator. The
    /// setter ignores the value it is given: every assignment (null throughout this class) destroys
    /// the current instance immediately and clears the field, so the next get builds a new one.
    /// Several methods read such a property into an unused local only to force it to be created.
    /// </summary>
    public tk2dAnimatedSprite MattLevantarse
    {
        get
        {
            if (mMattLevantarse == null)
                mMattLevantarse = ResourceInstantiator.InstantiateTransform(
                    "Android/bar_7/MattLevantarse", new Vector3(979.7332f, -4.788658f, 0)).
                    GetComponent<tk2dAnimatedSprite>();

            return mMattLevantarse;
        }
        // Does nothing when there is no instance, so assigning null twice is harmless.
        set
        {
            if (mMattLevantarse == null)
                return;

            DestroyImmediate(mMattLevantarse.gameObject);
            mMattLevantarse = null;
        }
    }

    /// <summary>
    /// Sprite for Sally grabbing Randal. MattLevantarseEvents starts it at "Agarrar",
    /// SallySueltaRandal replays it, and CheckPoint1_2 destroys it once dialog 125900 is complete.
    /// </summary>
    public tk2dAnimatedSprite SallyAgarron
    {
        get
        {
            if (mSallyAgarron == null)
                mSallyAgarron = ResourceInstantiator.InstantiateTransform(
                    "Android/bar_7/SallyAgarronRandal", new Vector3(979.8348f, -2.461662f, 0f)).
                    GetComponent<tk2dAnimatedSprite>();

            return mSallyAgarron;
        }
        set
        {
            if (mSallyAgarron == null)
                return;

            DestroyImmediate(mSallyAgarron.gameObject);
            mSallyAgarron = null;
        }
    }

    /// <summary>
    /// Holds a root Transform with no component lookup. Its interaction zone,
    /// "Sally_barNpcAgarron", is toggled by SetAgarronCharactersStatus, which reads this property
    /// first so that the object exists.
    /// </summary>
    private Transform mvSallyAgarronNPC;
    public Transform SallyAgarronNPC
    {
        get
        {
            if (mvSallyAgarronNPC == null)
                mvSallyAgarronNPC = ResourceInstantiator.InstantiateTransform("Android/bar_7/SallyNPC_Agarron", new Vector3(826.6143f, -99.18715f, 20.70589f));

            return mvSallyAgarronNPC;
        }
        set
        {
            if (mvSallyAgarronNPC == null)
                return;

            DestroyImmediate(mvSallyAgarronNPC.gameObject);
            mvSallyAgarronNPC = null;
        }
    }
    
    /// <summary>
    /// Sprite for the forced-drink clip. SallyObligaMatt plays it, and SallyObligaMattEnd destroys
    /// it.
    /// </summary>
    public tk2dAnimatedSprite SallyBirraMatt
    {
        get
        {
            if (mSallyBirraMatt == null)
                mSallyBirraMatt = ResourceInstantiator.InstantiateTransform(
                    "Android/bar_7/SallyBirraMatt", new Vector3(980.2101f, -3.228882f, -8.6875f)).
                    GetComponent<tk2dAnimatedSprite>();

            return mSallyBirraMatt;
        }
        set
        {
            if (mSallyBirraMatt == null)
                return;

            DestroyImmediate(mSallyBirraMatt.gameObject);
            mSallyBirraMatt = null;
        }
    }

    private Transform mvSallyNPC;
    /// <summary>
    /// Sally's NPC object. ConversacionFinal and SetCharactersStatus create it before toggling
    /// "Sally_barNpc7", and SetStaticSally takes its PupilControl from this object's children.
    /// </summary>
    public Transform SallyNPC
    {
        get
        {
            if (mvSallyNPC == null)
                mvSallyNPC = ResourceInstantiator.InstantiateTransform("Android/bar_7/SallyNPC", new Vector3(1102.224f, -138.1329f, 52.17664f));

            return mvSallyNPC;
        }
        set
        {
            if (mvSallyNPC == null)
                return;

            DestroyImmediate(mvSallyNPC.gameObject);
            mvSallyNPC = null;
        }
    }

    private Transform mvSallyNPC_OjosRojos;
    /// <summary>
    /// Created at the end of SallyOjosRojos, and destroyed by SallyOjosRojosVolver right after the
    /// reverse clip starts.
    /// </summary>
    public Transform SallyNPC_OjosRojos
    {
        get
        {
            if (mvSallyNPC_OjosRojos == null)
                mvSallyNPC_OjosRojos = ResourceInstantiator.InstantiateTransform("Android/bar_7/SallyNPC_OjosRojos", new Vector3(1083.75f, -138.2866f, -3.084394f));

            return mvSallyNPC_OjosRojos;
        }
        set
        {
            if (mvSallyNPC_OjosRojos == null)
                return;

            DestroyImmediate(mvSallyNPC_OjosRojos.gameObject);
            mvSallyNPC_OjosRojos = null;
        }
    }
    
    /// <summary>
    /// Still frame left on screen after the throw clip ends. It is destroyed by
    /// SetCheckpointAndDisableRandalLanzaCerveza or by SetRebobinadoAndDisableRandalLanzaCerveza.
    /// </summary>
    public tk2dSprite RandalLanzaCervezaEstatico
    {
        get
        {
            if (mRandalLanzaCervezaEstatico == null)
                mRandalLanzaCervezaEstatico = ResourceInstantiator.InstantiateTransform(
                    "Android/bar_7/RandalLanzaCervezaStatico", new Vector3(980.2101f, -3.228912f, 59.3125f)).
                    GetComponent<tk2dSprite>();

            return mRandalLanzaCervezaEstatico;
        }
        set
        {
            if (mRandalLanzaCervezaEstatico == null)
                return;

            DestroyImmediate(mRandalLanzaCervezaEstatico.gameObject);
            mRandalLanzaCervezaEstatico = null;
        }
    }

    /// <summary>
    /// Animated throw played by CervezaCara. CervezaCaraEnd destroys it once the still frame has
    /// taken its place.
    /// </summary>
    public tk2dAnimatedSprite RandalLanzaCerveza
    {
        get
        {
            if (mRandalLanzaCerveza == null)
                mRandalLanzaCerveza = ResourceInstantiator.InstantiateTransform(
                    "Android/bar_7/RandalLanzaCerveza", new Vector3(980.2101f, -3.228912f, 59.3125f)).
                    GetComponent<tk2dAnimatedSprite>();

            return mRandalLanzaCerveza;
        }
        set
        {
            if (mRandalLanzaCerveza == null)
                return;

            DestroyImmediate(mRandalLanzaCerveza.gameObject);
            mRandalLanzaCerveza = null;
        }
    }

    /// <summary>
    /// Sitting animation played by RandalSienta and destroyed by RandalSientaEnd.
    /// </summary>
    public tk2dAnimatedSprite RandalSentarse
    {
        get
        {
            if (mRandalSentarse == null)
                mRandalSentarse = ResourceInstantiator.InstantiateTransform(
                    "Android/bar_7/RandalSentarseBar", new Vector3(1073.822f, -103.6923f, 51.3125f)).
                    GetComponent<tk2dAnimatedSprite>();

            return mRandalSentarse;
        }
        set
        {
            if (mRandalSentarse == null)
                return;

            DestroyImmediate(mRandalSentarse.gameObject);
            mRandalSentarse = null;
        }
    }
  
    /// <summary>
    /// One instance plays two clips: SallyOjosRojos plays the first, and SallyOjosRojosVolver plays
    /// the reverse on the same object. Only SallyOjosRojosVolverEnd destroys it.
    /// </summary>
    public tk2dAnimatedSprite SallyOjosRojosTk2d
    {
        get
        {
            if (mSallyOjosRojos == null)
                mSallyOjosRojos = ResourceInstantiator.InstantiateTransform(
                    "Android/bar_7/SallyOjosRojos", new Vector3(980.2101f, -3.228912f, 59.3125f)).
                    GetComponent<tk2dAnimatedSprite>();

            return mSallyOjosRojos;
        }
        set
        {
            if (mSallyOjosRojos == null)
                return;

            DestroyImmediate(mSallyOjosRojos.gameObject);
            mSallyOjosRojos = null;
        }
    }

    /// <summary>
    /// Kick animation. SallyPatada creates it, and SallyPatadaEnd destroys it.
    /// </summary>
    public tk2dAnimatedSprite SallyPatadaTk2d
    {
        get
        {
            if (mSallyPatada == null)
                mSallyPatada = ResourceInstantiator.InstantiateTransform(
                    "Android/bar_7/SallyPatadaRandal", new Vector3(980.2101f, -3.228912f, 52f)).
                    GetComponent<tk2dAnimatedSprite>();

            return mSallyPatada;
        }
        set
        {
            if (mSallyPatada == null)
                return;

            DestroyImmediate(mSallyPatada.gameObject);
            mSallyPatada = null;
        }
    }

    public tk2dAnimatedSprite MattLevantarseAVomitar
    {
        get
        {
            if (mMattLevantarseAVomitar == null)
                mMattLevantarseAVomitar = ResourceInstantiator.InstantiateTransform(
                    "Android/bar_7/MattLevantarseAVomitar", new Vector3(980.2101f, -3.783936f, -8.6875f)).
                    GetComponent<tk2dAnimatedSprite>();

            return mMattLevantarseAVomitar;
        }
        set
        {
            if (mMattLevantarseAVomitar == null)
                return;

            DestroyImmediate(mMattLevantarseAVomitar.gameObject);
            mMattLevantarseAVomitar = null;
        }
    }

    private Transform mvJarraMediaRandal;
    /// <summary>
    /// Jar prop created by RandalSientaEnd when the loose beer is hidden.
    /// </summary>
    public Transform JarraMediaRandal
    {
        get
        {
            if (mvJarraMediaRandal == null)
                mvJarraMediaRandal = ResourceInstantiator.InstantiateTransform("Android/bar_7/CervezaRandal", new Vector3(711.4032f, -279.5428f, 41.18039f));

            return mvJarraMediaRandal;
        }
        set
        {
            if (mvJarraMediaRandal == null)
                return;

            DestroyImmediate(mvJarraMediaRandal.gameObject);
            mvJarraMediaRandal = null;
        }
    }

    private Transform mvJarras5Rondas;
    /// <summary>
    /// Jar set created by CheckPoint2FadedChanges while the screen is faded out.
    /// </summary>
    public Transform Jarras5Rondas
    {
        get
        {
            if (mvJarras5Rondas == null)
                mvJarras5Rondas = ResourceInstantiator.InstantiateTransform("Android/bar_7/Jarras5Rondas", new Vector3(980.1f, -280.06f, 39.52573f));

            return mvJarras5Rondas;
        }
        set
        {
            if (mvJarras5Rondas == null)
                return;

            DestroyImmediate(mvJarras5Rondas.gameObject);
            mvJarras5Rondas = null;
        }
    }

    private Transform mvJarrasMediaHora;
    /// <summary>
    /// Created by HalfHourFadedChanges, then destroyed by CheckPoint2FadedChanges when the
    /// five-round jars replace it.
    /// </summary>
    public Transform JarrasMediaHora
    {
        get
        {
            if (mvJarrasMediaHora == null)
                mvJarrasMediaHora = ResourceInstantiator.InstantiateTransform("Android/bar_7/JarrasMediaHora", new Vector3(1001.122f, -150.758f, 39.64468f));

            return mvJarrasMediaHora;
        }
        set
        {
            if (mvJarrasMediaHora == null)
                return;

            DestroyImmediate(mvJarrasMediaHora.gameObject);
            mvJarrasMediaHora = null;
        }
    }

    private Transform mvJarrasVacias;
    public Transform JarrasVacias
    {
        get
        {
            if (mvJarrasVacias == null)
                mvJarrasVacias = ResourceInstantiator.InstantiateTransform("Android/bar_7/JarrasVacias", new Vector3(980.1f, -280.06f, 3.885376f));

            return mvJarrasVacias;
        }
        set
        {
            if (mvJarrasVacias == null)
                return;

            DestroyImmediate(mvJarrasVacias.gameObject);
            mvJarrasVacias = null;
        }
    }

    private Transform mvPuertaAbierta;
    /// <summary>
    /// Created by MattACallejonEnd together with the "PuertaBarAbiertaFinal_7" zone.
    /// </summary>
    public Transform PuertaAbierta
    {
        get
        {
            if (mvPuertaAbierta == null)
                mvPuertaAbierta = ResourceInstantiator.InstantiateTransform("Android/bar_7/PuertaAbierta", new Vector3(980.2101f, -3.228912f, 933.6918f));

            return mvPuertaAbierta;
        }
        set
        {
            if (mvPuertaAbierta == null)
                return;

            DestroyImmediate(mvPuertaAbierta.gameObject);
            mvPuertaAbierta = null;
        }
    }

    /// <summary>
    /// Sets the interaction status and the visibility of all four riders to the same value.
    /// </summary>
    public void SetRidersStatus(bool status)
    {
        mLaMuerteNPC.SetStatus(status);
        mLaMuerteNPC.SetVisibility(status);
        mLaPesteNPC.SetStatus(status);
        mLaPesteNPC.SetVisibility(status);
        mElHambreNPC.SetStatus(status);
        mElHambreNPC.SetVisibility(status);
        mLaGuerraNPC.SetStatus(status);
        mLaGuerraNPC.SetVisibility(status);
    }

    /// <summary>
    /// Entry handler for the conversation. It invokes the message callback at once instead of
    /// waiting, so the caller goes on while this sequence moves forward through its own event and
    /// dialog callbacks. It makes the Sally NPC interactive, hides both Randal bar zones, and hides
    /// mParche before starting the coroutine.
    /// </summary>
    public void ConversacionFinal(MessageInfo.MessageParameters parameters)
    {
        InputManager.Push(1);
        
        parameters.mCallback();

        mMattCinematicInterface.gameObject.SetActive(true);

        // Reading the property creates Sally's NPC object before its zone is made visible and
        // active.
        Transform sallyNPC = SallyNPC;

        IZonesManager.SetZoneVisibility("Sally_barNpc7", true);
        IZonesManager.SetZoneStatus("Sally_barNpc7", true);

        IZonesManager.SetZoneVisibility("Otro Randal_BarEspaldas7", false);
        IZonesManager.SetZoneStatus("Otro Randal_BarEspaldas7", false);
        IZonesManager.SetZoneVisibility("Otro Randal_Bar7", false);
        IZonesManager.SetZoneStatus("Otro Randal_Bar7", false);

        mParche.gameObject.SetActive(false);

        mElaine.FixedTarget("ElaineSallyEyesTarget", true);
        // Started by name as a string, so renaming the coroutine method breaks this call only at
        // run time.
        StartCoroutine("ConversacionFinalCoroutine");
    }

    /// <summary>
    /// Waits 0.1 s, shows the loose beer, waits 0.5 s, then starts the event chain 701954 →
    /// Callback701954 → 7011257 → Callback7011257 → 7011258 → CheckPoint1.
    /// </summary>
    private IEnumerator ConversacionFinalCoroutine()
    {
        yield return new WaitForSeconds(0.1f);
        mCervezaRandalSuelta.gameObject.SetActive(true);
        mCervezaRandalSuelta.GetComponent<Renderer>().enabled = true;
        yield return new WaitForSeconds(0.5f);
        Persistence.GetEvent(701954).ExecuteActions(IEvent.EventMode.NORMAL, Callback701954, null);
    }

    /// <summary>
    /// The cancelled flag is ignored here and by every later event callback, so the chain goes on
    /// even when an event is cancelled.
    /// </summary>
    public void Callback701954(bool cancelled)
    {
        Persistence.GetEvent(7011257).ExecuteActions(IEvent.EventMode.NORMAL, Callback7011257, null);
    }

    public void Callback7011257(bool cancelled)
    {
        Persistence.GetEvent(7011258).ExecuteActions(IEvent.EventMode.NORMAL, CheckPoint1, null);
    }

    /// <summary>
    /// Runs event 7011257, then shows dialog 125900. CheckPoint1_2 also re-enters here when the
    /// option at absolute index 2 is picked.
    /// </summary>
    public void CheckPoint1(bool cancelled)
    {
        Persistence.GetEvent(7011257).ExecuteActions(IEvent.EventMode.NORMAL, new IEvent.ActionBranchFinishCallback(CheckPoint1_1), null);
    }

    public void CheckPoint1_1(bool cancelled)
    {
        DialogManager.ShowDialog(125900, true, CheckPoint1_2);
    }

    /// <summary>
    /// The selected argument is unused; the branch depends on DialogManager.GetLastAbsoluteIndex
    /// and on the dialog's chosen set. For example, picking 0 and then 3 shows the dialog again,
    /// picking 2 restarts from CheckPoint1, and picking 1 after 0 and 3 completes {0, 1, 3} and
    /// moves to the half-hour fade.
    /// </summary>
    public void CheckPoint1_2(int selected)
    {
        InputManager.Push(1);

        // Absolute index 2 goes back through CheckPoint1, which replays event 7011257 before the
        // dialog is shown again.
        if (DialogManager.GetLastAbsoluteIndex() == 2)
        {
            CheckPoint1(false);
            return;
        }

        Dialog dialog = DialogManager.GetInstance().GetDialog(125900);
        int[] last = { 0, 1, 3 };

        if (dialog.AllChosen(last))
        {
            // These assignments trigger the setters, which destroy the grab sprites, the grab NPC
            // and Matt's sprite before the time skip.
            SallyAgarron = null;
            SallyAgarronNPC = null;
            MattLevantarse = null;
            // HalfHourFadedChanges runs while the screen is black, and HalfHourLater runs after
            // the screen has faded back in.
            TextFade(mHalfHourPhraseID, HalfHourLater, HalfHourFadedChanges);
        }
        else
        {
            DialogManager.ShowDialog(125900, true, CheckPoint1_2);
        }
    }

    /// <summary>
    /// Runs behind the fade. It creates the half-hour jars, shows their zone, and hides
    /// mJarraVaciaMatt7.
    /// </summary>
    public void HalfHourFadedChanges()
    {
        Transform jarrasMediaHora = JarrasMediaHora;
        IZonesManager.SetZoneVisibility("jarras_media_hora_7", true);
        mJarraVaciaMatt7.SetVisibility(false);
        mJarraVaciaMatt7.gameObject.SetActive(false);
    }

    /// <summary>
    /// -1 marks the first entry, which CheckPoint2 handles apart from any dialog choice.
    /// </summary>
    public void HalfHourLater()
    {
        CheckPoint2(-1);
    }

    /// <summary>
    /// On the first entry (-1), or when absolute index 0 is picked, event 7011261 runs and
    /// Callback7011261 shows dialog 126200 again. The || short-circuits, so GetLastAbsoluteIndex is
    /// not read when selected is -1. Otherwise the five-rounds fade starts once options 1, 2 and 3
    /// have all been chosen, and the dialog is shown again if not.
    /// </summary>
    public void CheckPoint2(int selected)
    {
        InputManager.Push(1);


        if ((selected == -1) || (DialogManager.GetLastAbsoluteIndex() == 0))
        {
            Persistence.GetEvent(7011261).ExecuteActions(IEvent.EventMode.NORMAL, Callback7011261, null);
            return;
        }

        Dialog dialog = DialogManager.GetInstance().GetDialog(126200);
        int[] last = { 1, 2, 3 };

        if (dialog.AllChosen(last))
        {
            // CheckPoint2FadedChanges runs behind the fade, and CheckPoint2End runs after the
            // fade-in.
            TextFade(m5RoundsPhraseID, CheckPoint2End, CheckPoint2FadedChanges);
        }
        else
        {
            DialogManager.ShowDialog(126200, true, CheckPoint2);
        }
    }

    /// <summary>
    /// Behind the fade, swaps the half-hour jars for the five-round set and destroys the old jars.
    /// It starts a head sway and half-closes the eyelids on both characters, points Randal's pupils
    /// at Matt's eye, and puts Matt's pupils in sway mode.
    /// </summary>
    public void CheckPoint2FadedChanges()
    {
        Transform jarras5Rondas = Jarras5Rondas;

        IZonesManager.SetZoneVisibility("jarras_media_hora_7", false);
        IZonesManager.SetZoneVisibility("jarras_5_rondas_7", true);
        JarrasMediaHora = null;

        mRandalCinematicInterface.mBodyParts.mHeadController.StartSway(-15f, -9f, 5f, true);
        mRandalCinematicInterface.mBodyParts.mEyelidControl.SetTopEyelid(0.9f);
        mRandalCinematicInterface.mBodyParts.mEyelidControl.SetBottomEyelid(0.9f);
        mRandalCinematicInterface.mBodyParts.mPupilControl.NewSpeaker(mMattCinematicInterface.mEyeTransform);

        mMattCinematicInterface.mBodyParts.mHeadController.StartSway(-10f, 18f, 10f, true);
        mMattCinematicInterface.mBodyParts.mEyelidControl.SetTopEyelid(0.8f);
        mMattCinematicInterface.mBodyParts.mEyelidControl.SetBottomEyelid(0.9f);
        mMattCinematicInterface.mBodyParts.mPupilControl.SwayMode(true, 35f, 10f, new Vector4(9f, 2f, -11f, -2f), true);

        // OpcionKartsFueraEnd and JinetesFeriaFueraEnd set FalloConversacionFinal, so taking
        // either rewind path blocks achievement 19.
        if (!GameData.IsSetVariable("FalloConversacionFinal"))
            SteamManager.UnlockAchievement(19);
    }

    public void Callback7011261(bool cancelled)
    {
        DialogManager.ShowDialog(126200, true, CheckPoint2);
    }

    /// <summary>
    /// Runs the last event; its callback changes the level to "callejonBarCinematica_7".
    /// </summary>
    public void CheckPoint2End()
    {
        Persistence.GetEvent(7011264).ExecuteActions(IEvent.EventMode.NORMAL, Callback7011264, null);
    }

    public void Callback7011264(bool cancelled)
    {
        GameData.ChangeLevel("callejonBarCinematica_7", true, null, 0f);
    }

    /// <summary>
    /// Switches to the cinematic camera, releases the caller at once, and eases the camera to a
    /// fixed point. It takes 3.6 s when the player is left of x = 325 and 2 s otherwise. For
    /// example, a character at x = 300 gets 3.6 s.
    /// </summary>
    public void MoverCamara(MessageInfo.MessageParameters parameters)
    {
        Camera2D.sInstance.SwitchToCinematic();
        parameters.mCallback();

        float lTimeToMove = 2f;
        if (CharacterController2D.GetCharacter().transform.position.x < 325f)
        {
            lTimeToMove = 3.6f;
        }

        CinematicCamera.sInstance.MoveWithEasing(new Vector3(1001.659f, 0f, -10f), lTimeToMove, Vector2.zero, 0.2f, 0.2f, null);
    }

    /// <summary>
    /// SetCharactersStatus(2, 0, 2) hides only the Sally NPC zone, and the eye-fire clip plays in
    /// its place. The callback is held until SallyOjosRojosEnd.
    /// </summary>
    public void SallyOjosRojos(MessageInfo.MessageParameters parameters)
    {
        mvAnimationCallback = parameters.mCallback;
        SetCharactersStatus(2, 0, 2);

        SallyOjosRojosTk2d.GetComponent<Renderer>().enabled = true;
        SallyOjosRojosTk2d.animationEventDelegate = SallyOjosRojosEvents;
        SallyOjosRojosTk2d.animationCompleteDelegate = SallyOjosRojosEnd;
        SallyOjosRojosTk2d.Play("SallyOjosRojos");
    }

    /// <summary>
    /// Plays a sound for each named frame event. Event names not listed here are ignored.
    /// </summary>
    public void SallyOjosRojosEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("fuego"))
        {
            SoundReference.Play("FuegoOjosSally", null);
            return;
        }

        if (frame.eventInfo.Equals("fuegoApagar"))
        {
            SoundReference.Play("FuegoOjosSallyApagar", null);
        }
    }

    /// <summary>
    /// Shows the red-eyes NPC and hides the sprite without destroying it, because
    /// SallyOjosRojosVolver reuses it. The callback is copied and the slot cleared before the call,
    /// so a handler started by that callback can store its own callback without having it wiped.
    /// </summary>
    public void SallyOjosRojosEnd(tk2dAnimatedSprite sprite, int id)
    {
        Transform sallyNPCOjosRojos = SallyNPC_OjosRojos;
        IZonesManager.SetZoneVisibility("Sally_barNpcOjosRojos", true);
        IZonesManager.SetZoneStatus("Sally_barNpcOjosRojos", true);

        SallyOjosRojosTk2d.GetComponent<Renderer>().enabled = false;

        MultiplexedAnimation.Callback temp = mvAnimationCallback;
        mvAnimationCallback = null;
        temp();
    }

    /// <summary>
    /// Hides the red-eyes zone, replays the reused sprite with the reverse clip, and destroys the
    /// red-eyes NPC at once.
    /// </summary>
    public void SallyOjosRojosVolver(MessageInfo.MessageParameters parameters)
    {
        mvAnimationCallback = parameters.mCallback;
        IZonesManager.SetZoneVisibility("Sally_barNpcOjosRojos", false);
        IZonesManager.SetZoneStatus("Sally_barNpcOjosRojos", false);
        SallyOjosRojosTk2d.GetComponent<Renderer>().enabled = true;
        SallyOjosRojosTk2d.animationEventDelegate = SallyOjosRojosEvents;
        SallyOjosRojosTk2d.animationCompleteDelegate = SallyOjosRojosVolverEnd;
        SallyOjosRojosTk2d.Play("SallyOjosRojosVolver");
        SallyNPC_OjosRojos = null;
    }

    /// <summary>
    /// Brings back the normal Sally NPC zone and destroys the eye sprite. The next SallyOjosRojos
    /// call would build a new one.
    /// </summary>
    public void SallyOjosRojosVolverEnd(tk2dAnimatedSprite sprite, int id)
    {
        SetCharactersStatus(2, 1, 2);
        SallyOjosRojosTk2d.GetComponent<Renderer>().enabled = false;
        SallyOjosRojosTk2d = null;
 
        MultiplexedAnimation.Callback temp = mvAnimationCallback;
        mvAnimationCallback = null;
        temp();
    }

    /// <summary>
    /// Makes the player character non-interactive and invisible, and locks puppet switching. It
    /// hides both Randal sprites and plays the sitting clip, then destroys every object in
    /// mObjectsToDestroyOnStart.
    /// </summary>
    public void RandalSienta(MessageInfo.MessageParameters parameters)
    {
        mvAnimationCallback = parameters.mCallback;
        CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
        CharacterController2D.GetCharacter().SetStatus(false);
        CharacterController2D.GetCharacter().SetRendererStatus(false);
        CharacterController2D.GetCharacter().SetSwitchLock(true);
        mRandalAnimatedSprite.SetActive(false);
        mRandalCinematicSprite.SetActive(false);

        RandalSentarse.GetComponent<Renderer>().enabled = true;
        RandalSentarse.Play();
        SoundReference.Play("sentarseEnSilla", null);
        RandalSentarse.animationCompleteDelegate = RandalSientaEnd;

        for (int i = 0; i < mObjectsToDestroyOnStart.Length; i++)
        {
            DestroyImmediate(mObjectsToDestroyOnStart[i]);
        }
    }

    /// <summary>
    /// Puts the jar prop in place of the loose beer and hides the "jarra_media_randal_7" zone. It
    /// enables only Randal's cinematic interface (code 1, 2, 2), then destroys the sitting sprite.
    /// </summary>
    public void RandalSientaEnd(tk2dAnimatedSprite sprite, int id)
    {
        Transform jarraMediaRandal = JarraMediaRandal;
        mCervezaRandalSuelta.GetComponent<Renderer>().enabled = false;
        mCervezaRandalSuelta.gameObject.SetActive(false);
        IZonesManager.SetZoneVisibility("jarra_media_randal_7", false);

        SetCharactersStatus(1, 2, 2);

        RandalSentarse.GetComponent<Renderer>().enabled = false;
        RandalSentarse = null;

        MultiplexedAnimation.Callback temp = mvAnimationCallback;
        mvAnimationCallback = null;
        temp();
    }

    /// <summary>
    /// Hides Randal's cinematic interface and the Sally NPC zone while the kick clip plays.
    /// </summary>
    public void SallyPatada(MessageInfo.MessageParameters parameters)
    {
        mvAnimationCallback = parameters.mCallback;
        SetCharactersStatus(0, 0, 2);

        SallyPatadaTk2d.GetComponent<Renderer>().enabled = true;
        SallyPatadaTk2d.animationEventDelegate = SallyPatadaEvent;
        SallyPatadaTk2d.animationCompleteDelegate = SallyPatadaEnd;
        SallyPatadaTk2d.Play("SallyPatadaRandal");
    }

    public void SallyPatadaEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("golpe"))
        {
            SoundReference.Play("PatadaSally", null);
        }
    }

    /// <summary>
    /// Restores Randal and Sally, leaves Matt unchanged, and destroys the kick sprite.
    /// </summary>
    public void SallyPatadaEnd(tk2dAnimatedSprite sprite, int id)
    {
        SetCharactersStatus(1, 1, 2);
        SallyPatadaTk2d.GetComponent<Renderer>().enabled = false;
        SallyPatadaTk2d = null;

        MultiplexedAnimation.Callback temp = mvAnimationCallback;
        mvAnimationCallback = null;
        temp();
    }

    /// <summary>
    /// Hides Matt's cinematic interface and plays MattBarraIr. It saves the sprite's current
    /// position and scale before moving it to the jar placement, and MattLevantarseEvents later
    /// restores them.
    /// </summary>
    public void MattLevantaCerveza(MessageInfo.MessageParameters parameters)
    {
        mvAnimationCallback = parameters.mCallback;
        SetCharactersStatus(2, 2, 0);

        MattLevantarse.gameObject.SetActive(true);
        MattLevantarse.GetComponent<Renderer>().enabled = true;
        MattLevantarse.animationEventDelegate = MattLevantarseEvents;
        MattLevantarse.Play("MattBarraIr");

        mvPrevMattJarSpritePosition = MattLevantarse.transform.position;
        mvPrevMattJarSpriteScale = MattLevantarse.transform.localScale;
        MattLevantarse.transform.position = mMattJarSpritePosition;
        MattLevantarse.transform.localScale = mMattJarSpriteScale;
    }

    /// <summary>
    /// Handles several events during Matt's walk. At "Agarrar" it hides Randal and Sally and starts
    /// the grab clip on its own sprite; that clip's completion, not Matt's, invokes the stored
    /// callback. "cambiarz" is compared after ToLower, so any casing matches, and it moves the
    /// sprite to z = 250.
    /// </summary>
    public void MattLevantarseEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("Agarrar"))
        {
            SetCharactersStatus(0, 0, 2);

            SallyAgarron.gameObject.SetActive(true);
            SallyAgarron.GetComponent<Renderer>().enabled = true;
            SallyAgarron.animationEventDelegate = SallyAgarronEvent;
            SallyAgarron.animationCompleteDelegate = SallyAgarronEnd;
            SallyAgarron.Play("SallyAgarronRandal");
            return;
        }

        if (frame.eventInfo.ToLower().Equals("cambiarz"))
        {
            SoundReference.Play("Pasos", null);
            MattLevantarse.transform.position = new Vector3(MattLevantarse.transform.position.x, MattLevantarse.transform.position.y, 250f);
            return;
        }

        if (frame.eventInfo.Equals("seLevanta"))
        {
            SoundReference.Play("levantarse", null);
            return;
        }

        if (frame.eventInfo.Equals("finPasos"))
        {
            SoundReference.Stop("Pasos");
            return;
        }

        // Puts back the position and scale saved by MattLevantaCerveza and shows the empty-jar
        // zone.
        if (frame.eventInfo.Equals("jarraVacia"))
        {
            MattLevantarse.transform.position = mvPrevMattJarSpritePosition;
            MattLevantarse.transform.localScale = mvPrevMattJarSpriteScale;
            mJarraVaciaMatt7.gameObject.SetActive(true);
            mJarraVaciaMatt7.SetVisibility(true);
            return;
        }
    }

    /// <summary>
    /// Plays a sound for each named frame event of both grab clips.
    /// </summary>
    public void SallyAgarronEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("fuego"))
        {
            SoundReference.Play("FuegoOjosSally", null);
            return;
        }

        if (frame.eventInfo.Equals("seLevantaSilla"))
        {
            SoundReference.Play("levantarse", null);
            return;
        }

        if (frame.eventInfo.Equals("agarron"))
        {
            SoundReference.Play("AgarronSally", null);
            return;
        }

        if (frame.eventInfo.Equals("sueltaRandal"))
        {
            SoundReference.Play("SallySueltaRandal", null);
            return;
        }

        if (frame.eventInfo.Equals("seSienta"))
        {
            SoundReference.Play("sentarseEnSilla", null);
            return;
        }

        if (frame.eventInfo.Equals("fuegoFin"))
        {
            SoundReference.Play("FuegoOjosSallyApagar", null);
            return;
        }
    }

    /// <summary>
    /// Hides the grab sprite but keeps the instance for SallySueltaRandal, then shows the grab-pose
    /// NPC zones for both characters before resuming the caller.
    /// </summary>
    public void SallyAgarronEnd(tk2dAnimatedSprite sprite, int id)
    {
        SallyAgarron.GetComponent<Renderer>().enabled = false;
        SallyAgarron.gameObject.SetActive(false);
        SetAgarronCharactersStatus(1, 1);

        MultiplexedAnimation.Callback temp = mvAnimationCallback;
        mvAnimationCallback = null;
        temp();
    }

    /// <summary>
    /// Hides the grab-pose zones and replays the grab sprite with the release clip.
    /// SallyAgarronSoltarEnd then resumes the caller.
    /// </summary>
    public void SallySueltaRandal(MessageInfo.MessageParameters parameters)
    {
        mvAnimationCallback = parameters.mCallback;
        SetAgarronCharactersStatus(0, 0);

        SallyAgarron.gameObject.SetActive(true);
        SallyAgarron.GetComponent<Renderer>().enabled = true;
        SallyAgarron.animationEventDelegate = SallyAgarronEvent;
        SallyAgarron.animationCompleteDelegate = SallyAgarronSoltarEnd;
        SallyAgarron.Play("SallyAgarronRandalSoltar");
    }

    /// <summary>
    /// Restores the Randal and Sally NPCs. The grab-pose zones stay hidden from the start of
    /// SallySueltaRandal.
    /// </summary>
    public void SallyAgarronSoltarEnd(tk2dAnimatedSprite sprite, int id)
    {
        SallyAgarron.GetComponent<Renderer>().enabled = false;
        SallyAgarron.gameObject.SetActive(false);
        SetCharactersStatus(1, 1, 2);

        MultiplexedAnimation.Callback temp = mvAnimationCallback;
        mvAnimationCallback = null;
        temp();
    }

    /// <summary>
    /// Starts only Elaine's serving clip. Matt's return clip starts when Elaine's "MattBarraVolver"
    /// frame event fires, and the stored callback is invoked when Matt's clip completes, not
    /// Elaine's.
    /// </summary>
    public void MattVolver(MessageInfo.MessageParameters parameters)
    {
        mvAnimationCallback = parameters.mCallback;
        MattLevantarse.gameObject.SetActive(true);
        MattLevantarse.GetComponent<Renderer>().enabled = true;
        MattLevantarse.animationCompleteDelegate = MattBarraVolverEnd;
        MattLevantarse.animationEventDelegate = MattVolverEvents;

        IZonesManager.SetZoneVisibility("Elaine_7", false);
        IZonesManager.SetZoneStatus("Elaine_7", false);
        mElaineServir.gameObject.SetActive(true);
        mElaineServir.GetComponent<Renderer>().enabled = true;
        mElaineServir.animationCompleteDelegate = ElaineBeerComplete;
        mElaineServir.animationEventDelegate = ElaineBeerEvents;
        mElaineServir.Play("ElaineSirveBebidaMatt");
    }

    public void ElaineBeerEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("MattBarraVolver"))
        {
            MattLevantarse.Play("MattBarraVolver");
        }
    }

    /// <summary>
    /// Clears Elaine's delegates, hides her sprite and brings back her normal zone. It does not
    /// invoke the stored callback; MattBarraVolverEnd does.
    /// </summary>
    public void ElaineBeerComplete(tk2dAnimatedSprite sprite, int id)
    {
        mElaineServir.animationCompleteDelegate = null;
        mElaineServir.animationEventDelegate = null;
        mElaineServir.GetComponent<Renderer>().enabled = false;
        mElaineServir.gameObject.SetActive(false);
        IZonesManager.SetZoneVisibility("Elaine_7", true);
        IZonesManager.SetZoneStatus("Elaine_7", true);
    }

    /// <summary>
    /// The opposite of the walk out: "cambiarz" stops the footsteps and sets z to 14.71542, and
    /// "atlasChange" applies the jar placement again.
    /// </summary>
    public void MattVolverEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.ToLower().Equals("cambiarz"))
        {
            SoundReference.Stop("Pasos");
            MattLevantarse.transform.position = new Vector3(MattLevantarse.transform.position.x, MattLevantarse.transform.position.y, 14.71542f);
            return;
        }

        if (frame.eventInfo.Equals("cogeBirra"))
        {
            SoundReference.Play("Coger", null);
            return;
        }

        if (frame.eventInfo.Equals("pasos"))
        {
            SoundReference.Play("Pasos", null);
            return;
        }

        if (frame.eventInfo.Equals("seSienta"))
        {
            SoundReference.Play("sentarseEnSilla", null);
            return;
        }

        if (frame.eventInfo.Equals("atlasChange"))
        {
            MattLevantarse.transform.position = mMattJarSpritePosition;
            MattLevantarse.transform.localScale = mMattJarSpriteScale;
        }
    }

    /// <summary>
    /// Hides Matt's sprite and enables only his cinematic interface before resuming the caller.
    /// </summary>
    public void MattBarraVolverEnd(tk2dAnimatedSprite sprite, int id)
    {
        MattLevantarse.GetComponent<Renderer>().enabled = false;
        MattLevantarse.gameObject.SetActive(false);
        SetCharactersStatus(2, 2, 1);

        MultiplexedAnimation.Callback temp = mvAnimationCallback;
        mvAnimationCallback = null;
        temp();
    }

    /// <summary>
    /// Hides all three characters while Randal's throw clip plays.
    /// </summary>
    public void CervezaCara(MessageInfo.MessageParameters parameters)
    {
        mvAnimationCallback = parameters.mCallback;
        SetCharactersStatus(0, 0, 0);

        RandalLanzaCerveza.gameObject.SetActive(true);
        RandalLanzaCerveza.GetComponent<Renderer>().enabled = true;
        RandalLanzaCerveza.animationEventDelegate = CervezaCaraEvent;
        RandalLanzaCerveza.animationCompleteDelegate = CervezaCaraEnd;
        RandalLanzaCerveza.Play();
    }

    public void CervezaCaraEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("lanzaBirra"))
        {
            SoundReference.Play("LanzarCerveza", null);
        }
    }

    /// <summary>
    /// Puts the still frame in place of the animated throw, brings back Randal, and starts the
    /// riders' entrance with the NPCs and Sally frozen. The caller is resumed only once the riders
    /// are in.
    /// </summary>
    public void CervezaCaraEnd(tk2dAnimatedSprite sprite, int id)
    {
        RandalLanzaCervezaEstatico.gameObject.SetActive(true);
        RandalLanzaCervezaEstatico.GetComponent<Renderer>().enabled = true;
        RandalLanzaCerveza.GetComponent<Renderer>().enabled = false;
        RandalLanzaCerveza.gameObject.SetActive(false);
        RandalLanzaCerveza = null;

        SetCharactersStatus(1, 2, 2);

        mJinetesSprite.gameObject.SetActive(true);
        mJinetesSprite.GetComponent<Renderer>().enabled = true;
        mJinetesSprite.animationCompleteDelegate = CervezaCaraJinetesDentro;
        SoundReference.Play("JinetesAparecenSalen", null);
        mJinetesSprite.Play("JinetesEntrada");

        SetStaticNPCs(true);
        SetStaticSally(true);
    }

    /// <summary>
    /// Hides the riders' sprite, makes the four riders interactive, and resumes the caller.
    /// </summary>
    public void CervezaCaraJinetesDentro(tk2dAnimatedSprite sprite, int id)
    {
        mJinetesSprite.GetComponent<Renderer>().enabled = false;
        mJinetesSprite.gameObject.SetActive(false);
        SetRidersStatus(true);

        MultiplexedAnimation.Callback temp = mvAnimationCallback;
        mvAnimationCallback = null;
        temp();
    }

    /// <summary>
    /// Removes the riders' interaction and plays their exit clip. The callback stays pending until
    /// the rewind video ends.
    /// </summary>
    public void CervezaCaraJinetesFuera(MessageInfo.MessageParameters parameters)
    {
        mvAnimationCallback = parameters.mCallback;
        SetRidersStatus(false);

        mJinetesSprite.gameObject.SetActive(true);
        mJinetesSprite.GetComponent<Renderer>().enabled = true;
        mJinetesSprite.animationCompleteDelegate = CervezaCaraJinetesFueraEnd;
        SoundReference.Play("JinetesAparecenSalen", null);
        mJinetesSprite.Play("JinetesSalida");
    }

    /// <summary>
    /// Starts the rewind video. The scene reset runs when the video first reports that it is
    /// playing, and again in RebobinadoEnd after it ends, and only then is the caller resumed.
    /// </summary>
    public void CervezaCaraJinetesFueraEnd(tk2dAnimatedSprite sprite, int id)
    {
        mJinetesSprite.GetComponent<Renderer>().enabled = false;
        mJinetesSprite.gameObject.SetActive(false);
        mJinetesSprite.animationCompleteDelegate = null;

        StartCoroutine("SetCheckpointAndDisableRandalLanzaCervezaCoroutine");
        VideoPlayer.PlayVideo("Rebobinado", RebobinadoEnd, 1f, true);
    }

    /// <summary>
    /// Polls once per frame until the video is playing, so the reset happens behind the video.
    /// </summary>
    private IEnumerator SetCheckpointAndDisableRandalLanzaCervezaCoroutine()
    {
        while (!VideoPlayer.IsPlaying())
            yield return null;

        SetCheckpointAndDisableRandalLanzaCerveza();
    }

    private void SetCheckpointAndDisableRandalLanzaCerveza()
    {
        SetCheckPoint1();
        SetStaticNPCs(false);
        SetStaticSally(false);
        RandalLanzaCervezaEstatico.GetComponent<Renderer>().enabled = false;
        RandalLanzaCervezaEstatico.gameObject.SetActive(false);
        RandalLanzaCervezaEstatico = null;
    }

    /// <summary>
    /// Sets Randal and Sally NPCs on and Matt's cinematic interface off, hides the grab-pose zones,
    /// and puts Matt's sprite back on a frame from mMattCollectionBarra.
    /// </summary>
    public void SetCheckPoint1()
    {
        SetCharactersStatus(1, 1, 0);
        SetAgarronCharactersStatus(0, 0);
        MattLevantarse.gameObject.SetActive(true);
        MattLevantarse.GetComponent<Renderer>().enabled = true;
        MattLevantarse.transform.position = mvPrevMattJarSpritePosition;
        MattLevantarse.transform.localScale = mvPrevMattJarSpriteScale;
        // Overrides the restored z with 250, so only the saved x and y are kept.
        MattLevantarse.transform.position = new Vector3(MattLevantarse.transform.position.x, MattLevantarse.transform.position.y, 250f);
        MattLevantarse.SwitchCollectionAndSprite(mMattCollectionBarra, "Matt a barra0055");
    }

    /// <summary>
    /// Runs the reset a second time after the video, then resumes the callback stored by the
    /// handler that started the rewind.
    /// </summary>
    public void RebobinadoEnd()
    {
        SetCheckpointAndDisableRandalLanzaCerveza();
        SetCheckPoint1();

        MultiplexedAnimation.Callback temp = mvAnimationCallback;
        mvAnimationCallback = null;
        temp();
    }

    /// <summary>
    /// Same rider entrance as in CervezaCaraEnd, without the throw. OpcionKartsJinetesDentro
    /// resumes the caller.
    /// </summary>
    public void OpcionKarts(MessageInfo.MessageParameters parameters)
    {
        mvAnimationCallback = parameters.mCallback;

        mJinetesSprite.gameObject.SetActive(true);
        mJinetesSprite.GetComponent<Renderer>().enabled = true;
        mJinetesSprite.animationCompleteDelegate = OpcionKartsJinetesDentro;
        SoundReference.Play("JinetesAparecenSalen", null);
        mJinetesSprite.Play("JinetesEntrada");

        SetStaticNPCs(true);
        SetStaticSally(true);
    }

    public void OpcionKartsJinetesDentro(tk2dAnimatedSprite sprite, int id)
    {
        mJinetesSprite.GetComponent<Renderer>().enabled = false;
        mJinetesSprite.gameObject.SetActive(false);
        SetRidersStatus(true);

        MultiplexedAnimation.Callback temp = mvAnimationCallback;
        mvAnimationCallback = null;
        temp();
    }

    public void OpcionKartsRebobina(MessageInfo.MessageParameters parameters)
    {
        mvAnimationCallback = parameters.mCallback;
        SetRidersStatus(false);

        mJinetesSprite.gameObject.SetActive(true);
        mJinetesSprite.GetComponent<Renderer>().enabled = true;
        mJinetesSprite.animationCompleteDelegate = OpcionKartsFueraEnd;
        SoundReference.Play("JinetesAparecenSalen", null);
        mJinetesSprite.Play("JinetesSalida");
    }

    /// <summary>
    /// Marks the failure, which blocks achievement 19, then rewinds with the "Rebobinado1" video
    /// through the same reset and RebobinadoEnd path.
    /// </summary>
    public void OpcionKartsFueraEnd(tk2dAnimatedSprite sprite, int id)
    {
        mJinetesSprite.GetComponent<Renderer>().enabled = false;
        mJinetesSprite.gameObject.SetActive(false);
        mJinetesSprite.animationCompleteDelegate = null;
        GameData.SetVariable("FalloConversacionFinal");

        StartCoroutine("SetCheckpointAndDisableRandalLanzaCervezaCoroutine");
        VideoPlayer.PlayVideo("Rebobinado1", RebobinadoEnd, 1f, true);
    }

    /// <summary>
    /// Same rider entrance, ending in JinetesFeriaDentro.
    /// </summary>
    public void JinetesFeria(MessageInfo.MessageParameters parameters)
    {
        mvAnimationCallback = parameters.mCallback;

        mJinetesSprite.gameObject.SetActive(true);
        mJinetesSprite.GetComponent<Renderer>().enabled = true;
        mJinetesSprite.animationCompleteDelegate = JinetesFeriaDentro;
        SoundReference.Play("JinetesAparecenSalen", null);
        mJinetesSprite.Play("JinetesEntrada");

        SetStaticNPCs(true);
        SetStaticSally(true);
    }

    public void JinetesFeriaDentro(tk2dAnimatedSprite sprite, int id)
    {
        mJinetesSprite.GetComponent<Renderer>().enabled = false;
        mJinetesSprite.gameObject.SetActive(false);
        SetRidersStatus(true);

        MultiplexedAnimation.Callback temp = mvAnimationCallback;
        mvAnimationCallback = null;
        temp();
    }

    public void JinetesFeriaRebobina(MessageInfo.MessageParameters parameters)
    {
        mvAnimationCallback = parameters.mCallback;
        SetRidersStatus(false);

        mJinetesSprite.gameObject.SetActive(true);
        mJinetesSprite.GetComponent<Renderer>().enabled = true;
        mJinetesSprite.animationCompleteDelegate = JinetesFeriaFueraEnd;
        SoundReference.Play("JinetesAparecenSalen", null);
        mJinetesSprite.Play("JinetesSalida");
    }

    /// <summary>
    /// Marks the failure and plays "Rebobinado2". This path uses the lighter reset, which does not
    /// restore checkpoint 1.
    /// </summary>
    public void JinetesFeriaFueraEnd(tk2dAnimatedSprite sprite, int id)
    {
        mJinetesSprite.GetComponent<Renderer>().enabled = false;
        mJinetesSprite.gameObject.SetActive(false);
        mJinetesSprite.animationCompleteDelegate = null;
        GameData.SetVariable("FalloConversacionFinal");

        StartCoroutine("SetRebobinadoAndDisableRandalLanzaCervezaCoroutine");
        VideoPlayer.PlayVideo("Rebobinado2", Rebobinado2End, 1f, true);
    }

    private IEnumerator SetRebobinadoAndDisableRandalLanzaCervezaCoroutine()
    {
        while (!VideoPlayer.IsPlaying())
            yield return null;

        SetRebobinadoAndDisableRandalLanzaCerveza();
    }

    /// <summary>
    /// Removes the still throw frame and unfreezes the NPCs and Sally. Unlike the other reset, it
    /// leaves the characters and Matt's sprite as they are.
    /// </summary>
    private void SetRebobinadoAndDisableRandalLanzaCerveza()
    {
        RandalLanzaCervezaEstatico.GetComponent<Renderer>().enabled = false;
        RandalLanzaCervezaEstatico.gameObject.SetActive(false);
        RandalLanzaCervezaEstatico = null;

        SetStaticNPCs(false);
        SetStaticSally(false);
    }

    /// <summary>
    /// After the video, enables all three characters before resuming the caller.
    /// </summary>
    public void Rebobinado2End()
    {
        SetRebobinadoAndDisableRandalLanzaCerveza();
        SetCharactersStatus(1, 1, 1);

        MultiplexedAnimation.Callback temp = mvAnimationCallback;
        mvAnimationCallback = null;
        temp();
    }

    /// <summary>
    /// Hides all three characters while the forced-drink clip plays on its own sprite.
    /// </summary>
    public void SallyObligaMatt(MessageInfo.MessageParameters parameters)
    {
        mvAnimationCallback = parameters.mCallback;
        SetCharactersStatus(0, 0, 0);

        SallyBirraMatt.gameObject.SetActive(true);
        SallyBirraMatt.GetComponent<Renderer>().enabled = true;
        SallyBirraMatt.animationEventDelegate = SallyObligaMattEvent;
        SallyBirraMatt.animationCompleteDelegate = SallyObligaMattEnd;
        SallyBirraMatt.Play();
    }

    public void SallyObligaMattEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("fuego"))
        {
            SoundReference.Play("FuegoOjosSally", null);
            return;
        }

        if (frame.eventInfo.Equals("agarron"))
        {
            SoundReference.Play("AgarronSally", null);
            return;
        }

        if (frame.eventInfo.Equals("cogerBirra"))
        {
            SoundReference.Play("Coger", null);
            return;
        }

        if (frame.eventInfo.Equals("arcada"))
        {
            SoundReference.Play("arcada", null);
            return;
        }

        if (frame.eventInfo.Equals("fuegoFin"))
        {
            SoundReference.Play("FuegoOjosSallyApagar", null);
            return;
        }

        if (frame.eventInfo.Equals("chorro"))
        {
            SoundReference.Play("ChorroCervezaBocaMatt", null);
            return;
        }
    }

    public void SallyObligaMattEnd(tk2dAnimatedSprite sprite, int id)
    {
        SetCharactersStatus(1, 1, 0);
        SallyBirraMatt.GetComponent<Renderer>().enabled = false;
        SallyBirraMatt.animationCompleteDelegate = null;
        SallyBirraMatt.gameObject.SetActive(false);
        SallyBirraMatt = null;

        MattLevantarseAVomitar.gameObject.SetActive(true);
        MattLevantarseAVomitar.GetComponent<Renderer>().enabled = true;

        MultiplexedAnimation.Callback temp = mvAnimationCallback;
        mvAnimationCallback = null;
        temp();
    }

    /// <summary>
    /// Plays the run clip on the vomit sprite. MattACallejonEnd resumes the caller.
    /// </summary>
    public void MattACallejon(MessageInfo.MessageParameters parameters)
    {
        mvAnimationCallback = parameters.mCallback;
        SetCharactersStatus(2, 2, 0);

        MattLevantarseAVomitar.gameObject.SetActive(true);
        MattLevantarseAVomitar.GetComponent<Renderer>().enabled = true;
        MattLevantarseAVomitar.animationEventDelegate = MattACallejonEvent;
        MattLevantarseAVomitar.animationCompleteDelegate = MattACallejonEnd;
        MattLevantarseAVomitar.Play("SallyBirraMattCorrer");
    }

    public void MattACallejonEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("levantarseSilla"))
        {
            SoundReference.Play("levantarse", null);
            return;
        }

        if (frame.eventInfo.Equals("MattCorre"))
        {
            SoundReference.Play("Correr", null);
            return;
        }

        if (frame.eventInfo.Equals("abrirPuerta"))
        {
            SoundReference.Play("PuertaMetalAbrir", null);
            return;
        }

        if (frame.eventInfo.Equals("finCorrer"))
        {
            SoundReference.Stop("Correr");
            return;
        }
    }

    /// <summary>
    /// Creates the open door and shows its zone, then destroys the run sprite through the property
    /// setter before resuming the caller.
    /// </summary>
    public void MattACallejonEnd(tk2dAnimatedSprite sprite, int id)
    {
        Transform puertaAbierta = PuertaAbierta;
        IZonesManager.SetZoneVisibility("PuertaBarAbiertaFinal_7", true);
        MattLevantarseAVomitar.GetComponent<Renderer>().enabled = false;
        MattLevantarseAVomitar.animationCompleteDelegate = null;
        MattLevantarseAVomitar.gameObject.SetActive(true);
        MattLevantarseAVomitar = null;

        MultiplexedAnimation.Callback temp = mvAnimationCallback;
        mvAnimationCallback = null;
        temp();
    }

    public delegate void FadeCallback();

    /// <summary>
    /// Stores both callbacks in fields and starts the coroutine by name with the phrase ID. A
    /// second call before the first finishes overwrites the pending callbacks.
    /// </summary>
    private void TextFade(int textId, FadeCallback callback, FadeCallback fadedOutCallback = null)
    {
        mvFadeCallback = callback;
        mvFadeOutCallback = fadedOutCallback;
        StartCoroutine("TextFadeCoroutine", textId);
    }

    /// <summary>
    /// Slots for TextFade. The faded-out slot is cleared after its single call; the final callback
    /// slot is not cleared.
    /// </summary>
    private FadeCallback mvFadeCallback;
    private FadeCallback mvFadeOutCallback;
    /// <summary>
    /// The single callback slot shared by every animation handler. Starting a new handler before
    /// the pending one completes replaces the stored callback.
    /// </summary>
    private MultiplexedAnimation.Callback mvAnimationCallback;

    /// <summary>
    /// Timeline with the default values: 1.1 s wait, about 0.5 s ramp up, 4 s hold, about 0.5 s
    /// ramp down, 0.8 s wait, then 0.1 s after FadeIn starts, or about 7 s before the final
    /// callback.
    /// </summary>
    private IEnumerator TextFadeCoroutine(int textID)
    {
        XMLTextReader.Phrase ph = XMLTextReader.GetPhrase(textID);

        if (ph == null)
            Debug.Log("Phrase not found");

        mText.text = ph.mText;

        Material m = mText.GetComponent<Renderer>().material;
        // Alpha starts at 0 before Commit and before the renderer is enabled, so the text does not
        // flash at full opacity.
        Color c = Color.white; c.a = 0f;

        m.color = c;
        mText.Commit();

        mText.GetComponent<Renderer>().enabled = true;
        SecondaryCamera.sInstance.FadeOut(mFadeLength, null);

        yield return new WaitForSeconds(mTextStartTime);

        if (mvFadeOutCallback != null)
        {
            mvFadeOutCallback();
            mvFadeOutCallback = null;
        }

        // Adds deltaTime × mTextFadeSpeed each frame; at 60 fps and speed 2 that is about 0.033
        // per frame, or roughly 30 frames. The last step can overshoot, which is why alpha is set
        // exactly afterwards.
        while (c.a < 1.0f)
        {
            c.a += Time.deltaTime * mTextFadeSpeed;
            m.color = c;
            yield return null;
        }

        c.a = 1.0f; // Ensures it's at an exact 1.0, not 0.99 or something
        m.color = c;

        yield return new WaitForSeconds(mTextDuration);

        while (c.a > 0.0f)
        {
            c.a -= Time.deltaTime * mTextFadeSpeed;
            m.color = c;
            yield return null;
        }

        c.a = 0.0f; // Ensures it's at 0, instead of 0.01 or such.
        m.color = c;

        mText.GetComponent<Renderer>().enabled = false;

        yield return new WaitForSeconds(mAfterTextTime);

        SecondaryCamera.sInstance.FadeIn(mFadeLength, null);

        // With the default 0.6 s fade this waits 0.1 s, so the final callback runs before the
        // fade-in has finished.
        yield return new WaitForSeconds(mFadeLength - 0.5f);
        mvFadeCallback();
    }

    /// <summary>
    /// Each argument is a code: 0 hides, 1 shows, 2 leaves unchanged. Sally uses the
    /// "Sally_barNpc7" zone, creating SallyNPC first, while Randal and Matt toggle their cinematic
    /// interface objects, which are created lazily. For example, (1, 2, 2) turns Randal on and
    /// leaves the other two alone.
    /// </summary>
    public void SetCharactersStatus(int randal, int sally, int matt)
    {
        if (sally != 2)
        {
            Transform sallyNPC = SallyNPC;
            IZonesManager.SetZoneVisibility("Sally_barNpc7", sally == 1);
            IZonesManager.SetZoneStatus("Sally_barNpc7", sally == 1);
        }

        if (randal != 2)
            mRandalCinematicInterface.gameObject.SetActive(randal == 1);

        if (matt != 2)
            mMattCinematicInterface.gameObject.SetActive(matt == 1);
    }

    /// <summary>
    /// Same 0/1/2 codes for the grab-pose zones. Sally's grab NPC is created before its zone is
    /// touched.
    /// </summary>
    public void SetAgarronCharactersStatus(int randal, int sally)
    {
        if (sally != 2)
        {
            Transform sallyAgarronNPC = SallyAgarronNPC;
            IZonesManager.SetZoneVisibility("Sally_barNpcAgarron", sally == 1);
            IZonesManager.SetZoneStatus("Sally_barNpcAgarron", sally == 1);
        }

        if (randal != 2)
        {
            IZonesManager.SetZoneVisibility("Randal_NPCAgarron", randal == 1);
            IZonesManager.SetZoneStatus("Randal_NPCAgarron", randal == 1);
        }
    }

    /// <summary>
    /// Swaps paired zones: true shows the static versions and hides the live NPC and Elaine, and
    /// false does the reverse.
    /// </summary>
    public static void SetStaticNPCs(bool setStatic)
    {
        IZonesManager.SetZoneVisibility("pedos_estatico_7", setStatic);
        IZonesManager.SetZoneVisibility("NPC_Pedos", !setStatic);
        IZonesManager.SetZoneVisibility("elaine_estatica_7", setStatic);
        IZonesManager.SetZoneVisibility("Elaine_7", !setStatic);
    }

    /// <summary>
    /// Caches the PupilControl found under SallyNPC on the first call. Freezing happens only when
    /// both that control and mFrozenSallyTarget exist; unfreezing calls FixedTarget(false, null).
    /// </summary>
    public void SetStaticSally(bool setStatic)
    {
        if (mSallyPupils == null)
            mSallyPupils = SallyNPC.GetComponentInChildren<PupilControl>();

        if (setStatic)
        {
            if ((mSallyPupils != null) && (mFrozenSallyTarget != null))
                mSallyPupils.FixedTarget(true, mFrozenSallyTarget);
        }
        else
        {
            mSallyPupils.FixedTarget(false, null);
        }
    }

    /// <summary>
    /// Public so it can be set in the inspector, in which case SetStaticSally skips the child
    /// lookup.
    /// </summary>
    public PupilControl mSallyPupils;
    public Transform mFrozenSallyTarget;
    /// <summary>
    /// HalfHourFadedChanges hides this zone, and the "jarraVacia" frame event shows it again.
    /// </summary>
    public InteractiveZone mJarraVaciaMatt7;
    /// <summary>
    /// ConversacionFinal fixes this NPC's target to "ElaineSallyEyesTarget" before the conversation
    /// starts.
    /// </summary>
    public NPC mElaine;
}
