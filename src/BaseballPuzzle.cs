/*
 * Runs a repeatable batting scene: each DropBall call reads a saved step counter, advances it,
 * plays a scripted event, and then plays either a hit or a miss batting animation. A hit shows a
 * list of dialogue phrases and then a high-five loop; while that loop plays, UseTaser can cut in
 * and end the scene with an electrocution and a level change. A miss leaves the taser pickup zones
 * on, and DarTaser runs a handover clip that adds the taser to the inventory. Fields carry state
 * between these callback chains: mvCallback holds the DropBall caller's continuation,
 * mvTaserEntregarUltimo selects the voluntary-handover clips, and mvBucleFinalizado records
 * whether the taser window has closed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseballPuzzle : MonoBehaviour
{
    /// <summary>
    /// Save key holding the puzzle step (0 to 5), which DropBall reads and advances.
    /// </summary>
    public static string kVariableName = "BaseballPuzzleState";
	/// <summary>
	/// Inventory object id that decides between the hit and miss paths; PickupCallback adds it to
	/// the inventory.
	/// </summary>
	public static int kTaserId = 498;
    /// <summary>
    /// Game variable that is set only while the high-five loop clip plays, which is the window in
    /// which UseTaser starts the electrocution.
    /// </summary>
    public static string kTaserEnabled = "TaserEnabled";
    public tk2dAnimatedSprite mNedBatear = null;
    public tk2dAnimatedSprite mNedBatearMal = null;
    public tk2dAnimatedSprite mTed = null;
    public tk2dAnimatedSprite mRandal = null;
    public tk2dAnimatedSprite mForenses = null;
	public tk2dAnimatedSprite mTaserFrame = null;
    /// <summary>
    /// Phrase id lists shown after a hit. Batear's first parameter selects list 0, 1 or 2, and any
    /// other value falls back to mTaserConv0.
    /// </summary>
    public int[] mTaserConv0 = null;
    public int[] mTaserConv1 = null;
	public int[] mTaserConv2 = null;
    private MultiplexedAnimation.Callback mvPickupCallback;
    /// <summary>
    /// Continuation of the current DropBall call. The hit paths invoke it before the swing starts;
    /// the miss path invokes it only after the follow-up event.
    /// </summary>
    private MultiplexedAnimation.Callback mvCallback;
    public Vector3 mTaserPickupPosition = Vector3.zero;
    public MultiplexedAnimation.Callback mvAnimCallback;
    public MultiplexedAnimation.Callback mvTaserCallback;
    public Vector3 mThrowPosition = Vector3.zero;
    /// <summary>
    /// Seconds the high-five loop plays before it ends on its own, after which UseTaser only runs
    /// its callback.
    /// </summary>
    public float mWaitTimeForTaser = 6.0f;
    public NPC mTedNPC;
    public NPC mNedNPC;
    public Vector3 mRandalTaserPosition = new Vector3(22.6f, -277.1f, 0);
	/// <summary>
	/// Set by Option3 when the player lacks the taser. While it is set, TaserPositionReached plays
	/// the voluntary handover, TaserEnd leaves the sprite as it is, and Batear plays the taser hit
	/// clip and clears the flag.
	/// </summary>
	private bool mvTaserEntregarUltimo;
    /// <summary>
    /// False while the loop timer runs and true once it has expired.
    /// </summary>
    private bool mvBucleFinalizado;
    private int mvChocarConversation;
    /// <summary>
    /// Index into the chosen phrase list; Batear resets it and ForensicsPhrase advances it.
    /// </summary>
    private int mvCurrentPhrase;

    public void DropBall(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        int id = 0;
        // A missing key counts as step 0. A stored key is read with -1 as fallback, which falls to
        // the default branch like any value outside 0 to 5, so nothing plays and mvCallback is not
        // invoked.
        if (SaveGameManager.ContainsKey(kVariableName))
        {
            id = SaveGameManager.GetInt(kVariableName, -1);
        }

        // The steps go 0 to 1, 1 to 2, 2 to 3 or 4 depending on the taser, 3 to 4, and 4 to 5;
        // step 5 is never advanced, so later drops replay it. For example, the second call reads
        // 1, stores 2 and runs event 80165201.
        switch (id)
        {
            case 0:
                SaveGameManager.SetInt(kVariableName, 1);
                Persistence.GetEvent(706651).ExecuteActions(IEvent.EventMode.NORMAL, Callback0);
                break;
            case 1:
                SaveGameManager.SetInt(kVariableName, 2);
                Persistence.GetEvent(80165201).ExecuteActions(IEvent.EventMode.NORMAL, Callback1);
                break;
            case 2:
                // Step 2 stores nothing here; Callback2 writes 3 or 4 after the event, based on
                // the inventory.
                Persistence.GetEvent(706653).ExecuteActions(IEvent.EventMode.NORMAL, Callback2);
                break;
            case 3:
                Option3();
                break;
            case 4:
                SaveGameManager.SetInt(kVariableName, 5);
                Persistence.GetEvent(706657).ExecuteActions(IEvent.EventMode.NORMAL, Callback4);
                break;
            case 5:
                Persistence.GetEvent(706658).ExecuteActions(IEvent.EventMode.NORMAL, Callback5);
                break;
            default:
                break;
        }
    }

    public void Callback0(bool cancelled)
    {
        mvCallback();
    }

    public void Callback1(bool cancelled)
    {
        mvCallback();
    }

    public void Callback2(bool cancelled)
    {
		// With the taser the step jumps straight to 4 and the hit plays phrase list 0. The caller
		// continues first, so it does not wait for the animation.
		if(Inventory.GetInstance().GotObject(kTaserId))
		{
			SaveGameManager.SetInt(kVariableName, 4);
			string[] anim = new string[1];
			anim[0] = "0";
			mvCallback();
            Batear(new MessageInfo.MessageParameters(anim, Callback2_1));
		}
		else
		{
			// Without the taser the step becomes 3 and the miss plays; its completion runs
			// Callback2_2, which plays one more event before the caller continues.
			SaveGameManager.SetInt(kVariableName, 3);
			BatearFallo(new MessageInfo.MessageParameters(new string[0], Callback2_2));
		}
    }

    /// <summary>
    /// Left empty because the hit's completion work happens in BatearAciertoComplete.
    /// </summary>
    public void Callback2_1()
    {
    }

    public void Callback2_2()
    {
        Persistence.GetEvent(80165501).ExecuteActions(IEvent.EventMode.NORMAL, Callback2_2_1);
    }

    public void Callback2_2_1(bool cancelled)
    {
        mvCallback();
    }

    public void Option3()
    {
        if(Inventory.GetInstance().GotObject(kTaserId))
		{
            mvCallback();
            SaveGameManager.SetInt(kVariableName, 4);
            string[] anim = new string[1];
            anim[0] = "0";
            Batear(new MessageInfo.MessageParameters(anim, Callback3_1));
		}
		else
		{
			// The flag stays set through event 706656 and the walk to mThrowPosition, until Batear
			// consumes it.
			mvTaserEntregarUltimo = true;
			SaveGameManager.SetInt(kVariableName, 4);
			Persistence.GetEvent(706656).ExecuteActions(IEvent.EventMode.NORMAL, Callback3_2);
		}
    }

    public void Callback3_1()
	{
        
    }

    public void Callback3_2(bool cancelled)
    {
		// The swing waits until the player reaches the throw spot.
		CharacterController2D.GetCharacter().ForceDestination(mThrowPosition, false, false, ThrowPositionReached);
    }

    public void ThrowPositionReached(bool cancelled)
    {
		StartCoroutine("ThrowPositionReachedCoroutine");
    }

    IEnumerator ThrowPositionReachedCoroutine()
    {
        // The player turns to face the throw, and after half a second the caller continues and the
        // swing starts.
        CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_RIGHT);
        yield return new WaitForSeconds(0.5f);
		
		string[] anim = new string[1];
		anim[0] = "0";
		mvCallback();
        Batear(new MessageInfo.MessageParameters(anim, Callback3_2_1));
    }

    public void Callback3_2_1()
    {
		
	}

    /// <summary>
    /// Step 4 plays phrase list 1; Callback5 plays list 2 on every later drop.
    /// </summary>
    public void Callback4(bool cancelled)
    {
		mvCallback();
		string[] anim = new string[1];
		anim[0] = "1";
		Batear(new MessageInfo.MessageParameters(anim, Callback3_1));
    }

    public void Callback5(bool cancelled)
    {
		mvCallback();
		string[] anim = new string[1];
		anim[0] = "2";
		Batear(new MessageInfo.MessageParameters(anim, Callback3_1));
	}

	public void Batear(MessageInfo.MessageParameters parameters)
	{
		// This input block is released by the first Pop in FinishForensicsPhrase, after the
		// phrases end.
		InputManager.Push(IAction.State.INPUT_BLOCKED);
        mvCurrentPhrase = 0;
        mvChocarConversation = 0;
        if (parameters.mParameters != null && parameters.mParameters.Length > 0)
        {
            // int.Parse throws on a non-numeric value; a null or empty array keeps list 0.
            mvChocarConversation = int.Parse(parameters.mParameters[0]);
        }
		mvAnimCallback = parameters.mCallback;
		mNedBatear.animationEventDelegate = BatearEvent;
		mNedBatear.animationCompleteDelegate = BatearAciertoComplete;
		if (!mvTaserEntregarUltimo)
		{
			mNedBatear.Play("ForensesBatearAcierto");
		}
		else
		{
			mvTaserEntregarUltimo = false;
			mNedBatear.Play("ForensesTaserBatearAcierto");
		}
        
        // The miss sprite may still be visible, for example after a voluntary handover, so it is
        // hidden before the hit sprite is shown.
        if (mNedBatearMal.GetComponent<Renderer>().enabled)
            mNedBatearMal.GetComponent<Renderer>().enabled = false;
        mNedBatear.GetComponent<Renderer>().enabled = true;
        // Ned's zone and the taser zones stay off until a later SetNedNPCStatus(true).
        SetNedNPCStatus(false);
	}
    
    /// <summary>
    /// With true, Ned's zone comes back, and the taser frame and pickup zones come on only if the
    /// player lacks the taser. If the player has it, those zones are switched off and the frame
    /// renderer is left unchanged. With false, everything here is hidden.
    /// </summary>
    void SetNedNPCStatus(bool status)
    {
        if (status)
        {
            if (!Inventory.GetInstance().GotObject(kTaserId))
            {
                mTaserFrame.GetComponent<Renderer>().enabled = true;
                IZonesManager.SetZoneVisibility("taser_callejon_5", true);
                IZonesManager.SetZoneStatus("taser_callejon_5", true);
                IZonesManager.SetZoneVisibility("NedSpriteTaser_5", true);
                IZonesManager.SetZoneStatus("NedSpriteTaser_5", true);
            }
            else
            {
                IZonesManager.SetZoneVisibility("taser_callejon_5", false);
                IZonesManager.SetZoneStatus("taser_callejon_5", false);
                IZonesManager.SetZoneVisibility("NedSpriteTaser_5", false);
                IZonesManager.SetZoneStatus("NedSpriteTaser_5", false);
            }
        }
        else
        {
            mTaserFrame.GetComponent<Renderer>().enabled = status;
            IZonesManager.SetZoneVisibility("taser_callejon_5", status);
            IZonesManager.SetZoneStatus("taser_callejon_5", status);
            IZonesManager.SetZoneVisibility("NedSpriteTaser_5", status);
            IZonesManager.SetZoneStatus("NedSpriteTaser_5", status);
        }

        IZonesManager.SetZoneVisibility("Ned_5callejon", status);
        IZonesManager.SetZoneStatus("Ned_5callejon", status);
    }

	public void BatearAciertoComplete(tk2dAnimatedSprite sprite, int id)
	{
        // The Randal sprite replaced the player during the throw (see BatearEvent), so it is
        // hidden and the player is shown again.
        mRandal.GetComponent<Renderer>().enabled = false;
		CharacterController2D.GetCharacter().SetVisiblity(true);
		// Runs the continuation passed to Batear; every one passed in this class is empty.
		mvAnimCallback();
        IZonesManager.SetZoneVisibility("Ned_5CallejonFake", true);
        IZonesManager.SetZoneStatus("Ned_5CallejonFake", true);
        StartCoroutine("ForensicsPhrase");
    }

    IEnumerator ForensicsPhrase()
    {
        // For example, a parameter of "2" makes ids mTaserConv2, and "7" keeps mTaserConv0.
        int[] ids = mTaserConv0;
        if (mvChocarConversation == 1)
        {
            ids = mTaserConv1;
        }
        else if (mvChocarConversation == 2)
        {
            ids = mTaserConv2;
        }

        AudioSource audioSource = null;
        Vector2 phraseInfo = Vector2.zero;

        // "Chocando" is cleared only by Chocarcomplete, when the high-five loop times out.
        GameData.SetVariable("Chocando");
		
		// This is a second input push; FinishForensicsPhrase pops both.
		InputManager.Push(10000);
        while (mvCurrentPhrase < ids.Length)
        {
            phraseInfo = DialogAction.ShowPhrase(ids[mvCurrentPhrase], true, true, ref audioSource, null, false, false, false, true);
            // Each phrase is held for phraseInfo.y seconds, so a list of three ids lasts the sum
            // of the three durations.
            yield return new WaitForSeconds(phraseInfo.y);
            mvCurrentPhrase++;
        }

        // The inventory must close before the high-five starts, so in that case the finish step
        // runs from the close callback.
        if (Inventory.IsOpen())
        {
            Inventory.CloseInventory(FinishForensicsPhrase);
        }
        else
        {
            FinishForensicsPhrase();
        }
    }

    public void FinishForensicsPhrase()
    {
        // The two pops undo the INPUT_BLOCKED push from Batear and the 10000 push from
        // ForensicsPhrase.
        InputManager.Pop();
        mNedBatear.GetComponent<Renderer>().enabled = false;
        IZonesManager.SetZoneVisibility("Ned_5CallejonFake", false);
        IZonesManager.SetZoneStatus("Ned_5CallejonFake", false);
        InputManager.Pop();
        // The callback is null here, which ChocarManos checks for.
        ChocarManos(new MessageInfo.MessageParameters(new string[0], null));
    }

	/// <summary>
	/// Unlike Batear, this pushes no input block and parses no phrase list; the continuation runs
	/// from BatearFalloComplete.
	/// </summary>
	public void BatearFallo(MessageInfo.MessageParameters parameters)
	{
        mvAnimCallback = parameters.mCallback;
		mNedBatearMal.animationEventDelegate = BatearEvent;
		mNedBatearMal.animationCompleteDelegate = BatearFalloComplete;
		mNedBatearMal.Play("ForensesBatearFallo");
        mNedBatearMal.GetComponent<Renderer>().enabled = true;
        SetNedNPCStatus(false);
	}
	
	/// <summary>
	/// Shared by both batting sprites and mRandal. The batter's "randalLanza" frame starts Randal's
	/// throw and subscribes this handler to Randal's sprite; Randal's "lanza" frame plays the throw
	/// sound and unsubscribes it, so it fires once per swing.
	/// </summary>
	public void BatearEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo == "randalLanza")
		{
            CharacterController2D.GetCharacter().SetVisiblity(false);
			mRandal.Play();
            mRandal.GetComponent<Renderer>().enabled = true;
			mRandal.animationEventDelegate = BatearEvent;
		}
		else if(frame.eventInfo == "lanza")
		{
            SoundReference.Play("Lanzar bola");
            mRandal.animationEventDelegate = null;
		}
        else if (frame.eventInfo == "bateaAcierto")
        {
            SoundReference.Play("Batear");
            SoundReference.Play("Batear acierto");
        }        
        else if (frame.eventInfo == "bateaFallo")
        {
            SoundReference.Play("Batear");
            SoundReference.Play("Batear fallo");
        }
    }
	
	public void BatearFalloComplete(tk2dAnimatedSprite sprite, int id)
	{
        // Brings back Ned's zone and, while the player lacks the taser, the taser frame and pickup
        // zones.
        SetNedNPCStatus(true);
        mNedBatearMal.GetComponent<Renderer>().enabled = false;
        mRandal.GetComponent<Renderer>().enabled = false;
		CharacterController2D.GetCharacter().SetVisiblity(true);
		mvAnimCallback();
	}
	
	/// <summary>
	/// Switches the puppet off and walks to mTaserPickupPosition; the handover clip starts in
	/// TaserPositionReached, and mvTaserCallback runs at its end.
	/// </summary>
	public void DarTaser(MessageInfo.MessageParameters parameters)
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
        CharacterController2D.GetCharacter().ForceDestination(mTaserPickupPosition, false, false, TaserPositionReached);
		mvTaserCallback = parameters.mCallback;
	}

	public void TaserPositionReached(bool cancelled)
	{
		SetNedNPCStatus(false);
        mNedBatearMal.animationEventDelegate = TaserEvent;
		mNedBatearMal.animationCompleteDelegate = TaserEnd;
        // The handover clip starts at this offset and a scale of 0.61. Its "escalar" frame shrinks
        // it to 0.438, and TaserEnd restores the start values in the non-voluntary case.
        mNedBatearMal.transform.localPosition = new Vector3(-180.6f, 179.2314f, mNedBatearMal.transform.localPosition.z);
        mNedBatearMal.transform.localScale = new Vector3(0.61f, 0.61f, 0.61f);
        if (mvTaserEntregarUltimo)
            mNedBatearMal.Play("ForensesTaserEntregarVoluntariamente");
        else
		    mNedBatearMal.Play("ForensesTaserEntregar");
		mNedBatearMal.GetComponent<Renderer>().enabled = true;
	}

	public void TaserEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo == "entregarTaser")
		{
			// On the handover frame the player plays a pickup animation; PickupCallback adds the
			// taser and switches the puppet back on.
			CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_FRONT_RIGHT_PICKUP, PickupCallback, PickupSoundCallback);
		}
        else if (frame.eventInfo == "escalar")
        {
            mNedBatearMal.transform.localPosition = new Vector3(-179.3f, 178.7f, mNedBatearMal.transform.localPosition.z);
            mNedBatearMal.transform.localScale = new Vector3(0.438f, 0.438f, 0.438f);
        }
	}
	
	public void TaserEnd(tk2dAnimatedSprite sprite, int id)
	{
        // In the voluntary case the sprite stays visible at the shrunken transform and Ned's zones
        // stay off; Batear hides the sprite if it is still showing.
        if (!mvTaserEntregarUltimo)
        {
            SetNedNPCStatus(true);
            mNedBatearMal.GetComponent<Renderer>().enabled = false;
            mNedBatearMal.transform.localPosition = new Vector3(-180.6f, 179.2314f, mNedBatearMal.transform.localPosition.z);
            mNedBatearMal.transform.localScale = new Vector3(0.61f, 0.61f, 0.61f);
        }
        // Clearing both delegates stops handover events firing on this sprite's next clip until
        // BatearFallo assigns them again.
        mNedBatearMal.animationEventDelegate = null;
		mNedBatearMal.animationCompleteDelegate = null;
		mvTaserCallback();
	}	

	public void PickupCallback()
	{
        CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
        Inventory.GetInstance().CarryObject(kTaserId);
    }

    public void PickupSoundCallback()
    {
		SoundReference.Play("Coger");
    }

    /// <summary>
    /// Starts the high-five: Ted's zone is hidden (visibility only), Ned's zones are disabled, and
    /// the intro clip plays, with ChocarBucle following on completion.
    /// </summary>
    public void ChocarManos(MessageInfo.MessageParameters parameters)
    {
        IZonesManager.SetZoneVisibility("Ted_5callejon", false);
        SetNedNPCStatus(false);
        mNedNPC.SetStatus(true);
        mTedNPC.SetStatus(true);
        mForenses.GetComponent<Renderer>().enabled = true;
        mForenses.Play("ForensesElectrocutarV2Inicio");
        mForenses.animationEventDelegate = ChocarEvent;
        mForenses.animationCompleteDelegate = ChocarBucle;

        if(parameters.mCallback !=  null)
        {
            parameters.mCallback();
        }
    }

    public void ChocarEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if(frame.eventInfo == "chocarManos")
        {
            SoundReference.Play("Chocar5");
        }
    }

    public void ChocarBucle(tk2dAnimatedSprite sprite, int id)
    {
        // kTaserEnabled is set exactly while the loop clip plays and its timer runs. The complete
        // delegate is cleared so the loop does not re-enter here.
        GameData.SetVariable(kTaserEnabled);
        mForenses.Play("ForensesElectrocutarV2Bucle");
        mForenses.animationCompleteDelegate = null;
        mvBucleFinalizado = false;
        // Started by name so that UseTaser can stop it with StopCoroutine(string).
        StartCoroutine("ChocarBucleWait");
    }

    IEnumerator ChocarBucleWait()
    {
        // When the timer expires, the window closes: the variable is cleared, the flag is set, and
        // the crouch clip leads to Chocarcomplete.
        yield return new WaitForSeconds(mWaitTimeForTaser);
        GameData.UnsetVariable(kTaserEnabled);
        mvBucleFinalizado = true;
        mForenses.animationCompleteDelegate = Chocarcomplete;
        mForenses.Play("ForensesElectrocutarV2Agacharse");
    }

    public void Chocarcomplete(tk2dAnimatedSprite sprite, int id)
    {
        mForenses.GetComponent<Renderer>().enabled = false;
        IZonesManager.SetZoneVisibility("Ted_5callejon", true);
        IZonesManager.SetZoneStatus("Ted_5callejon", true);
        SetNedNPCStatus(true);
        GameData.UnsetVariable("Chocando");
    }

    public void UseTaser(MessageInfo.MessageParameters parameters)
    {
        // Once the window has closed, only the callback runs. Otherwise the timer is stopped
        // before it can play the crouch clip, "ForensesKO_5" is set, and the player walks to
        // mRandalTaserPosition.
        if (mvBucleFinalizado == true)
        {
            parameters.mCallback();
            return;
        }
        GameData.UnsetVariable(kTaserEnabled);
        StopCoroutine("ChocarBucleWait");
        parameters.mCallback();
        GameData.SetVariable("ForensesKO_5");
        CharacterController2D.GetCharacter().ForceDestination(mRandalTaserPosition, false, false, RandalAtTaserPosition);
    }

    public void RandalAtTaserPosition(bool cancelled)
    {
        CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_FRONT_RIGHT_PICKUP, null, null);
        // The electrocution clip starts 0.25 s into the pickup animation.
        StartCoroutine("Electrocutar");
    }

    IEnumerator Electrocutar()
    {
        yield return new WaitForSeconds(0.25f);
        IZonesManager.SetZoneVisibility("Ted_5callejon", false);
        IZonesManager.SetZoneStatus("Ted_5callejon", false);
        SetNedNPCStatus(false);
        mForenses.GetComponent<Renderer>().enabled = true;
        mForenses.Play("ForensesElectrocutarV2Final");
        SoundReference.Play("Electrocutar");
        mForenses.animationCompleteDelegate = ElectrocutarComplete;
        mForenses.animationEventDelegate = ElectrocutarEvent;
    }

    public void ElectrocutarEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if(frame.eventInfo == "finElectricidad")
        {
            SoundReference.Stop("Electrocutar");
        }
        else if(frame.eventInfo == "caerSuelo")
        {
            SoundReference.Play("ForensesCaenSuelo");
        }
        else if (frame.eventInfo == "caerCamara")
        {
            SoundReference.Play("CamaraCaeSuelo");
        }
    }

    public void ElectrocutarComplete(tk2dAnimatedSprite sprite, int id)
    {       
        // The loop clip plays while the closing phrase sequence starts alongside it.
        mForenses.Play("ForensesElectrocutarBucle");
		StartCoroutine("WaitForEndPhrase");
    }

	IEnumerator WaitForEndPhrase()
	{
		CharacterController2D.GetCharacter().SwitchToTalk(IEvent.EventMode.NORMAL, null, null);
        yield return new WaitForSeconds(0.5f);
		AudioSource audioSource = null;
		// The closing phrase's end callback starts a 2.5 s wait before the level changes to
		// "CalleMatt_5".
		DialogAction.ShowPhrase(5316956, true, true, ref audioSource, EndPhraseCallback, true, true, true);
	}

    public void EndPhraseCallback()
    {
		StartCoroutine("WaitForLevelChange");
    }

    IEnumerator WaitForLevelChange()
    {
        yield return new WaitForSeconds(2.5f);
		InputManager.Pop();
        GameData.ChangeLevel("CalleMatt_5", false, null);
	}

	void OnDrawGizmosSelected()
	{
		// Editor-only aid: when the object is selected, draws a wire sphere of radius 40 at the
		// taser pickup position.
		Gizmos.DrawWireSphere(mTaserPickupPosition, 40);
	}
}
