/*
 * Runs the scripted bar scenes of chapter 7. Each public Run* method takes a message, stores its
 * completion callback in mvCallback, switches interactive zones and NPCs, and starts sprite clips.
 * The clips' completion and frame-event delegates carry the sequence forward until the stored
 * callback is invoked. Sprites are created from resources on first access and then shown or hidden
 * by toggling their GameObject and Renderer. GameData variables and two coroutines time Randal's
 * trips to and from the toilet. Because one mvCallback is shared, a new Run* call replaces any
 * callback that has not been invoked yet.
 */
using System.Collections;
using UnityEngine;
using GameDataNamespace;

public class BarChapter7Animations : MonoBehaviour
{
	public int mHalfHourPhraseID = 70210710;
	public int m5RoundsPhraseID = 70210822;
	
	/// <summary>
	/// Timings in seconds for TextFadeCoroutine, except mTextFadeSpeed, which is alpha change per
	/// second: at 2.0 the text takes about 0.5 s to fade in and again to fade out.
	/// </summary>
	public float mFadeLength = 0.6f;
	public float mTextDuration = 4.0f;
	public float mTextStartTime = 1.1f;
	public float mTextFadeSpeed = 2.0f;
	public float mAfterTextTime = 0.8f;
	/// <summary>
	/// Resource names passed to RamResourcesLoader.Instantiate by the lazy properties below; each
	/// must name a prefab that carries the sprite component its property reads.
	/// </summary>
	public string mElaineWarnsRandalString = "ElaineAvisaRandal";
	public string mElaineDrinksString = "ElaineSirveBebida";
	public string mRandalGiroString = "RandalGiro";
	public string mRandalDrinkString = "RandalBebe";
	public string mCervezaSueltaString = "CervezaSuelta";
	public string mJinetesSpriteString = "JinetesEntrada";

	public InteractiveZone mLaMuerteNPC;
	public InteractiveZone mLaPesteNPC;
	public InteractiveZone mElHambreNPC;
	public InteractiveZone mLaGuerraNPC;

	public InteractiveZone mRandalFakeNPC;
	public InteractiveZone mRandalFakeBackwardsNPC; 

	public InteractiveZone mRandalsWallet;
	
	/// <summary>
	/// Delays in seconds that the two return coroutines wait before Randal leaves the toilet.
	/// </summary>
	public float mTimeUntilRandalComesBackToilet;
	public float mTimeUntilRandalComesBackToiletAfterVisitingIt; 

	public tk2dTextMesh mText;
	
	private tk2dAnimatedSprite elaineWarnsRandal;
	
	/// <summary>
	/// Instantiated on first read and cached. Unity's overloaded null check also treats a destroyed
	/// instance as null, so that instance would be re-created on the next read; the other sprite
	/// properties follow the same pattern.
	/// </summary>
	public tk2dAnimatedSprite mElaineWarnsRandal
	{
		get
		{
			if (elaineWarnsRandal == null)
			{
				elaineWarnsRandal = RamResourcesLoader.Instantiate(mElaineWarnsRandalString).GetComponent<tk2dAnimatedSprite>();
			}
			
			return elaineWarnsRandal;
		}
	}

	private tk2dAnimatedSprite elaineDrinks;
	
	public tk2dAnimatedSprite mElaineDrinks
	{
		get
		{
			if (elaineDrinks == null)
			{
				elaineDrinks = RamResourcesLoader.Instantiate(mElaineDrinksString).GetComponent<tk2dAnimatedSprite>();
			}
			
			return elaineDrinks;
		}
	}

	
	private tk2dAnimatedSprite randalGiro;
	
	public tk2dAnimatedSprite mRandalGiro
	{
		get
		{
			if (randalGiro == null)
			{
				randalGiro = RamResourcesLoader.Instantiate(mRandalGiroString).GetComponent<tk2dAnimatedSprite>();
			}
			
			return randalGiro;
		}
	}

	private tk2dAnimatedSprite randalDrink;
	
	public tk2dAnimatedSprite mRandalDrink
	{
		get
		{
			if (randalDrink == null)
			{
				randalDrink = RamResourcesLoader.Instantiate(mRandalDrinkString).GetComponent<tk2dAnimatedSprite>();
			}
			
			return randalDrink;
		}
	}
	
