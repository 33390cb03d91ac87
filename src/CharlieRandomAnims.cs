/*
 * Runs an idle loop for a seated NPC sprite and several message-driven sequences on the same
 * character. Startup waits for GameData and, unless CharlieCristalRoto_2 is set, shows the NPC and
 * starts CharlieDrink. After that, each clip's completion delegate starts the next coroutine, so
 * drink and ring clips alternate with random pauses. A set ConversacionCharlie flag diverts the
 * loop to WaitForShutUp until the flag clears. SwitchPuppet swaps between the interactive NPC and
 * the animated sprites. CharlieJump, SacarGarras, GuardarGarras and ConversacionCharlie store the
 * caller's callback in mvCallback; the last handler of each chain invokes it, and the jump chain
 * starts only when a ring clip ends.
 */
using System.Collections;
using UnityEngine;

public class CharlieRandomAnims : MonoBehaviour
{
    public string mSacaGarras = string.Empty;
    public string mGuardaGarras = string.Empty;
    public tk2dAnimatedSprite mSprite;
    /// <summary>
    /// Minimum (x) and maximum (y) seconds passed to Random.Range before each drink clip; with the
    /// defaults the pause falls between 4.5 and 7.0 seconds.
    /// </summary>
    public Vector2 mDrinkWaitRandom = new Vector2(4.5f, 7.0f);
    /// <summary>
    /// Same min/max pair for the pause before each ring clip, 2.5 to 4.0 seconds by default.
    /// </summary>
    public Vector2 mRingWaitRandom = new Vector2(2.5f, 4.0f);
    /// <summary>
    /// The idle clips wait while the player character's x is greater than this. With the default
    /// 100, a player at x = 150 holds the clip until they reach x &lt;= 100.
    /// </summary>
    public float mMaxRandalPosition = 100.0f;
    /// <summary>
    /// mSpriteA, mSpriteB and mSpriteC are the sprites chosen by SwitchPuppet's spriteSelector 1, 2
    /// and 3.
    /// </summary>
    public tk2dAnimatedSprite mSpriteA;
    public tk2dAnimatedSprite mSpriteB;
    public tk2dAnimatedSprite mSpriteC;
    public InteractiveZone mCharlieCinematicas;
    public InteractiveZone mCristalRoto;
    public NPC mCharlieNPC;
    public tk2dAnimatedSprite mHandGlass;

    /// <summary>
    /// One slot shared by the jump, claw and conversation chains, so a new message overwrites
    /// whatever callback was stored before.
    /// </summary>
    private MultiplexedAnimation.Callback mvCallback;
    /// <summary>
    /// Set by CharlieJump and read in CharlieRingEnd to leave the idle loop for the jump sequence.
    /// </summary>
    private bool mvJumped = false;

    void Awake()
    {
        StartCoroutine("Startup");
    }

    private IEnumerator Startup()
    {
        // Polls every frame until the GameData singleton exists, because IsSetVariable below reads
        // from it.
        while (GameData.GetInstance() == null)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.1f);

