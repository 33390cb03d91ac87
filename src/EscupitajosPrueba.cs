/*
 * Runs a spitting minigame and its follow-up cutscenes by chaining tk2d animations through their
 * event and complete delegates. RunStartEscupitajosTest sets the test variable and hands control
 * back to its caller. A coroutine then enters cinematic input mode, waits one second and lets
 * RandalEscupeSwitch pick an outcome from the paving-stone state. Outcome 0 plays the magazine hit
 * and scares the vendor, outcomes 1 to 5 chain a base clip into a landing clip through
 * PrepareAnimations, and any other value plays a plain spit. Callers' callbacks are parked in
 * fields and fired from animation-end handlers, so a new Run call before the previous sequence
 * ends overwrites them.
 */
using UnityEngine;
using System.Collections;

public class EscupitajosPrueba : MonoBehaviour
{
    /// <summary>
    /// Persistent event ids: the win and lose ids are run by RunEndEscupitajosTest, and the gradas,
    /// lejos and baldosa ids by the three landing end handlers.
    /// </summary>
    public int mWinEventID;
    public int mLoseEventID;
    public int mGradasEvent;
    public int mLejosEvent;
    public int mBaldosaEvent;
    public string mRandalEscupeNormalAnimationName = string.Empty;
    public string mRandalEscupeVendedorWonderMaticAnimationName = string.Empty;
    public string mIntercambioRevistaAnimationName = string.Empty;
    public string mRevistaImpactoAnimationName = string.Empty;
    public string mRandalEscupeSencillo = string.Empty;
    public tk2dAnimatedSprite mRandalEscupeAnimatedSprite;
    public tk2dAnimatedSprite mRandalEscupeRevistaAnimatedSprite;
    public tk2dAnimatedSprite mIntercambioRevistaAnimatedSprite;
    public tk2dAnimatedSprite mRevistaImpactoAnimatedSprite;
    public InteractiveZone mZonaEscupitajosA;
    public InteractiveZone mZonaEscupitajosB;
    public InteractiveZone mZonaEscupitajosC;
    public InteractiveZone mReclusoB;
    public InteractiveZone mReclusoC;
    public InteractiveZone mReclusoD;
    public InteractiveZone mVendedorWonderMatic;
    public InteractiveZone mVendedorWonderMaticSinRevista;
   
    public tk2dSpriteCollectionData mEscupitajoCollection;
    public tk2dAnimatedSprite mEscupitajoAnimation;
    public string mEscupitajoName = string.Empty;
    /// <summary>
    /// Landing clips indexed by the RandalEscupeSwitch outcome, with index 0 being the magazine
    /// hit, so the array needs entries up to the highest case reached (5).
    /// </summary>
    public string[] mAnimations;
    /// <summary>
    /// Base spit clip played on mRandalEscupeRevistaAnimatedSprite before any landing clip, both on
    /// the magazine path and in PrepareAnimations.
    /// </summary>
    public string mEscupitajoBase = "Escupitajo00InicioRebotes";
    public LayerMask mLayer = (LayerMask)0;
    /// <summary>
    /// Tiles passed to PavingStoneZone.GetCase to choose the outcome.
    /// </summary>
    public PavingStoneZone[] mPavingStones;

    /// <summary>
    /// Added to the spit animation's position only for outcome 2 and removed again in
    /// EscupeLejosEnd.
    /// </summary>
    public Vector3 mWokAnimOffset = Vector3.zero;
    
    /// <summary>
    /// Variable checked by RecibeRevistaFrases to choose which of two phrases to show.
    /// </summary>
    public string mContrasenyaHermanas = "712_ContrasenyaHermanas_6";           
                                                                                
