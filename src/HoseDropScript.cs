/*
 * Drop behaviour for connecting a hose, where mHighHose picks the one accepted zone: index 0 of
 * mAcceptedObjects when true, index 1 when false. Startup freezes the character and enables the
 * controller at once. A matching Select starts a pick-up animation and ends the drop; when the
 * animation ends, the clock, bottle and hose zones are updated, game variables are set and the
 * pressurize phrase is shown. Any other selected zone shows a fixed phrase and then ends the drop
 * as accepted. Both paths push INVESTIGATION and pop one input state when their final phrase ends.
 */
using UnityEngine;

public class HoseDropScript : DropModeScript {

    public bool mHighHose;
    public RelojCinematicas mRelojCinematicas;
    public int mPressurizeClockPhraseID;
    public tk2dAnimatedSprite mHumoSaliendo;
    public bool mShowCursorOnDrop = true;

    public override void Startup(DropModeController controller, DropModeController.Callback callback)
    {
        base.Startup(controller, callback);
        CharacterController2D.GetCharacter().SetStatus(false);
        Cursor.SetInstanceLockedStatus(true);
        Cursor.SetVisibility(mShowCursorOnDrop);
        // Calls the controller's StartupCallback right away and clears it, so the later End stores
        // its own callback in the same field.
        mpCallback();
        mpCallback = null;
    }

    public override void Select(InteractiveZone zone)
    {
        // Needs at least two entries in mAcceptedObjects. The final else is reached only when the
        // controller's mReactToAll lets unlisted zones through.
        if (zone.mID == mAcceptedObjects[0] && mHighHose)
        {
            InputManager.Push(InputManager.State.INVESTIGATION);
            if (CharacterController2D.GetCharacter().IsInTalkMode() == true)
                CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
            CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.HIGH_BACK_LEFT_PICKUP,
                Pickup0End, null);
            mController.SetObjectRenderers(false);
            // The drop ends right after the animation starts: End enables the character and the
            // controller pops its state now, while Pickup0End, passed as the pick-up callback,
            // applies the zone changes later.
            mController.EndDropMode(false);
        }
        else if (zone.mID == mAcceptedObjects[1] && mHighHose == false)
        {
            InputManager.Push(InputManager.State.INVESTIGATION);
            if (CharacterController2D.GetCharacter().IsInTalkMode() == true)
                CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
            CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.HIGH_BACK_LEFT_PICKUP,
                Pickup1End, null);
            mController.SetObjectRenderers(false);
            mController.EndDropMode(false);
        }
        else
        {
            InputManager.Push(InputManager.State.INVESTIGATION);
            mController.SetObjectRenderers(false);
            AudioSource source = null;
            // No zones change on this path; PhraseEnd pops the pushed state, restores the
            // character and ends the drop as not cancelled.
            DialogAction.ShowPhrase(910031934, true, false, ref source, PhraseEnd, true, true, true, false, 0.1f, true);
        }
    }

    /// <summary>
    /// Enables relojconcuerda_2 over relojsincuerda_2 and points both mRelojCinematicas fields at
    /// it. It disables the bottle and hole zones, activates and shows mangueraInterconectada_2, and
    /// starts the smoke animation, recording both in GameData.
    /// </summary>
    public void Pickup0End()
    {
        IZonesManager.SetZoneVisibility("mangueraBotella_2", false);
        IZonesManager.SetZoneStatus("mangueraBotella_2", false);
        IZonesManager.SetZoneStatus("relojconcuerda_2", true);
        IZonesManager.SetZoneStatus("relojsincuerda_2", false);
        IZonesManager.SetZoneVisibility("relojconcuerda_2", true);
        IZonesManager.SetZoneVisibility("relojsincuerda_2", false);
        mRelojCinematicas.mRelojCuerda = mRelojCinematicas.mRelojSinCuerda = "relojconcuerda_2";

        IZonesManager.SetZoneStatus("botellaLlenaHirviendo_2", false);
        IZonesManager.SetZoneStatus("orificioenreloj_2", false);
        IZonesManager.SetZoneStatus("mangueraInterconectada_2", true);
        IZonesManager.SetZoneVisibility("mangueraInterconectada_2", true);
        IZonesManager.SetZoneVisibility("AnimacionHumoCanyon_2", true);
        mHumoSaliendo.Play();
        GameData.SetVariable("HumoActivo");

        GameData.SetVariable("mangueraInterconectada");

        SoundReference.Play("Mangera2");

        ShowPhrasePressurizeClock();
    }

    /// <summary>
    /// Same steps as Pickup0End, except that mangueraReloj_2 is the zone hidden and
    /// mangueraInterconectada_2 is only made visible; its status is not set here.
    /// </summary>
    public void Pickup1End()
    {
        IZonesManager.SetZoneVisibility("mangueraReloj_2", false);
        IZonesManager.SetZoneStatus("mangueraReloj_2", false);
        IZonesManager.SetZoneStatus("relojconcuerda_2", true);
        IZonesManager.SetZoneStatus("relojsincuerda_2", false);
        IZonesManager.SetZoneVisibility("relojconcuerda_2", true);
        IZonesManager.SetZoneVisibility("relojsincuerda_2", false);
        mRelojCinematicas.mRelojCuerda = mRelojCinematicas.mRelojSinCuerda = "relojconcuerda_2";

        IZonesManager.SetZoneStatus("botellaLlenaHirviendo_2", false);
        IZonesManager.SetZoneStatus("orificioenreloj_2", false);

        IZonesManager.SetZoneVisibility("mangueraInterconectada_2", true);
        IZonesManager.SetZoneVisibility("AnimacionHumoCanyon_2", true);
        mHumoSaliendo.Play();
        GameData.SetVariable("HumoActivo");

        GameData.SetVariable("mangueraInterconectada");

        SoundReference.Play("Mangera2");

        ShowPhrasePressurizeClock();
    }

    public void ShowPhrasePressurizeClock()
    {
        // The character is disabled and switched to puppet mode while the phrase plays;
        // EndPressurizeClockPhraseEndCallback reverses both.
        CharacterController2D.GetCharacter().SetStatus(false);
        CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
        AudioSource source = null;
        DialogAction.ShowPhrase(mPressurizeClockPhraseID, false, false, ref source, EndPressurizeClockPhraseEndCallback, true, true, true, false, 0.1f, true);
    }

    public void EndPressurizeClockPhraseEndCallback()
    {
        // Together with the Pop in the controller's EndCallback, this balances the DRAGGING and
        // INVESTIGATION pushes of this drop.
        InputManager.Pop();
        CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
        CharacterController2D.GetCharacter().SetStatus(true);
    }

    public void PhraseEnd()
    {
        InputManager.Pop();
        CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
        CharacterController2D.GetCharacter().SetStatus(true);
        // Ends the drop as accepted, which runs End and through it the controller's EndCallback.
        mController.EndDropMode(false);
    }

    public override void End(DropModeController.Callback callback)
    {
        // The base stores the controller's EndCallback, which is then called immediately after the
        // character is enabled.
        base.End(callback);
        CharacterController2D.GetCharacter().SetStatus(true);
        mpCallback();
    }

    public override void Cancel()
    {
        // Runs before the controller's EndDropMode(true), which then calls End as well.
        CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
        CharacterController2D.GetCharacter().SetStatus(true);
    }

    public override bool IsInList(string id)
    {
        // With mHighHose only index 0 matches, otherwise only index 1; other entries are never
        // accepted.
        if (id == mAcceptedObjects[0] && mHighHose)
            return true;
        if (id == mAcceptedObjects[1] && mHighHose == false)
            return true;
        return false;
    }
}