	private tk2dSprite cervezaSuelta;
	
	public tk2dSprite mCervezaSuelta
	{
		get
		{
			if (cervezaSuelta == null)
			{
				cervezaSuelta = RamResourcesLoader.Instantiate(mCervezaSueltaString).GetComponent<tk2dSprite>();
			}
			
			return cervezaSuelta;
		}
	}


	private tk2dAnimatedSprite jinetesSprite;
	
	public tk2dAnimatedSprite mJinetesSprite
	{
		get
		{
			if (jinetesSprite == null)
			{
				jinetesSprite = RamResourcesLoader.Instantiate(mJinetesSpriteString).GetComponent<tk2dAnimatedSprite>();
			}
			
			return jinetesSprite;
		}
	}
	
	public RandalGoingToilet mRandalGoToilet;
	public InteractiveZone mElaineGirada;

	/// <summary>
	/// Completion callback of the message currently being run; each sequence invokes it once its
	/// last step is done.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;
	private FadeCallback mvFadeCallback;

	/// <summary>
	/// Enabling activates the GameObject before the zone calls, and disabling deactivates it after
	/// them, so SetVisibility and SetStatus always run on an active object.
	/// </summary>
	public void SetElaineGirada(bool status)
	{
		if (status)
		{
			mElaineGirada.gameObject.SetActive(true);
		}

		mElaineGirada.SetVisibility(status);
		mElaineGirada.SetStatus(status);
		if (!status)
		{
			mElaineGirada.gameObject.SetActive(false);
		}
	}
	
	
    /// <summary>
    /// The stored callback is not invoked here but in JinetesAparecen, after the video and the
    /// riders' entry clip have both finished.
    /// </summary>
    public void RunEnableRidersTalk(MessageInfo.MessageParameters parameters)
    {
		mvCallback = parameters.mCallback;
        StartCoroutine("SetStaticNPCCoroutine");
		VideoPlayer.PlayVideo("Petada", VideoPetadaFinished, 0f, true);
    }

    /// <summary>
    /// Polls once per frame so the NPCs turn static only once the video is actually covering the
    /// scene.
    /// </summary>
    private IEnumerator SetStaticNPCCoroutine()
    {
        while (!VideoPlayer.IsPlaying())
        {
            yield return null;
        }
        SetStaticNPC();
    }

    private void SetStaticNPC()
    {
        ConversacionFinalBar.SetStaticNPCs(true);
        SetStaticRandal(true);
    }

    /// <summary>
    /// Keeps the two Randal zones mutually exclusive: one is shown while the other is hidden.
    /// </summary>
    public void SetStaticRandal(bool setStatic)
    {
        IZonesManager.SetZoneVisibility("Randal_estatico_7", setStatic);
        IZonesManager.SetZoneVisibility("Otro Randal_Bar7", !setStatic);
    }

	public void VideoPetadaFinished()
	{
		// Repeats the swap in case SetStaticNPCCoroutine has not yet seen the video playing.
		SetStaticNPC();

		mJinetesSprite.gameObject.SetActive(true);
		mJinetesSprite.GetComponent<Renderer>().enabled = true;
		mJinetesSprite.Play("JinetesEntrada");
        SoundReference.Play("JinetesAparecenSalen");
		mJinetesSprite.animationCompleteDelegate = JinetesAparecen;		
	}
	
	public void JinetesAparecen(tk2dAnimatedSprite sprite, int id)
	{
		// The rider sprite is reused for the exit clip, so its delegate is cleared first;
		// otherwise that clip's end would run this method again.
		mJinetesSprite.animationCompleteDelegate = null;
		mJinetesSprite.GetComponent<Renderer>().enabled = false;
		mJinetesSprite.gameObject.SetActive(false);

		mLaMuerteNPC.SetStatus(true);
		mLaMuerteNPC.SetVisibility(true);
		mLaPesteNPC.SetStatus(true); 
		mLaPesteNPC.SetVisibility(true);
		mElHambreNPC.SetStatus(true);
		mElHambreNPC.SetVisibility(true);
		mLaGuerraNPC.SetStatus(true);
		mLaGuerraNPC.SetVisibility(true);
		
		mvCallback();
	}
	
	
	
