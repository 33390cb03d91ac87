/*
 * Runs a drag-and-drop mode in which a cursor object follows the mouse until the left button is
 * released. The static StartDrop finds the tagged controller with a matching mID. That controller
 * pushes the DRAGGING input state, shows the cursor renderers and hands control to its
 * DropModeScript, whose Startup must call back StartupCallback before Update runs. Each frame
 * Update moves the cursor and shows the hover phrase of an active accepted zone. On release it
 * either lets the script Select that zone or cancels. EndDropMode hides the cursor and asks the
 * script to End, whose callback pops the input state and runs the caller's callback.
 */
using UnityEngine;

public class DropModeController : MonoBehaviour {

    public string mID = string.Empty;
    public int mInventoryIndex = -1;
    public float mZDepth = 1.0f;
    public InteractiveZone mLevelZone;
    public Transform mObjectCursor;
    public bool mLevelObjectDissapearOnStart;
    public bool mReactToAll;
    public bool mAcceptedObjectsMakeItDisappear;
    public DropModeScript mDropModeScript;
    public delegate void Callback();
    /// <summary>
    /// Set in StartDropMode and cleared in EndDropMode; the static EndDrop acts on it, so one drop
    /// is tracked at a time.
    /// </summary>
    public static DropModeController mCurrentlyExecutedInstance;

    /// <summary>
    /// Caller's callback from StartDropMode, invoked by EndCallback after the script has finished
    /// ending; may be null.
    /// </summary>
    Callback mvCallback;

    /// <summary>
    /// Previous cursor world position, passed back to InputManager each frame and replaced by its
    /// result.
    /// </summary>
    Vector3 mvLastDragPosition = Vector3.zero;

    /// <summary>
    /// When true, Update only clears the hover text and returns.
    /// </summary>
    bool mPaused = false;

    /// <summary>
    /// Given to every controller in Awake so StartDrop can find them with FindGameObjectsWithTag.
    /// </summary>
    public static string kTAG = "DropController";
    /// <summary>
    /// Empezar el modo drag id
    /// </summary>
    public static void StartDrop(string id, Callback callback)
    {
        // Only active objects carrying the tag are returned, and a controller has it only after
        // its Awake. The search runs from the end and starts the first controller with an equal
        // mID; if none matches nothing starts and the callback is never called.
        GameObject[] goArray = GameObject.FindGameObjectsWithTag(kTAG);
        for(int i = goArray.Length - 1; i >= 0; --i)
        {
            // Expects every object with this tag to carry a DropModeController.
            DropModeController dropController = goArray[i].GetComponent<DropModeController>();
            if( dropController.mID == id )
            {
                dropController.StartDropMode(callback);
                break;
            }
        }
    }

    /// <summary>
    /// Acabar el drop antes de tiempo.
    /// </summary>
    public static void EndDrop(bool cancel = false)
    {
        // A call with no drop running is ignored.
        if (mCurrentlyExecutedInstance == null)
            return;

        mCurrentlyExecutedInstance.EndDropMode(cancel);
    }

    void Awake()
    {
        // Starts disabled so Update does not run until the drop script reports through
        // StartupCallback that it is ready.
        this.enabled = false;
        this.gameObject.tag = kTAG;
    }

    public void StartDropMode(Callback callback)
    {
        mvCallback = callback;

        // The zone hidden here is shown again by EndDropMode when the drop is cancelled.
        if (mLevelZone != null && mLevelObjectDissapearOnStart)
        {
            mLevelZone.SetStatus(false);
            mLevelZone.SetVisibility(false);
        }

        // Balanced by the Pop in EndCallback.
        InputManager.Push(InputManager.State.DRAGGING);

        SetObjectRenderers(true);
        
		mCurrentlyExecutedInstance = this;

        // The base DropModeScript stores StartupCallback without calling it, so a subclass must
        // invoke it or the controller stays disabled.
        mDropModeScript.Startup(this, StartupCallback);
    }

    void StartupCallback()
    {
        this.enabled = true;
    }

