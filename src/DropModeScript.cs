/*
 * Base for the per-drop behaviour a DropModeController calls into. Startup and End only store the
 * controller's callback without calling it; Select, CustomUpdate and Cancel do nothing; IsInList
 * accepts every id. Subclasses override these and must invoke the stored callback.
 */
using UnityEngine;

public class DropModeScript : MonoBehaviour {

    public string[] mAcceptedObjects;

    protected DropModeController mController;
    protected DropModeController.Callback mpCallback;

    public virtual void Startup(DropModeController controller, DropModeController.Callback callback)
    {
        mController = controller;
        mpCallback = callback;
    }

    public virtual void Select(InteractiveZone zone)
    {

    }

    public virtual void CustomUpdate()
    {

    }

    public virtual void End(DropModeController.Callback callback)
    {
        mpCallback = callback;
    }

    public virtual void Cancel()
    {

    }

    public virtual bool IsInList(string id)
    {
        return true;
    }
}