	/// <summary>
	/// Reverses RunEnableRidersTalk: the four rider NPCs vanish at once, the exit clip plays, and
	/// JinetesDesaparecen restores the normal NPCs and Randal before invoking the callback.
	/// </summary>
	public void RunDisableRidersTalk(MessageInfo.MessageParameters parameters)
    {
		mvCallback = parameters.mCallback;
		
		mLaMuerteNPC.SetStatus(false);
		mLaMuerteNPC.SetVisibility(false);
		mLaPesteNPC.SetStatus(false);
		mLaPesteNPC.SetVisibility(false);
		mElHambreNPC.SetStatus(false);
		mElHambreNPC.SetVisibility(false);
		mLaGuerraNPC.SetStatus(false);
		mLaGuerraNPC.SetVisibility(false);

		mJinetesSprite.gameObject.SetActive(true);
		mJinetesSprite.GetComponent<Renderer>().enabled = true;
		mJinetesSprite.Play("JinetesSalida");
        SoundReference.Play("JinetesAparecenSalen");
		mJinetesSprite.animationCompleteDelegate = JinetesDesaparecen;
	}
			
	public void JinetesDesaparecen(tk2dAnimatedSprite sprite, int id)
	{
		mJinetesSprite.GetComponent<Renderer>().enabled = false;
		mJinetesSprite.animationCompleteDelegate = null;
		mJinetesSprite.gameObject.SetActive(false);
        ConversacionFinalBar.SetStaticNPCs(false);
		
        SetStaticRandal(false);
		mvCallback();
	}
	
	
	/// <summary>
	/// Counts finished clips in the warning scene; RandalWarned waits for two of them.
	/// </summary>
	private int mvAnimationsFinished = 0;
	
	/// <summary>
	/// Elaine's warning clip and Randal's turn clip, which her "randalTocado" frame starts, both
	/// end in RandalWarned. That method continues only after the second of them finishes.
	/// </summary>
	public void ElaineEnfado(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		IZonesManager.SetZoneVisibility("Elaine_7", false);
		IZonesManager.SetZoneStatus("Elaine_7", false);
		mElaineWarnsRandal.gameObject.SetActive(true);
		mElaineWarnsRandal.GetComponent<Renderer>().enabled = true;
		mElaineWarnsRandal.animationCompleteDelegate = RandalWarned;
		mElaineWarnsRandal.animationEventDelegate = ElaineEvents;
		mElaineWarnsRandal.Play();
	}
	