    public void EndDropMode(bool cancel)
    {
        // An accepted drop with mAcceptedObjectsMakeItDisappear hides the zone; a cancel with
        // mLevelObjectDissapearOnStart shows again the zone hidden at start. Either branch needs
        // mLevelZone to be assigned.
        if(!cancel && mAcceptedObjectsMakeItDisappear)
        {
            mLevelZone.SetStatus(false);
            mLevelZone.SetVisibility(false);
        }
        else if(cancel && mLevelObjectDissapearOnStart)
        {
            mLevelZone.SetStatus(true);
            mLevelZone.SetVisibility(true);
        }
        // Disabling stops Update before the script's End runs, so no further release is processed
        // for this drop.
        this.enabled = false;
		
		mCurrentlyExecutedInstance = null;

        SetObjectRenderers(false);
        Cursor.SetVisibility(true, true);

        // The script decides when EndCallback runs; the base End only stores it, so subclasses
        // must call it for the input state to be popped and the caller notified.
        mDropModeScript.End(EndCallback);
    }

    public void EndCallback()
    {
        // Pops once for the DRAGGING push made in StartDropMode.
        InputManager.Pop();
        if (mvCallback != null)
        {
            mvCallback();
        }
    }

    public void PauseController(bool pause)
    {
        mPaused = pause;
    }

    void Update()
    {
        // While paused or with timeScale 0 the cursor stays where it is, its text is cleared each
        // frame and releases are ignored.
        if(mPaused || Time.timeScale == 0.0f)
        {
            tk2dTextMesh text = mObjectCursor.GetComponentInChildren<tk2dTextMesh>();
            if(text != null)
            {
                text.text = string.Empty;
                text.Commit();
            }
            
            return;
        }

        // The last drag position is passed in and the result stored, then z is forced to mZDepth
        // so the cursor always draws at the same depth.
        Vector3 v = InputManager.GetRealWorldMousePosition(Camera2D.sInstance.GetComponent<Camera>(), mvLastDragPosition);

        mvLastDragPosition = v;
        v.z = mZDepth;
        mObjectCursor.position = v;

        mDropModeScript.CustomUpdate();

        InteractiveZone hoveredZone = IZonesManager.GetIZonesManager().IsZoneUnderMouse();

        bool hoveringAccepted = false;

        // A zone reacts only when active and either mReactToAll is set or the script's IsInList
        // accepts its mID; otherwise the text is cleared below and a release cancels.
        if (hoveredZone != null && hoveredZone.GetStatus() == true)
        {
            if (mReactToAll || mDropModeScript.IsInList(hoveredZone.mID))
            {
                tk2dTextMesh text = mObjectCursor.GetComponentInChildren<tk2dTextMesh>();
                if(text != null)
                {
                    text.text = hoveredZone.GetHoverPhrase();
                    text.Commit();
                }

                // A release over an accepted zone selects it; the drop script ends the mode.
                if (InputManager.IsLeftButtonReleased())
                {
                    mDropModeScript.Select(hoveredZone);
                    return;
                }

                hoveringAccepted = true;
            }
        }

        if (!hoveringAccepted)
        {
            tk2dTextMesh text_1 = mObjectCursor.GetComponentInChildren<tk2dTextMesh>();
            if (text_1 != null)
            {
                text_1.text = string.Empty;
                text_1.Commit();
            }
        }

        // A release anywhere else ends the mode with cancel.
        if (InputManager.IsLeftButtonReleased())
        {
            // The script's Cancel runs first, then EndDropMode(true) restores the zone if it was
            // hidden at start.
            mDropModeScript.Cancel();
            this.EndDropMode(true);
        }
    }

    public void SetObjectRenderers(bool enable)
    {
        // If the cursor root has its own Renderer only that one is toggled and children are left
        // as they are; otherwise every Renderer in its children is toggled.
        if (mObjectCursor.GetComponent<Renderer>() != null)
        {
            mObjectCursor.GetComponent<Renderer>().enabled = enable;
        }
        else
        {
            Renderer[] renderers = mObjectCursor.GetComponentsInChildren<Renderer>();
            for(int i = renderers.Length - 1; i >= 0; --i)
            {
                renderers[i].enabled = enable;
            }
        }
    }
}