    /// <summary>
    /// When true, the plain-spit end handler calls mvCallback; the Run methods set it before
    /// playing, while the default case of RandalEscupeSwitch relies on the value left by
    /// EscupitajoUpdate.
    /// </summary>
    private bool mvDoCallbackAfterExecution;                                   
    /// <summary>
    /// When true, the plain spit turns puppet mode off before playing and back on afterwards;
    /// RunRandalEscupeNormalNotEvent sets it false to skip both switches.
    /// </summary>
    private bool mvExecutedBetweenEvent;                                        
    /// <summary>
    /// Offset actually added for outcome 2, so EscupeLejosEnd subtracts exactly that amount and
    /// then resets it to zero.
    /// </summary>
    private Vector3 mvAppliedOffset = Vector3.zero;
    
    /// <summary>
    /// Callback for the current spit or vendor sequence, set by most Run methods and by the default
    /// outcome. It is fired by the plain-spit end, the vendor-scared end, the win and lose handlers
    /// and RecibeRevistaEnd.
    /// </summary>
    private MultiplexedAnimation.Callback mvCallback;                           
    /// <summary>
    /// Start callback, held only until EscupitajoUpdate fires it and clears the field.
    /// </summary>
    private MultiplexedAnimation.Callback mvCallback0;                           
    /// <summary>
    /// Callback for the magazine-catch sequence, fired by RotateRandal; it is separate from
    /// mvCallback, so calls that set mvCallback do not replace it.
    /// </summary>
    private MultiplexedAnimation.Callback mvCallback2;                          
    
    /// <summary>
    /// Complete delegate and clip name handed from PrepareAnimations to PrepareAnimationsCallback,
    /// which installs them on mEscupitajoAnimation once the base clip ends.
    /// </summary>
    protected tk2dAnimatedSprite.AnimationCompleteDelegate mPendingDelegate;    
    protected string mPendingAnimation = string.Empty;                          

    private void Update()
    {
        // In debug builds, the X key jumps straight to the winning magazine spit, bypassing the tile
        // check.
        if(Debug.isDebugBuild && Input.GetKeyDown(KeyCode.X))
        {
            // Uses EscupitajoEndCallback, so this shortcut also ends in RunEndEscupitajosTest,
            // which pops an input mode and runs the win event because RunRandalEscupeRevista sets
            // the win variable.
            RunRandalEscupeRevista(new MessageInfo.MessageParameters(null, EscupitajoEndCallback));
        }
    }

    /// <summary>
    /// Entry point for the minigame; the caller's callback is stored rather than called here, and
    /// the coroutine fires it on its first step, before any yield.
    /// </summary>
    public void RunStartEscupitajosTest(MessageInfo.MessageParameters parameters)
    {
        mvCallback0 = parameters.mCallback;
        GameData.SetVariable("EscupitajosTest_6");
        StartCoroutine("EscupitajoUpdate");
    }

    /// <summary>
    /// Fires the start callback first, so the caller's sequence resumes before input switches to
    /// cinematic mode. After one second both flags are set true, so a default outcome plays the
    /// plain spit with puppet switches and then its callback. The pushed input mode is popped by
    /// RunEndEscupitajosTest or by one of the landing end handlers.
    /// </summary>
    IEnumerator EscupitajoUpdate()
    {
        MultiplexedAnimation.Callback callback = mvCallback0;
        mvCallback0 = null;
        callback();
        InputManager.Push(InputManager.Mode.CINEMATIC);
        yield return new WaitForSeconds(1.0f);
        mvDoCallbackAfterExecution = true;
        mvExecutedBetweenEvent = true;
        RandalEscupeSwitch();
    }