	/// <summary>
	/// Frame-event handler shared by several sprites. The first four event names change the scene;
	/// the remaining ones only play sounds.
	/// </summary>
	public void ElaineEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo == "randalTocado")
		{	
			IZonesManager.SetZoneVisibility("Otro Randal_Bar7", false);
			IZonesManager.SetZoneStatus("Otro Randal_Bar7", false);
			mRandalGiro.gameObject.SetActive(true);
			mRandalGiro.GetComponent<Renderer>().enabled = true;
			mRandalGiro.Play("RandalGiro1");
			mRandalGiro.animationCompleteDelegate = RandalWarned;
		}
		else if (frame.eventInfo == "randalBebe")
		{
			mRandalDrink.gameObject.SetActive(true);
			mRandalDrink.Play("RandalBebe");
			mRandalDrink.animationCompleteDelegate = RandalDrinkEnd;
			mRandalDrink.animationEventDelegate = ElaineEvents;
		}
		else if (frame.eventInfo == "randalCogeCerveza")
		{
			SoundReference.Play("Coger");
			mCervezaSuelta.GetComponent<Renderer>().enabled = false;
			mCervezaSuelta.gameObject.SetActive(false);
		}
		else if (frame.eventInfo == "elaineRecoge")
		{
			SetElaineGirada(false);
			IZonesManager.SetZoneVisibility("Elaine_7", false);
			IZonesManager.SetZoneStatus("Elaine_7", false);
            SoundReference.Play("dejarJarra");
			mElaineDrinks.gameObject.SetActive(true);
			mElaineDrinks.GetComponent<Renderer>().enabled = true;
			mElaineDrinks.Play("ElaineRecogeCerveza");
			mElaineDrinks.animationCompleteDelegate = ElaineRecogido;
			mElaineDrinks.animationEventDelegate = null;
		}
		else if (frame.eventInfo.Equals("sirveCerveza"))
		{
			SoundReference.Play("ponerCerveza");
		}			
		else if (frame.eventInfo.Equals("trago1")) 
		{
			SoundReference.Play("beber");
		}
		else if (frame.eventInfo.Equals("trago2"))
		{
			SoundReference.Play("beber");
		}
		else if (frame.eventInfo.Equals("aviso1"))
		{
            SoundReference.Play("ElaineTocaRandal");
		}
		else if (frame.eventInfo.Equals("aviso2"))
		{
            SoundReference.Play("ElaineTocaRandal");
		}
		else if (frame.eventInfo.Equals("ElaineCogeCerveza"))
		{
			SoundReference.Play("Coger");
		}
		else if (frame.eventInfo.Equals("dejaCerveza")) 
		{
			SoundReference.Play("dejarJarra");
		}
		else if (frame.eventInfo.Equals("dejaCervezaBajoBarra")) 
		{
			SoundReference.Play("dejarJarra");
		}
	}
	
	/// <summary>
	/// Plays the same sounds as ElaineEvents but changes no state: "randalCogeCerveza" leaves the
	/// loose beer visible, and "elaineRecoge" starts no pickup clip.
	/// </summary>
	public void ElaineEventsOnlySounds(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo == "randalCogeCerveza")
		{
			SoundReference.Play("Coger");
		}
		else if (frame.eventInfo == "elaineRecoge")
		{ 
			SoundReference.Play("dejarJarra");
		}
		else if (frame.eventInfo.Equals("sirveCerveza"))
		{
			SoundReference.Play("ponerCerveza");
		}			
		else if (frame.eventInfo.Equals("trago1")) 
		{
			SoundReference.Play("beber");
		}
		else if (frame.eventInfo.Equals("trago2"))
		{
			SoundReference.Play("beber");
		}
		else if (frame.eventInfo.Equals("aviso1"))
		{
            SoundReference.Play("ElaineTocaRandal");
		}
		else if (frame.eventInfo.Equals("aviso2"))
		{
            SoundReference.Play("ElaineTocaRandal");
		}
		else if (frame.eventInfo.Equals("ElaineCogeCerveza"))
		{
			SoundReference.Play("Coger");
		}
		else if (frame.eventInfo.Equals("dejaCerveza")) 
		{
			SoundReference.Play("dejarJarra");
		}
		else if (frame.eventInfo.Equals("dejaCervezaBajoBarra")) 
		{
			SoundReference.Play("dejarJarra");
		}
	}
	
	public void ElaineRecogido(tk2dAnimatedSprite sprite, int id)
	{
		IZonesManager.SetZoneVisibility("Elaine_7", true);
		IZonesManager.SetZoneStatus("Elaine_7", true);
		mElaineDrinks.animationCompleteDelegate = null;
		mElaineDrinks.GetComponent<Renderer>().enabled = false;
		mElaineDrinks.gameObject.SetActive(false);
	}
	
	public void RandalWarned(tk2dAnimatedSprite sprite, int id)
	{
		// Example: the warning clip ends and the count becomes 1, so the method returns; the turn
		// clip then ends, the count reaches 2, and the scene continues.
		mvAnimationsFinished++;
		
		if (mvAnimationsFinished < 2)
		{
			return;
		}
		
		mElaineWarnsRandal.GetComponent<Renderer>().enabled = false;
		mElaineWarnsRandal.gameObject.SetActive(false);
		
		mRandalGiro.GetComponent<Renderer>().enabled = false;
		mRandalGiro.gameObject.SetActive(false);
		
		SetElaineGirada(true);
		IZonesManager.SetZoneVisibility("Otro Randal_BarEspaldas7", true);
		IZonesManager.SetZoneStatus("Otro Randal_BarEspaldas7", true);
		
		mvCallback();
	}
	
	/// <summary>
	/// Completes synchronously: the zones are swapped and the callback runs before returning.
	/// </summary>
	public void RunFakeRandalTurns(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mRandalFakeNPC.SetStatus(false);
		mRandalFakeNPC.SetVisibility(false);
		
		mRandalFakeBackwardsNPC.SetStatus(true);
		mRandalFakeBackwardsNPC.SetVisibility(true);

		mRandalsWallet.SetStatus(true);
		mRandalsWallet.SetVisibility(true);
		
		SetElaineGirada(false);
		
		IZonesManager.SetZoneVisibility("Elaine_7", true);
		IZonesManager.SetZoneStatus("Elaine_7", true);
		
		mvCallback();		
	}
	
	/// <summary>
	/// Continues through RandalFirstDrinkEnd, then GoToilet, then RandalIsInToilet0, which sets the
	/// puzzle variable and finally invokes the stored callback.
	/// </summary>
	public void RunFakeRandalGoesToiletFirstTime(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		SetElaineGirada(false);
		IZonesManager.SetZoneVisibility("Elaine_7", true);
		IZonesManager.SetZoneStatus("Elaine_7", true);
		
		IZonesManager.SetZoneVisibility("Otro Randal_BarEspaldasSinCartera7", false);
		IZonesManager.SetZoneStatus("Otro Randal_BarEspaldasSinCartera7", false);
		
		mRandalDrink.gameObject.SetActive(true);
		mRandalDrink.GetComponent<Renderer>().enabled = true;
		mRandalDrink.Play("RandalBebePrimeraVez");
		mRandalDrink.animationCompleteDelegate = RandalFirstDrinkEnd;
		mRandalDrink.animationEventDelegate = ElaineEvents;
	}
	
	public void RandalFirstDrinkEnd(tk2dAnimatedSprite sprite, int id)
	{
		mRandalDrink.animationCompleteDelegate = null;
		mRandalDrink.animationEventDelegate = null;
		
		mRandalDrink.GetComponent<Renderer>().enabled = false;
		mRandalDrink.gameObject.SetActive(false);
		// RandalIsInToilet0 is passed as the continuation that GoToilet receives.
		mRandalGoToilet.GoToilet(RandalIsInToilet0);
	}
	
	public void RandalIsInToilet0()
	{
		GameData.SetVariable("RandalPeeingPuzleEnabled_7");
		mvCallback();
	}
	
	public void RunFakeRandalComesBackToiletFirstTime(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mRandalGoToilet.ReturnFromToilet(RandalReturnsFromToilet0);
	}
	
	public void RandalReturnsFromToilet0()
	{
		IZonesManager.SetZoneVisibility("Otro Randal_Bar7", true);
		IZonesManager.SetZoneStatus("Otro Randal_Bar7", true);
		mvCallback();
	}
	
	/// <summary>
	/// Serves a drink through PonerCervezaRandal with parameter "N" and a null callback, which
	/// keeps this message's callback. Any value other than "0" routes Elaine's events to
	/// ElaineEvents, whose "randalBebe" frame starts Randal's drink; that drink ends in
	/// RandalDrinkEnd and then RandalIsInToiletN.
	/// </summary>
	public void RunFakeRandalGoesToilet(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		IZonesManager.SetZoneStatus("Otro Randal_AseoBar7", true);
		IZonesManager.SetZoneVisibility("Otro Randal_AseoBar7", true);
		IZonesManager.SetZoneVisibility("Otro Randal_Bar7", false);
		IZonesManager.SetZoneStatus("Otro Randal_Bar7", false);
		mRandalDrink.gameObject.SetActive(true);
		mRandalDrink.GetComponent<Renderer>().enabled = true;
		PonerCervezaRandal(new MessageInfo.MessageParameters(new string[1]{"N"}, null));
	}

	public void RandalDrinkEnd(tk2dAnimatedSprite sprite, int id)
	{
		mRandalDrink.animationCompleteDelegate = null;
		mRandalDrink.animationEventDelegate = null;
		mRandalDrink.GetComponent<Renderer>().enabled = false;
		mRandalDrink.gameObject.SetActive(false);
		mRandalGoToilet.GoToilet(RandalIsInToiletN);
	}
	
	/// <summary>
	/// The callback runs before the return timer starts, so the caller resumes while Randal is
	/// still in the toilet.
	/// </summary>
	public void RandalIsInToiletN()
	{
		GameData.SetVariable("RandalIsPeeing_7");
		mvCallback();

        StartCoroutine("RandalComesBackToilet");
	}
	
	/// <summary>
	/// After the delay the toilet zone is hidden. Randal walks back only if FakeRandalIsDead_7 is
	/// unset; otherwise he stays gone.
	/// </summary>
	private IEnumerator RandalComesBackToilet()
	{
		yield return new WaitForSeconds(mTimeUntilRandalComesBackToilet);
		IZonesManager.SetZoneStatus("Otro Randal_AseoBar7", false);
		IZonesManager.SetZoneVisibility("Otro Randal_AseoBar7", false);
		
		if (!(GameData.IsSetVariable("FakeRandalIsDead_7")))
		{
			GameData.SetVariable("RandalWasComingBack");
			GameData.UnsetVariable("RandalIsPeeing_7");
			mRandalGoToilet.ReturnFromToilet(RandalReturnsFromToiletN);
		}
	}
	
	public void RandalReturnsFromToiletN()
	{
		GameData.UnsetVariable("RandalWasComingBack");
		GameData.UnsetVariable("RandalIsPeeing_7");
		IZonesManager.SetZoneVisibility("Otro Randal_Bar7", true);
		IZonesManager.SetZoneStatus("Otro Randal_Bar7", true);
	}
	/// <summary>
	/// If Randal is already walking back, his return finishes at once. Otherwise both timers are
	/// stopped and a fresh one with the after-visit delay is started. Stopping before starting
	/// leaves at most one timer running; string-based StopCoroutine works here because both timers
	/// were started by name.
	/// </summary>
	public void RunResetCountRandalComesBackToilet(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		if (GameData.IsSetVariable("RandalWasComingBack"))
		{
			GameData.UnsetVariable("RandalWasComingBack");
			IZonesManager.SetZoneVisibility("Otro Randal_Bar7", true);
			IZonesManager.SetZoneStatus("Otro Randal_Bar7", true);
			GameData.UnsetVariable("RandalIsPeeing_7");
		}
		else
		{
			StopCoroutine("RandalComesBackToilet");
			StopCoroutine("RandalComesBackToiletAfterVisitingIt");
			StartCoroutine("RandalComesBackToiletAfterVisitingIt");
		}
		
		mvCallback();
	}
	
	/// <summary>
	/// Unlike RandalComesBackToilet, this leaves RandalIsPeeing_7 set; RandalReturnsFromToiletN
	/// clears it when he arrives.
	/// </summary>
	private IEnumerator RandalComesBackToiletAfterVisitingIt()
	{
		yield return new WaitForSeconds(mTimeUntilRandalComesBackToiletAfterVisitingIt);
		IZonesManager.SetZoneStatus("Otro Randal_AseoBar7", false);
		IZonesManager.SetZoneVisibility("Otro Randal_AseoBar7", false);
		
		if (!(GameData.IsSetVariable("FakeRandalIsDead_7")))
		{
			GameData.SetVariable("RandalWasComingBack");
			mRandalGoToilet.ReturnFromToilet(RandalReturnsFromToiletN);
		}
	}
	
	public void RunEnableBackwardsRandal(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		EnableFakeRandalBackwards();
		mvCallback();
	}
	
	public void EnableFakeRandalBackwards()
	{
		mRandalFakeBackwardsNPC.SetStatus(true);
		mRandalFakeBackwardsNPC.SetVisibility(true);		
	}
	
	public void DisableFakeRandalBackwars()
	{
		mRandalFakeBackwardsNPC.SetStatus(false);
		mRandalFakeBackwardsNPC.SetVisibility(false);
	}

	/// <summary>
	/// A null callback in the message keeps the current mvCallback. This is how
	/// RunFakeRandalGoesToilet calls it internally.
	/// </summary>
	public void PonerCervezaRandal(MessageInfo.MessageParameters parameters)
	{
		if (parameters.mCallback != null)
		{
			mvCallback = parameters.mCallback;
		}
		
		IZonesManager.SetZoneVisibility("Elaine_7", false);
		IZonesManager.SetZoneStatus("Elaine_7", false);

		// Without exactly one parameter, no clip plays and the callback runs at once, leaving the
		// Elaine zone hidden.
		if (parameters.mParameters == null || parameters.mParameters.Length != 1)
		{
			mvCallback();
			return;
		}
			
		// The object must be active before the clip plays.
		if (!(mElaineDrinks.gameObject.activeSelf))
		{
			mElaineDrinks.gameObject.SetActive(true);
		}
		
		// "0" marks the first drink: sounds only, and ElaineServedFirstDrink leaves the loose beer
		// out and invokes the callback. Other values end in ElaineServedDrink, which restores
		// Elaine without invoking the callback.
		if (parameters.mParameters[0] == "0")
		{
			mElaineDrinks.animationEventDelegate = ElaineEventsOnlySounds;
			mElaineDrinks.animationCompleteDelegate = ElaineServedFirstDrink;
		}
		else
		{
			mElaineDrinks.animationEventDelegate = ElaineEvents;
			mElaineDrinks.animationCompleteDelegate = ElaineServedDrink;
		}
		mElaineDrinks.GetComponent<Renderer>().enabled = true;
		mElaineDrinks.Play("ElaineSirveBebida");
	}

	public void ElaineServedFirstDrink(tk2dAnimatedSprite sprite, int id)
	{
		mElaineDrinks.GetComponent<Renderer>().enabled = false;
		mElaineDrinks.gameObject.SetActive(false);
		SetElaineGirada(true);
		mCervezaSuelta.gameObject.SetActive(true);
		mCervezaSuelta.GetComponent<Renderer>().enabled = true;
		// The check matters because mvCallback stays null if no message has supplied a callback.
		if (mvCallback != null)
			mvCallback();
	}
		
	public void ElaineServedDrink(tk2dAnimatedSprite sprite, int id)
	{
		mElaineDrinks.GetComponent<Renderer>().enabled = false;
		mElaineDrinks.gameObject.SetActive(false);
		IZonesManager.SetZoneVisibility("Elaine_7", true);
		IZonesManager.SetZoneStatus("Elaine_7", true);
	}

	/// <summary>
	/// mvFadeCallback is invoked once the screen has faded back in at the end of TextFadeCoroutine.
	/// </summary>
	private void TextFade(int textId, FadeCallback callback)
    {   
        mvFadeCallback = callback;
        StartCoroutine("TextFadeCoroutine", textId);
    }

	/// <summary>
	/// Sequence: the text starts transparent, the camera fades out, the text fades in, holds for
	/// mTextDuration and fades out, and the camera fades back in before mvFadeCallback runs.
	/// </summary>
	private IEnumerator TextFadeCoroutine(int textID)
    {
		XMLTextReader.Phrase ph = XMLTextReader.GetPhrase(textID);
		
        if (ph == null)
        {
            Debug.Log("Phrase not found");
        }
        
        mText.text = ph.mText;

        // Reading Renderer.material gives this renderer its own material instance, so the alpha
        // changes affect only this text.
        Material m = mText.GetComponent<Renderer>().material;
		Color c = Color.white;
        c.a = 0.0f;
        m.color = c;
        mText.Commit();

        mText.GetComponent<Renderer>().enabled = true;
        
        SecondaryCamera.sInstance.FadeOut(mFadeLength, null);
        
        // Wait for FadeOut (from SecondaryCamera) to write bg and ground
        yield return new WaitForSeconds(mTextStartTime);

        // Fade Text In
        while (c.a < 1.0f)
        {
            c.a += Time.deltaTime * mTextFadeSpeed;
            m.color = c;
            yield return null;            
        }

        // Clamps the overshoot from the loop: for example, alpha 0.98 plus a 0.04 step ends at
        // 1.02.
        c.a = 1.0f;
        m.color = c;
        yield return new WaitForSeconds(mTextDuration);

        // Fade Text Out
        while (c.a > 0.0f)
        {
            c.a -= Time.deltaTime * mTextFadeSpeed;
            m.color = c;
            yield return null;
        }
        
        c.a = 0.0f;
        m.color = c;

        mText.GetComponent<Renderer>().enabled = false;

        yield return new WaitForSeconds(mAfterTextTime);
        
        SecondaryCamera.sInstance.FadeIn(mFadeLength, null);
        
        // Wait for FadeIn (from SecondaryCamera) to write bg and ground
        yield return new WaitForSeconds(mFadeLength - 0.5f);

        // With the default mFadeLength of 0.6, this runs 0.1 s after FadeIn starts.
        mvFadeCallback();
    }

    public delegate void FadeCallback();
}