        // Once CharlieCristalRoto_2 is set (by the romperCristal frame event), the NPC is left as
        // the scene has it and no idle loop starts.
        if (!GameData.IsSetVariable("CharlieCristalRoto_2"))
        {
            mCharlieNPC.SetStatus(true);
            mCharlieNPC.SetVisibility(true);
            mCharlieCinematicas.SetStatus(true);
            mCharlieCinematicas.SetVisibility(true);
            // Assigned before the first drink so the drink clip's frame events reach
            // CharlieSpriteEvent.
            mSprite.animationEventDelegate = this.CharlieSpriteEvent;
            StartCoroutine("CharlieDrink");
        }
    }

    private IEnumerator WaitForShutUp()
    {
        // Checks the flag each frame, then waits a random 2 to 5 seconds. The loop always resumes
        // with a drink clip, whether it was interrupted before a drink or before a ring.
        while (GameData.IsSetVariable("ConversacionCharlie"))
        {
            yield return null;
        }

        yield return new WaitForSeconds(Random.Range(2.0f, 5.0f));
        StartCoroutine("CharlieDrink");
    }

    /// <summary>
    /// Receives frame events from mSprite, and from mHandGlass after the bajarMano branch attaches
    /// this same handler to it.
    /// </summary>
    public void CharlieSpriteEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
    {
        if (frame.eventInfo == "batidoAparece")
        {
            // While the hand glass clip plays, the vasoconpajita zone is hidden and disabled so
            // the glass is shown in only one place. HandGlassEnd hides the glass again when the
            // clip completes.
            mHandGlass.animationCompleteDelegate = this.HandGlassEnd;
            mHandGlass.GetComponent<Renderer>().enabled = true;
            mHandGlass.Play("CharlieBebiendoBatidoMano");
            IZonesManager.SetZoneVisibility("vasoconpajita", false);
            IZonesManager.SetZoneStatus("vasoconpajita", false);
        }
        else if (frame.eventInfo == "batidoDesaparece")
        {
            mHandGlass.GetComponent<Renderer>().enabled = false;
            IZonesManager.SetZoneVisibility("vasoconpajita", true);
            IZonesManager.SetZoneStatus("vasoconpajita", true);
        }
        else if (frame.eventInfo == "bajarMano")
        {
            mHandGlass.GetComponent<Renderer>().enabled = true;
            mHandGlass.animationEventDelegate = this.CharlieSpriteEvent;
            // No completion delegate is set for the reverse clip, so the glass is hidden again by
            // a batidoDesaparece event.
            mHandGlass.Play("CharlieBebiendoBatidoManoInv");
        }
        else if (frame.eventInfo == "romperCristal")
        {
            // Swaps the cristal zone for cristalroto and disables Charlie_2. Setting
            // CharlieCristalRoto_2 makes Startup skip the idle loop on later runs.
            IZonesManager.SetZoneStatus("Charlie_2", false);
            IZonesManager.SetZoneVisibility("cristal", false);
            IZonesManager.SetZoneStatus("cristal", false);
            IZonesManager.SetZoneVisibility("cristalroto", true);
            IZonesManager.SetZoneStatus("cristalroto", true);
            GameData.SetVariable("CharlieCristalRoto_2");
            SoundReference.Play("CRISTALES ROTOS");
        }
        else if (frame.eventInfo == "limiteAtun")
        {
            // CharlieAnilloDistraido is set when the ring clip starts, so this event limits the
            // flag to part of the clip.
            GameData.UnsetVariable("CharlieAnilloDistraido");
        }
        else if (frame.eventInfo == "sound sorber batido")
        {
            SoundReference.Play("sorber batido");
        }
        else if (frame.eventInfo == "sound DejarBatido")
        {
            SoundReference.Play("DejarBatido");
        }
    }

    /// <summary>
    /// Detaches itself, so later plays of mHandGlass do not hide the sprite through this handler.
    /// </summary>
    public void HandGlassEnd(tk2dAnimatedSprite sprite, int id)
    {
        mHandGlass.animationCompleteDelegate = null;
        mHandGlass.GetComponent<Renderer>().enabled = false;
    }

    private IEnumerator CharlieDrink()
    {
        // Waits a random time between the vector's x and y, for example about 5.8 seconds with the
        // defaults.
        yield return new WaitForSeconds(Random.Range(mDrinkWaitRandom.x, mDrinkWaitRandom.y));

        // The flag is checked only after the pause, so a conversation that starts during the wait
        // diverts the loop here.
        if (GameData.IsSetVariable("ConversacionCharlie"))
        {
            StartCoroutine("WaitForShutUp");
            yield break;
        }

        // Re-checked every frame; the clip waits until the player is at or left of
        // mMaxRandalPosition.
        while (CharacterController2D.GetCharacter().transform.position.x > mMaxRandalPosition)
        {
            yield return null;
        }

        mCharlieCinematicas.SetStatus(true);
        mCharlieCinematicas.SetVisibility(true);
        // Hides the NPC and the three auxiliary sprites, shows mSprite and enables the cinematic
        // zone.
        this.SwitchPuppet(false, 0, false);
        mSprite.Play("CharlieBebiendoBatido");
        mSprite.animationEventDelegate = this.CharlieSpriteEvent;
        // CharlieDrinkEnd starts CharlieRing, which makes the loop alternate between drink and
        // ring clips.
        mSprite.animationCompleteDelegate = this.CharlieDrinkEnd;
    }

    public void CharlieDrinkEnd(tk2dAnimatedSprite sprite, int nr)
    {
        // Restores the NPC and hides mSprite. The completion delegate is cleared so the next
        // clip's end goes only where it is reassigned.
        this.SwitchPuppet(true, 0, false);
        mSprite.animationCompleteDelegate = null;
        mCharlieCinematicas.SetStatus(false);
        mCharlieCinematicas.SetVisibility(false);
        StartCoroutine("CharlieRing");
    }

    private IEnumerator CharlieRing()
    {
        yield return new WaitForSeconds(Random.Range(mRingWaitRandom.x, mRingWaitRandom.y));

        if (GameData.IsSetVariable("ConversacionCharlie"))
        {
            StartCoroutine("WaitForShutUp");
            yield break;
        }

        while (CharacterController2D.GetCharacter().transform.position.x > mMaxRandalPosition)
        {
            yield return null;
        }

        mCharlieCinematicas.SetStatus(true);
        mCharlieCinematicas.SetVisibility(true);
        // Cleared again by the limiteAtun event or by CharlieRingEnd.
        GameData.SetVariable("CharlieAnilloDistraido");
        this.SwitchPuppet(false, 0, false);
        mSprite.Play("CharlieMirandoAnillo");
        // The event delegate set earlier stays attached, so ring frame events still go to
        // CharlieSpriteEvent.
        mSprite.animationCompleteDelegate = this.CharlieRingEnd;
    }

    public void CharlieRingEnd(tk2dAnimatedSprite sprite, int nr)
    {
        // If CharlieJump arrived at any point before this clip ended, the idle loop stops here. A
        // drink clip plays, and PreJumpDrinkPlayed then starts the jump clip. The NPC stays hidden
        // because SwitchPuppet is not called on this path.
        if (mvJumped)
        {
            mCharlieCinematicas.SetStatus(true);
            mCharlieCinematicas.SetVisibility(true);
            mSprite.animationCompleteDelegate = this.PreJumpDrinkPlayed;
            mSprite.Play("CharlieBebiendoBatido");
        }
        else
        {
            GameData.UnsetVariable("CharlieAnilloDistraido");
            mCharlieCinematicas.SetStatus(false);
            mCharlieCinematicas.SetVisibility(false);
            this.SwitchPuppet(true, 0, false);
            mSprite.animationCompleteDelegate = null;
            StartCoroutine("CharlieDrink");
        }
    }

    /// <summary>
    /// Only records the callback and the flag; nothing plays until the next CharlieRingEnd. For
    /// example, a message that arrives during a drink clip waits for that drink and a full ring
    /// clip to finish.
    /// </summary>
    public void CharlieJump(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        mvJumped = true;
    }

    public void PreJumpDrinkPlayed(tk2dAnimatedSprite sprite, int nr)
    {
        mCharlieCinematicas.SetStatus(true);
        mCharlieCinematicas.SetVisibility(true);
        mSprite.animationCompleteDelegate = this.JumpPlayed;
        // Switching to JumpEvents means CharlieSpriteEvent no longer handles mSprite's frames,
        // including its romperCristal branch.
        mSprite.animationEventDelegate = this.JumpEvents;
        mSprite.Play("CharlieReaccionSalto");
    }

    public void JumpEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
    {
        if (frame.eventInfo == "charlieVeneno")
        {
            SoundReference.Play("charlieVeneno");
        }
        else if (frame.eventInfo.Equals("romperCristal"))
        {
            SoundReference.Play("CRISTALES ROTOS");
            mCristalRoto.SetStatus(true);
            mCristalRoto.SetVisibility(true);
        }
        else if (frame.eventInfo.Equals("bebeBatido"))
        {
            SoundReference.Play("sorber batido");
        }
        else if (frame.eventInfo.Equals("saltosInicio"))
        {
            SoundReference.Play("saltosAire");
        }
        else if (frame.eventInfo.Equals("saltosFin"))
        {
            // Stops the saltosAire sound started at saltosInicio.
            SoundReference.Stop("saltosAire");
        }
        else if (frame.eventInfo.Equals("saltoCristal"))
        {
            SoundReference.Play("gritoSalto");
        }
    }

    public void JumpPlayed(tk2dAnimatedSprite sprite, int nr)
    {
        IZonesManager.SetZoneVisibility("Charlie_2", false);
        mSprite.animationCompleteDelegate = null;
        // mSprite is hidden and the NPC is not restored, so no version of the character remains
        // visible. The stored callback then returns control to whoever sent CharlieJump.
        mSprite.GetComponent<Renderer>().enabled = false;
        mCharlieCinematicas.SetStatus(false);
        mCharlieCinematicas.SetVisibility(false);
        mvCallback();
    }

    /// <summary>
    /// Plays two clips named from mSacaGarras plus a suffix: "A" on mSpriteA, then "B" on mSpriteB.
    /// For example, with mSacaGarras set to "Claws", the clips are "ClawsA" and "ClawsB".
    /// </summary>
    public void SacarGarras(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        this.SwitchPuppet(false, 1, false);
        mCharlieCinematicas.SetStatus(true);
        mCharlieCinematicas.SetVisibility(true);
        mSpriteA.Play(mSacaGarras + "A");
        mSpriteA.animationCompleteDelegate = this.CompleteSacarA;
    }

    public void CompleteSacarA(tk2dAnimatedSprite sprite, int id)
    {
        mCharlieCinematicas.SetStatus(false);
        mCharlieCinematicas.SetVisibility(false);
        // Hides A and C, shows B and turns the cinematic zone back on.
        this.SwitchPuppet(false, 2, false);
        mCharlieCinematicas.SetStatus(true);
        mCharlieCinematicas.SetVisibility(true);
        mSpriteB.Play(mSacaGarras + "B");
        mSpriteB.animationCompleteDelegate = this.CompleteSacarB;
        mSpriteB.animationEventDelegate = this.GarrasEvents;
    }

    public void GarrasEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
    {
        if (frame.eventInfo == "garrasSalen")
        {
            SoundReference.Play("garrasSalen");
        }
        else if (frame.eventInfo == "garrasEntran")
        {
            SoundReference.Play("garrasEntran");
        }
    }

    public void CompleteSacarB(tk2dAnimatedSprite sprite, int id)
    {
        mCharlieCinematicas.SetStatus(false);
        mCharlieCinematicas.SetVisibility(false);
        // SwitchPuppet(true, 2, false) restores the NPC, hides mSpriteB and hides Charlie_Garras2.
        // SwitchNPCs(true) then hides Charlie_2 and shows Charlie_Garras2. In the reverse order,
        // Charlie_Garras2 would end up hidden.
        this.SwitchPuppet(true, 2, false);
        this.SwitchNPCs(true);
        mvCallback();
    }

    /// <summary>
    /// Reverse of SacarGarras: mGuardaGarras plus "A" plays on mSpriteC, then plus "B" on mSpriteA.
    /// </summary>
    public void GuardarGarras(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        // With garras true and puppet false, the Charlie_Garras2 zone is hidden, the NPC is left
        // unchanged and only mSpriteC is shown.
        this.SwitchPuppet(false, 3, true);
        mCharlieCinematicas.SetStatus(true);
        mCharlieCinematicas.SetVisibility(true);
        mSpriteC.Play(mGuardaGarras + "A");
        mSpriteC.animationCompleteDelegate = this.CompleteGuardarA;
    }

    public void CompleteGuardarA(tk2dAnimatedSprite sprite, int id)
    {
        mCharlieCinematicas.SetStatus(true);
        mCharlieCinematicas.SetVisibility(true);
        this.SwitchPuppet(false, 1, true);
        mCharlieCinematicas.SetStatus(true);
        mCharlieCinematicas.SetVisibility(true);
        mSpriteA.Play(mGuardaGarras + "B");
        mSpriteA.animationCompleteDelegate = this.CompleteGuardarB;
    }

    public void CompleteGuardarB(tk2dAnimatedSprite sprite, int id)
    {
        mCharlieCinematicas.SetStatus(false);
        mCharlieCinematicas.SetVisibility(false);
        // Selector 2 with puppet true hides all three auxiliary sprites and the cinematic zone,
        // and restores the NPC while hiding Charlie_Garras2.
        this.SwitchPuppet(true, 2, false);
        mvCallback();
    }

    public void ConversacionCharlie(MessageInfo.MessageParameters parameters)
    {
        // When the inventory holds object 351, the conversation is skipped and the caller's
        // callback runs at once, without being stored.
        if (Inventory.GetInstance().GotObject(351))
        {
            parameters.mCallback();
            return;
        }

        mvCallback = parameters.mCallback;

		// The event's completion calls CharlieConvCallback, which passes control back whether or
		// not the event was cancelled.
		Persistence.GetEvent(701360).ExecuteActions(IEvent.EventMode.NORMAL, CharlieConvCallback);
    }

    public void CharlieConvCallback(bool cancelled)
    {
        mvCallback();
    }

    /// <summary>
    /// garras selects whether puppet drives the NPC or the Charlie_Garras2 zone. The other one is
    /// hidden only when puppet is true. Selector 0 toggles mSprite and hides A, B and C; selectors
    /// 1 to 3 show only their sprite and leave mSprite alone. Example: (true, 2, false) shows the
    /// NPC and hides Charlie_Garras2, all three sprites and the cinematic zone.
    /// </summary>
    protected void SwitchPuppet(bool puppet, int spriteSelector = 0, bool garras = false)
    {
        if (!garras)
        {
            mCharlieNPC.SetStatus(puppet);
            mCharlieNPC.SetVisibility(puppet);

            if (puppet)
            {
                IZonesManager.SetZoneVisibility("Charlie_Garras2", false);
                IZonesManager.SetZoneStatus("Charlie_Garras2", false);
            }
        }
        else
        {
            IZonesManager.SetZoneVisibility("Charlie_Garras2", puppet);
            IZonesManager.SetZoneStatus("Charlie_Garras2", puppet);

            if (puppet)
            {
                mCharlieNPC.SetStatus(false);
                mCharlieNPC.SetVisibility(false);
            }
        }

        if (spriteSelector == 0)
        {
            mSpriteA.GetComponent<Renderer>().enabled = false;
            mSpriteB.GetComponent<Renderer>().enabled = false;
            mSpriteC.GetComponent<Renderer>().enabled = false;
            mSprite.GetComponent<Renderer>().enabled = !puppet;
            mCharlieCinematicas.SetStatus(!puppet);
            mCharlieCinematicas.SetVisibility(!puppet);
        }
        else if (spriteSelector == 1)
        {
            mSpriteB.GetComponent<Renderer>().enabled = false;
            mSpriteC.GetComponent<Renderer>().enabled = false;
            mSpriteA.GetComponent<Renderer>().enabled = !puppet;
            mCharlieCinematicas.SetStatus(!puppet);
            mCharlieCinematicas.SetVisibility(!puppet);
        }
        else if (spriteSelector == 2)
        {
            mSpriteA.GetComponent<Renderer>().enabled = false;
            mSpriteC.GetComponent<Renderer>().enabled = false;
            mSpriteB.GetComponent<Renderer>().enabled = !puppet;
            mCharlieCinematicas.SetStatus(!puppet);
            mCharlieCinematicas.SetVisibility(!puppet);
        }
        else if (spriteSelector == 3)
        {
            mSpriteA.GetComponent<Renderer>().enabled = false;
            mSpriteB.GetComponent<Renderer>().enabled = false;
            mSpriteC.GetComponent<Renderer>().enabled = !puppet;
            mCharlieCinematicas.SetStatus(!puppet);
            mCharlieCinematicas.SetVisibility(!puppet);
        }
    }

    /// <summary>
    /// Makes exactly one of Charlie_2 and Charlie_Garras2 visible and active; true selects
    /// Charlie_Garras2.
    /// </summary>
    protected void SwitchNPCs(bool garras)
    {
        if (garras)
        {
            IZonesManager.SetZoneVisibility("Charlie_2", false);
            IZonesManager.SetZoneStatus("Charlie_2", false);
            IZonesManager.SetZoneVisibility("Charlie_Garras2", true);
            IZonesManager.SetZoneStatus("Charlie_Garras2", true);
        }
        else
        {
            IZonesManager.SetZoneVisibility("Charlie_2", true);
            IZonesManager.SetZoneStatus("Charlie_2", true);
            IZonesManager.SetZoneVisibility("Charlie_Garras2", false);
            IZonesManager.SetZoneStatus("Charlie_Garras2", false);
        }
    }
}
