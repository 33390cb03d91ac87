/*
 * When the player enters the trigger while "TravisEmparanoiado_4" is set, blocks input, swaps the
 * Travis zones to their Travis_4 or Travis_4S pair, and runs an event. Afterwards it walks the
 * player to mDestination, swaps the zones back and restores input. The callbacks chain in a fixed
 * order: trigger, then event finish, then walk finish.
 */
using UnityEngine;
using System.Xml.Serialization;

public class TravisTrigger : MonoBehaviour 
{
    public int mEventNumber = 701903;
    public Vector3 mDestination = Vector3.zero;

    void OnTriggerEnter(Collider other)
    {
        // The tag check ignores case, so both "Player" and "player" match.
        if (other.tag.ToLower() != "player" || !GameData.IsSetVariable("TravisEmparanoiado_4"))
        {
            return;
        }

        // Matched by InputManager.Pop only in FinishWalk, so input stays pushed through both the
        // event and the forced walk.
        InputManager.Push(1);
        CharacterController2D.GetCharacter().CancelPath();
        if (IZonesManager.GetIZonesManager().GetZone("Travis_43").GetStatus())
        {
            IZonesManager.SetZoneVisibility("Travis_4S", true);
            IZonesManager.SetZoneStatus("Travis_4S", true);
            IZonesManager.SetZoneVisibility("Travis_43", false);
            IZonesManager.SetZoneStatus("Travis_43", false);
        }
        else
        {
            IZonesManager.SetZoneVisibility("Travis_4", true);
            IZonesManager.SetZoneStatus("Travis_4", true);
            IZonesManager.SetZoneVisibility("Travis_42", false);
            IZonesManager.SetZoneStatus("Travis_42", false);
        }
        Persistence.GetEvent(mEventNumber).ExecuteActions(IEvent.EventMode.NORMAL ,FinishEventCallback, null);
    }

    public void FinishEventCallback(bool cancelled)
    {
        CharacterController2D.GetCharacter().ForceDestination(mDestination, false, false, FinishWalk);
    }

    public void FinishWalk(bool cancelled)
    {
        // Mirrors the swap in OnTriggerEnter by checking Travis_4S: the pair that was activated
        // there is switched back to Travis_43 or Travis_42.
        if (IZonesManager.GetIZonesManager().GetZone("Travis_4S").GetStatus())
        {
            IZonesManager.SetZoneVisibility("Travis_4S", false);
            IZonesManager.SetZoneStatus("Travis_4S", false);
            IZonesManager.SetZoneVisibility("Travis_43", true);
            IZonesManager.SetZoneStatus("Travis_43", true);
        }
        else
        {
            IZonesManager.SetZoneVisibility("Travis_4", false);
            IZonesManager.SetZoneStatus("Travis_4", false);
            IZonesManager.SetZoneVisibility("Travis_42", true);
            IZonesManager.SetZoneStatus("Travis_42", true);
        }
        InputManager.Pop();

    }

    void OnDrawGizmosSelected()
    {
        // The 50-unit radius only marks the destination in the editor and has no effect on
        // pathing.
        Gizmos.DrawWireSphere(mDestination, 50.0f);
    }


}
