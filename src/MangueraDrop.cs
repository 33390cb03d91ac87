/*
 * Drop behaviour that keeps the drag going after each selection. Select super-locks input and, for
 * most zones, runs a Persistence event chosen by which mAcceptedObjects entry the zone matches;
 * EventCallback then frees the lock and shows the dragged object again. Startup shows the object,
 * hides the system cursor and enables the controller at once; End calls the controller's
 * EndCallback directly.
 */
using UnityEngine;

public class MangueraDrop : DropModeScript {

    public override void Startup(DropModeController controller, DropModeController.Callback callback)
    {
        base.Startup(controller, callback);
        mController.SetObjectRenderers(true);
        Cursor.SetInstanceLockedStatus(true);
        Cursor.SetVisibility(false);
        mpCallback();
        mpCallback = null;
    }

    public override void Select(InteractiveZone zone)
    {
        // The same key string is passed to FreeSuperLock in EventCallback.
        InputManager.SuperLock("Fuck");

        // Needs at least five entries in mAcceptedObjects. This branch passes no EventCallback, so
        // the lock taken above is not released within this class.
        if (zone.mID == mAcceptedObjects[0])
        {
            mController.SetObjectRenderers(false);
            Cursor.SetVisibility(false);
            AnimationMux.StaticPlay("Cortinilla0");
        }
        else if (zone.mID == mAcceptedObjects[1] || zone.mID == mAcceptedObjects[2])
        {
            mController.SetObjectRenderers(false);
            Persistence.GetEvent(38).ExecuteActions(IEvent.EventMode.NORMAL, EventCallback, null);
        }
        else if (zone.mID == mAcceptedObjects[3])
        {
            mController.SetObjectRenderers(false);
            Persistence.GetEvent(42).ExecuteActions(IEvent.EventMode.NORMAL, EventCallback, null);
        }
        else if (zone.mID == mAcceptedObjects[4])
        {
            mController.SetObjectRenderers(false);
            Persistence.GetEvent(43).ExecuteActions(IEvent.EventMode.NORMAL, EventCallback, null);
        }
        else
        {
            // Listed zones past index 4 run event 44; an unlisted zone, reachable only when the
            // controller's mReactToAll is set, runs event 45.
            for (int i = 0; i < mAcceptedObjects.Length; ++i)
            {
                if (mAcceptedObjects[i] == zone.mID)
                {
                    mController.SetObjectRenderers(false);
                    Persistence.GetEvent(44).ExecuteActions(IEvent.EventMode.NORMAL, EventCallback, null);
                    return;
                }
            }
            mController.SetObjectRenderers(false);
            Persistence.GetEvent(45).ExecuteActions(IEvent.EventMode.NORMAL, EventCallback, null);
        }
    }
    private void EventCallback(bool cancelled)
    {
        if(mpCallback != null)
        {
            mpCallback();
        }
        mpCallback = null;
        InputManager.FreeSuperLock("Fuck");
        // Shows the dragged object again; the controller is still enabled because Select does not
        // end the mode.
        mController.SetObjectRenderers(true);
    }

    public override void End(DropModeController.Callback callback)
    {
        // Ignores the passed callback and calls the controller's EndCallback itself, which pops
        // the input state.
        mController.EndCallback();
    }

    public override void Cancel()
    {
        mController.SetObjectRenderers(false);
    }

    public override bool IsInList(string id)
    {
        for (int i = 0; i < mAcceptedObjects.Length; ++i)
        {
            if (mAcceptedObjects[i] == id)
                return true;
        }
        return false;
    }
}