    public void RandalEscupeSwitch()
    {
        // GetCase maps the tile state to an outcome index, and values outside 0 to 5 fall to the
        // default plain spit. Cases 1 and 3 share the gradas ending and cases 4 and 5 the baldosa
        // ending, each with its own clip from mAnimations.
        int pSwitch = PavingStoneZone.GetCase(mPavingStones);
        switch (pSwitch)
        {
            case 0:
                RunRandalEscupeRevista(new MessageInfo.MessageParameters(null, EscupitajoEndCallback));
                break;
            case 1:
                RandalEscupeGradas(mAnimations[pSwitch]);
                break;
            case 2:
                // Outcome 2 alone shifts the spit animation by mWokAnimOffset before playing, and
                // the applied amount is remembered so EscupeLejosEnd can undo it.
                mEscupitajoAnimation.transform.position += mWokAnimOffset;
                mvAppliedOffset = mWokAnimOffset;
                RandalEscupeLejos(mAnimations[pSwitch]);
                break;
            case 3:
                RandalEscupeGradas(mAnimations[pSwitch]);
                break;
            case 4:
                RandalEscupeBaldosa(mAnimations[pSwitch]);
                break;
            case 5:
                RandalEscupeBaldosa(mAnimations[pSwitch]);
                break;
            default:
                // Plain-spit ending: the end handler calls EscupitajoEndCallback, which runs
                // RunEndEscupitajosTest and so the win or lose event.
                mvCallback = EscupitajoEndCallback;  
                RandalEscupeNormal();
                break;
        }
    }

	/// <summary>
	/// Sets the cursor text to the hover phrase of the zone under the mouse, and leaves it
	/// unchanged when no zone is there.
	/// </summary>
	public void UpdateText()
    {
        InteractiveZone pZone = IZonesManager.GetIZonesManager().IsZoneUnderMouse();
        if (pZone == null)
        {
            return;
        }
            
        Cursor.SetText(pZone.GetHoverPhrase());
    }

    /// <summary>
    /// Compares zone ids rather than references, so any zone with the vendor's mID counts; returns
    /// false when nothing is under the mouse.
    /// </summary>
    public bool IsClickOverWonderMatic()
    {
        InteractiveZone pZone = IZonesManager.GetIZonesManager().IsZoneUnderMouse();
        if (pZone == null)
        {
            return false;
        }
        if (pZone.mID == mVendedorWonderMatic.mID)
        {
            return true;
        }
        return false;

    }

    /// <summary>
    /// Passes an empty callback, so after the win or lose event the stored mvCallback is null and
    /// the handlers return without calling anything further.
    /// </summary>
    public void EscupitajoEndCallback()
    {
        RunEndEscupitajosTest(new MessageInfo.MessageParameters(null, null));
    }

