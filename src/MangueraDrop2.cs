/*
 * Drop mode handler that accepts any interactive item. Startup shows the drop objects, locks and
 * hides the cursor, and at once reports readiness through the stored callback. Select closes the
 * drop mode and runs one of two persistent events, depending on whether the zone matches the first
 * accepted id. EventCallback then relays that event's completion to whatever callback is held at
 * that time.
 */
using UnityEngine;

public class MangueraDrop2 : DropModeScript
{

    public MangueraDrop2()
    {
    }

    /**
     *
     *  Drop script start up, show the drop objects and hide the cursor
     * 
     */
    public override void Startup(DropModeController controller,
                                 DropModeController.Callback callback)
    {
        base.Startup(controller, callback);

        mController.SetObjectRenderers(true);

        //we accept any interactuated item
        Cursor.SetInstanceLockedStatus(true, false);
        Cursor.SetVisibility(false, true);

        // Nulled after use so that EventCallback cannot invoke the same callback a second time.
        mpCallback.Invoke();
        mpCallback = null;
    }


    /**
     *
     *  Objeto aceptado del dropmode, lanza el evento correspondiente
     * 
     */
    public override void Select(InteractiveZone zone)
    {
        mController.SetObjectRenderers(false);
        mController.EndDropMode(false);

        if(zone.mID == mAcceptedObjects[0]) //Norma de bombero
        {
            Persistence.GetEvent(21).ExecuteActions(IEvent.EventMode.NORMAL,
                                                    new IEvent.ActionBranchFinishCallback(EventCallback),
                                                    null);
        }
        else //Orden
        {
            Persistence.GetEvent(23).ExecuteActions(IEvent.EventMode.NORMAL,
                                                    new IEvent.ActionBranchFinishCallback(EventCallback),
                                                    null);
        }
        
    }

    private void EventCallback(bool cancelled)
    {
        // Returns quietly when no callback is held, for instance when nothing replaced the one
        // Startup already consumed.
        if (mpCallback == null)
            return;

        mpCallback.Invoke();
        mpCallback = null;
    }

    public override void End(DropModeController.Callback callback)
    {
        base.End(callback);
    }

    public override void Cancel()
    {
        InputManager.Pop();
        mController.SetObjectRenderers(false);
        mController.EndDropMode(false);
    }

    public override bool IsInList(string id)
    {
        //Cualquier cosa válida
        return true;
    }
}