    /// <summary>
    /// Undoes the setup of EscupitajoUpdate: it pops the cinematic input mode, restores the cursor,
    /// clears the test variable and leaves puppet mode. It then runs the win event if the magazine
    /// path set EscupitajoVendedorWonderMatic_6, and the lose event otherwise.
    /// </summary>
    public void RunEndEscupitajosTest(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        InputManager.Pop();
        Cursor.GetCursor().RestoreTexture();                        
        GameData.UnsetVariable("EscupitajosTest_6");                
        CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);   
        if (GameData.IsSetVariable("EscupitajoVendedorWonderMatic_6"))
        {
            Persistence.GetEvent(mWinEventID).ExecuteActions(IEvent.EventMode.NORMAL, WinEventCallback, null);
        }
        else
        {
            Persistence.GetEvent(mLoseEventID).ExecuteActions(IEvent.EventMode.NORMAL, LoseEventCallback, null);
        }
    }

    public void WinEventCallback(bool canceled)
    {
        // The win variable is set even when the event was canceled, because the canceled flag is
        // not read.
        GameData.SetVariable("EscupitajosTestGanado_6");
        if (mvCallback == null)
        {
            return;
        }
        mvCallback();
    }

    public void LoseEventCallback(bool canceled)
    {

        // On the first loss this handler runs a second, hardcoded event with itself as callback
        // and returns. That re-entry sees FirstLose set and falls through to mvCallback, and later
        // losses skip the extra event.
        if (!GameData.IsSetVariable("FirstLose"))
        {
            GameData.SetVariable("FirstLose");
            Persistence.GetEvent(7011251).ExecuteActions(IEvent.EventMode.NORMAL, LoseEventCallback, null);
            return;
        }

        if (mvCallback == null)
        {
            return;
        }

        mvCallback();
    }

    /// <summary>
    /// Clears the test variable if it is set and always calls back, without touching input mode,
    /// cursor or animations.
    /// </summary>
    public void RunDisableEscupitajosTest(MessageInfo.MessageParameters parameters)
    {
        if (GameData.IsSetVariable("EscupitajosTest_6"))
        {
            GameData.UnsetVariable("EscupitajosTest_6");
        }

        parameters.mCallback();
    }

    /// <summary>
    /// Plain spit inside an event: both flags are true, so the character leaves puppet mode during
    /// the clip, returns to it afterwards and the callback fires; the coroutine adds a one-second
    /// delay first.
    /// </summary>
    public void RunRandalEscupeNormal(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        mvDoCallbackAfterExecution = true;                          
        mvExecutedBetweenEvent = true;       
        StartCoroutine("EscupitajoNormalUpdate");
    }

    IEnumerator EscupitajoNormalUpdate()
    {
        yield return new WaitForSeconds(1.0f);
        RandalEscupeNormal();
    }

    /// <summary>
    /// Same plain spit with no delay and no puppet switching, for use outside an event; the
    /// callback still fires at the end.
    /// </summary>
    public void RunRandalEscupeNormalNotEvent(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        mvDoCallbackAfterExecution = true;                          
        mvExecutedBetweenEvent = false;                             
        RandalEscupeNormal();
    }

    public void RandalEscupeNormal()
    {
        if (mvExecutedBetweenEvent)                                  
        {
            CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);  
        }
        // Hides and disables the character so the spit sprite stands in for it, and the end
        // handler reverses these steps.
        CharacterController2D.GetCharacter().SetStatus(false);          
        CharacterController2D.GetCharacter().SetRendererStatus(false);  
        mRandalEscupeAnimatedSprite.gameObject.SetActive(true);
        mRandalEscupeAnimatedSprite.GetComponent<Renderer>().enabled = true;
        mRandalEscupeAnimatedSprite.animationEventDelegate = RandalEscupeNormalAnimationEventCallback;
        mRandalEscupeAnimatedSprite.animationCompleteDelegate = RandalEscupeNormalAnimationEndCallback;
        mRandalEscupeAnimatedSprite.Play(mRandalEscupeNormalAnimationName);
    }

    /// <summary>
    /// Plays the spit and floor-hit sounds on the frames tagged for them and ignores other frame
    /// tags.
    /// </summary>
    public void RandalEscupeNormalAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("escupir"))
        {
            SoundReference.Play("Escupitajo");
        }
        if (frame.eventInfo.Equals("escupitajoSuelo"))
        {
            SoundReference.Play("EscupitajoSuelo");
        }
    }
    
    /// <summary>
    /// Clears only the complete delegate; the event delegate stays assigned until the next play
    /// replaces it.
    /// </summary>
    private void RandalEscupeNormalAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mRandalEscupeAnimatedSprite.GetComponent<Renderer>().enabled = false;                 
        mRandalEscupeAnimatedSprite.animationCompleteDelegate = null;                     
        mRandalEscupeAnimatedSprite.gameObject.SetActive(false);
        CharacterController2D.GetCharacter().SetStatus(true);                    
        CharacterController2D.GetCharacter().SetRendererStatus(true);            
        if(mvExecutedBetweenEvent)                                    
        {
            CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);    
        }
        // mvCallback is called without a null check, so it must be set before the clip ends.
        if (mvDoCallbackAfterExecution)                         
        {
            mvCallback();
        }
    }

    /// <summary>
    /// Setting EscupitajoVendedorWonderMatic_6 here makes RunEndEscupitajosTest choose the win
    /// event later.
    /// </summary>
    public void RunRandalEscupeRevista(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        GameData.SetVariable("EscupitajoVendedorWonderMatic_6");         
        RandalEscupeRevista();
    }

    /// <summary>
    /// Plays the base spit on the magazine sprite; RandalBaseEnd then chains the landing clip
    /// mAnimations[0].
    /// </summary>
    public void RandalEscupeRevista()
    {
        CharacterController2D.GetCharacter().SetStatus(false);                   
        CharacterController2D.GetCharacter().SetRendererStatus(false);          
        mRandalEscupeRevistaAnimatedSprite.gameObject.SetActive(true);
        mRandalEscupeRevistaAnimatedSprite.GetComponent<Renderer>().enabled = true;
        mRandalEscupeRevistaAnimatedSprite.animationEventDelegate = RandalBaseEvent;
        mRandalEscupeRevistaAnimatedSprite.animationCompleteDelegate = RandalBaseEnd;
        mRandalEscupeRevistaAnimatedSprite.Play(mEscupitajoBase);
    }
    
    /// <summary>
    /// The ImpactoRevista frame stops the EscupitajoRevista sound instead of playing one.
    /// </summary>
    private void RandalBaseEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("escupir"))
        {
            SoundReference.Play("Escupitajo");
        }
        else if (frame.eventInfo.Equals("ImpactoRevista"))
        {
            SoundReference.Stop("EscupitajoRevista");
        }
    }
    
    /// <summary>
    /// Shows the character's renderer again but leaves its status off until
    /// RandalEscupeRevistaAnimationEndCallback. It hides the base sprite and plays the landing clip
    /// on mEscupitajoAnimation.
    /// </summary>
    private void RandalBaseEnd(tk2dAnimatedSprite sprite, int id)
    {
        CharacterController2D.GetCharacter().SetRendererStatus(true);
        mRandalEscupeRevistaAnimatedSprite.GetComponent<Renderer>().enabled = false;                 
        mRandalEscupeRevistaAnimatedSprite.gameObject.SetActive(false);
        SoundReference.Play("ReboteEscupitajoSarten");
        mEscupitajoAnimation.GetComponent<Renderer>().enabled = true;
        mEscupitajoAnimation.animationCompleteDelegate = RandalEscupeRevistaAnimationCallback;
        mEscupitajoAnimation.Play(mAnimations[0]);
    }

    /// <summary>
    /// After the landing clip, resets the magazine sprite and the character, then starts the
    /// vendor-scared clip whose end calls mvCallback.
    /// </summary>
    private void RandalEscupeRevistaAnimationCallback(tk2dAnimatedSprite sprite, int id)
    {
        mEscupitajoAnimation.GetComponent<Renderer>().enabled = false;
        RandalEscupeRevistaAnimationEndCallback(sprite, id);
        VendedorWondermaticScared();
    }
    
    /// <summary>
    /// Called directly rather than as a delegate; the sprite it resets is already inactive after
    /// RandalBaseEnd, so its main effect is to restore the character's status and clear the
    /// delegates.
    /// </summary>
    private void RandalEscupeRevistaAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mRandalEscupeRevistaAnimatedSprite.GetComponent<Renderer>().enabled = false;                 
        mRandalEscupeRevistaAnimatedSprite.animationCompleteDelegate = null;                    
        mRandalEscupeRevistaAnimatedSprite.animationEventDelegate = null;                  
        mRandalEscupeRevistaAnimatedSprite.gameObject.SetActive(false);
        CharacterController2D.GetCharacter().SetStatus(true);                               
        CharacterController2D.GetCharacter().SetRendererStatus(true);          
    }

    /// <summary>
    /// The gradas, lejos and baldosa outcomes share PrepareAnimations and differ only in the end
    /// handler, which picks the follow-up event.
    /// </summary>
    private void RandalEscupeGradas(string animationName)
    {
        PrepareAnimations(EscupeGradasEnd, mRandalEscupeSencillo, animationName);
    }

    /// <summary>
    /// Repeats the teardown of RunEndEscupitajosTest but runs the gradas event with no completion
    /// callback, so mvCallback is not called on this path.
    /// </summary>
    private void EscupeGradasEnd(tk2dAnimatedSprite sprite, int id)
    {
        RestoreState();
        InputManager.Pop();
        Cursor.GetCursor().RestoreTexture();                         
        GameData.UnsetVariable("EscupitajosTest_6");                 
        CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);   
        Persistence.GetEvent(mGradasEvent).ExecuteActions(IEvent.EventMode.NORMAL, null, false);       
    }

    private void RandalEscupeLejos(string animationName)
    {
        PrepareAnimations(EscupeLejosEnd, mRandalEscupeSencillo, animationName);
    }

    /// <summary>
    /// Also subtracts the offset applied for outcome 2, which puts the spit animation back at its
    /// earlier position for later plays.
    /// </summary>
    private void EscupeLejosEnd(tk2dAnimatedSprite sprite, int id)
    {
        RestoreState();
        InputManager.Pop();
        Cursor.GetCursor().RestoreTexture();                         
        GameData.UnsetVariable("EscupitajosTest_6");                 
        CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);   
        mEscupitajoAnimation.transform.position -= mvAppliedOffset;
        mvAppliedOffset = Vector3.zero;
        Persistence.GetEvent(mLejosEvent).ExecuteActions(IEvent.EventMode.NORMAL, null, false);      
    }

    private void RandalEscupeBaldosa(string animationName)
    {
        PrepareAnimations(EscupeBaldosaEnd, mRandalEscupeSencillo, animationName);
    }

    /// <summary>
    /// Same teardown as the other landing ends, followed by the baldosa event.
    /// </summary>
    private void EscupeBaldosaEnd(tk2dAnimatedSprite sprite, int id)
    {
        RestoreState();
        InputManager.Pop();
        Cursor.GetCursor().RestoreTexture();                       
        GameData.UnsetVariable("EscupitajosTest_6");               
        CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null); 
        Persistence.GetEvent(mBaldosaEvent).ExecuteActions(IEvent.EventMode.NORMAL, null, false);    
    }

    /// <summary>
    /// Phase one of a two-clip chain: hides the character, plays the base spit on the magazine
    /// sprite, and stores the landing clip and its end handler for PrepareAnimationsCallback.
    /// </summary>
    protected void PrepareAnimations(tk2dAnimatedSprite.AnimationCompleteDelegate completeD, string randalAnim, string pendingAnim)  
    {
        CharacterController2D.GetCharacter().SetStatus(false);                                          
        CharacterController2D.GetCharacter().SetRendererStatus(false);                                  
        mRandalEscupeRevistaAnimatedSprite.gameObject.SetActive(true);
        mRandalEscupeRevistaAnimatedSprite.GetComponent<Renderer>().enabled = true;
        mRandalEscupeRevistaAnimatedSprite.animationEventDelegate = PrepareAnimationsEvent;
        mRandalEscupeRevistaAnimatedSprite.animationCompleteDelegate = PrepareAnimationsCallback;
        mRandalEscupeRevistaAnimatedSprite.Play(mEscupitajoBase);
        mPendingAnimation = pendingAnim;
        mPendingDelegate = completeD;
    }

    private void PrepareAnimationsEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("escupir"))
        {
            SoundReference.Play("Escupitajo");
        }
        if (frame.eventInfo.Equals("escupitajoSuelo"))
        {
            SoundReference.Play("EscupitajoSuelo");
        }
    }

    /// <summary>
    /// Phase two: swaps the base sprite for mEscupitajoAnimation, installs PendingEvent and the
    /// stored end handler, and plays the stored clip. It then clears the stored delegate so a later
    /// chain cannot reuse it, while mPendingAnimation is left as is.
    /// </summary>
    private void PrepareAnimationsCallback(tk2dAnimatedSprite sprite, int id)
    {
        CharacterController2D.GetCharacter().SetRendererStatus(true);
        mRandalEscupeRevistaAnimatedSprite.GetComponent<Renderer>().enabled = false;
        mRandalEscupeRevistaAnimatedSprite.gameObject.SetActive(false);
        mEscupitajoAnimation.GetComponent<Renderer>().enabled = true;
        mEscupitajoAnimation.animationEventDelegate = PendingEvent;
        mEscupitajoAnimation.animationCompleteDelegate = mPendingDelegate;     
        SoundReference.Play("ReboteEscupitajoSarten");
        mEscupitajoAnimation.Play(mPendingAnimation);
        mPendingDelegate = null;
    }

    /// <summary>
    /// choque1 and choque2 both play the pan bounce, and the floor and magazine tags are checked as
    /// alternatives.
    /// </summary>
    private void PendingEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("choque1"))
        {
            SoundReference.Play("ReboteEscupitajoSarten");
        }

        if (frame.eventInfo.Equals("choque2"))
        {
            SoundReference.Play("ReboteEscupitajoSarten");
        }

        if (frame.eventInfo.Equals("choqueSuelo"))
        {
            SoundReference.Play("EscupitajoSuelo");
        }

        else if (frame.eventInfo.Equals("choqueRevista"))
        {
            SoundReference.Play("EscupitajoRevista");
        }
    }

    /// <summary>
    /// Resets the base spit sprite and hides the landing animation, then gives the character back
    /// its status and renderer; mEscupitajoAnimation's delegates are left in place.
    /// </summary>
    protected void RestoreState()
    {
        mRandalEscupeRevistaAnimatedSprite.GetComponent<Renderer>().enabled = false;
        mRandalEscupeRevistaAnimatedSprite.animationCompleteDelegate = null;
        mRandalEscupeRevistaAnimatedSprite.animationEventDelegate = null;
        mRandalEscupeRevistaAnimatedSprite.gameObject.SetActive(false);
        mEscupitajoAnimation.GetComponent<Renderer>().enabled = false;
        CharacterController2D.GetCharacter().SetStatus(true);
        CharacterController2D.GetCharacter().SetRendererStatus(true);
    }

    /// <summary>
    /// Hides the vendor zone while the impact sprite plays in its place; the end handler shows the
    /// zone again and calls mvCallback.
    /// </summary>
    public void VendedorWondermaticScared()
    {
        mVendedorWonderMatic.SetVisibility(false);
        mVendedorWonderMatic.SetStatus(false);
        mRevistaImpactoAnimatedSprite.gameObject.SetActive(true);			
        mRevistaImpactoAnimatedSprite.GetComponent<Renderer>().enabled = true;	
        mRevistaImpactoAnimatedSprite.animationEventDelegate = VendedorWondermaticScaredAnimationEventCallback;
        mRevistaImpactoAnimatedSprite.animationCompleteDelegate = VendedorWondermaticScaredAnimationEndCallback; 
        mRevistaImpactoAnimatedSprite.Play(mRevistaImpactoAnimationName);	
    }
    
    private void VendedorWondermaticScaredAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id) 
    {
        // Plays the scare sound only on the susto frame.
        if (frame.eventInfo.Equals("susto"))
        {
            SoundReference.Play("SustoWonderMatic");
        }
    }
    
    private void VendedorWondermaticScaredAnimationEndCallback(tk2dAnimatedSprite sprite, int id) 
    {
        mRevistaImpactoAnimatedSprite.GetComponent<Renderer>().enabled = false; 
        mRevistaImpactoAnimatedSprite.animationCompleteDelegate = null;		   
        mRevistaImpactoAnimatedSprite.gameObject.SetActive(false); 
        mVendedorWonderMatic.SetVisibility(true);
        mVendedorWonderMatic.SetStatus(true);
        mvCallback();
    }

    /// <summary>
    /// Magazine hand-off cutscene: hides the vendor while the exchange sprite plays, and frame
    /// events hide prisoners D, C and B and the character one by one.
    /// </summary>
    public void RunRandalCatchesMagazine(MessageInfo.MessageParameters parameters)
    {
        mvCallback2 = parameters.mCallback;
        mVendedorWonderMatic.SetVisibility(false);  
        mVendedorWonderMatic.SetStatus(false);     
        mIntercambioRevistaAnimatedSprite.gameObject.SetActive(true);
        mIntercambioRevistaAnimatedSprite.GetComponent<Renderer>().enabled = true;
        mIntercambioRevistaAnimatedSprite.animationCompleteDelegate = RunRandalCatchesMagazineAnimationEndCallback;
        mIntercambioRevistaAnimatedSprite.animationEventDelegate = RunRandalCatchesMagazineAnimationEventCallback;
        mIntercambioRevistaAnimatedSprite.Play(mIntercambioRevistaAnimationName);
    }

    private void RunRandalCatchesMagazineAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("DesactivarReclusoD"))
        {
            mReclusoD.SetStatus(false);
            mReclusoD.SetVisibility(false);
        }
        else if (frame.eventInfo.Equals("DesactivarReclusoC"))
        {
            mReclusoC.SetStatus(false);	
            mReclusoC.SetVisibility(false);
        }

        else if (frame.eventInfo.Equals("DesactivarReclusoB"))
        {
            mReclusoB.SetStatus(false);
            mReclusoB.SetVisibility(false);
        }

        else if (frame.eventInfo.Equals("DesactivarRandal"))
        {
            // Leaves puppet mode and hides the character; RotateRandal turns both back on after
            // the clip.
            CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
            CharacterController2D.GetCharacter().SetRendererStatus(false);
        }

        else if (frame.eventInfo.Equals("coger1"))
        {
            // The four coger tags share one sound, and cogerRandal plays a different one.
            SoundReference.Play("PasarseRevista");
        }
        else if (frame.eventInfo.Equals("coger2"))
        {
            SoundReference.Play("PasarseRevista");
        }
        else if (frame.eventInfo.Equals("coger3"))
        {
            SoundReference.Play("PasarseRevista");
        }
        else if (frame.eventInfo.Equals("coger4"))
        {
            SoundReference.Play("PasarseRevista");
        }
        else if (frame.eventInfo.Equals("cogerRandal"))
        {
            SoundReference.Play("Coger");
        }
    }

    /// <summary>
    /// Shows the character facing front-right and waits 0.1 seconds before re-entering puppet mode,
    /// then calls mvCallback2 to resume the caller.
    /// </summary>
    IEnumerator RotateRandal()
    {
        CharacterController2D.GetCharacter().SetRendererStatus(true);
        CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_RIGHT, false);
        yield return new WaitForSeconds(0.1f);
        CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);   
        mvCallback2();            
    }
   
    /// <summary>
    /// Keeps the original vendor hidden, shows the variant without the magazine and restores the
    /// three prisoners, then hands off to RotateRandal.
    /// </summary>
    private void RunRandalCatchesMagazineAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {      
        mIntercambioRevistaAnimatedSprite.GetComponent<Renderer>().enabled = false;                 
        mIntercambioRevistaAnimatedSprite.animationCompleteDelegate = null;                     
        mIntercambioRevistaAnimatedSprite.gameObject.SetActive(false);
        mVendedorWonderMatic.SetVisibility(false);
        mVendedorWonderMatic.SetStatus(false);
        mVendedorWonderMaticSinRevista.SetVisibility(true);
        mVendedorWonderMaticSinRevista.SetStatus(true);
        mReclusoD.SetStatus(true);
        mReclusoD.SetVisibility(true);
        mReclusoC.SetStatus(true);
        mReclusoC.SetVisibility(true);
        mReclusoB.SetStatus(true);
        mReclusoB.SetVisibility(true);
        StartCoroutine("RotateRandal");              
    }  

    /// <summary>
    /// Enters puppet mode and shows one of two phrases, chosen by whether mContrasenyaHermanas is
    /// set; the phrase's completion calls RecibeRevistaEnd, which forwards to mvCallback.
    /// </summary>
    public void RecibeRevistaFrases(MessageInfo.MessageParameters parameters)
    {
        AudioSource pSource = null;	
        mvCallback = parameters.mCallback;
        CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
        if (!GameData.IsSetVariable(mContrasenyaHermanas))
        {
            DialogAction.ShowPhrase(64410940L, true, true, ref pSource, RecibeRevistaEnd, true, true, true, false, 0.1f, true);
        }
        else
        {
            DialogAction.ShowPhrase(64410941L, true, true, ref pSource, RecibeRevistaEnd, true, true, true, false, 0.1f, true);
        }
    }
    
    public void RecibeRevistaEnd()
    {
        mvCallback();
    }  
}
