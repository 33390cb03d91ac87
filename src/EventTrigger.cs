/*
 * When an object tagged Player enters, tries the events in mEventsID in order and runs the first
 * one whose conditions pass and whose ExecuteActions reports success. Only a success records the
 * time and the one-shot flag, so failed attempts never start the cooldown or use up a one-shot
 * trigger.
 */
using UnityEngine;

public class EventTrigger : MonoBehaviour
{
    public int[] mEventsID;
    public float mMinTimeBetweenExecutions = 0.2f;
    public bool mOneShot;
    public bool mCancelPreviousActions;

    private bool mExecuted;
    private float mLastTime;

    void OnTriggerEnter(Collider other)
    {
        // mLastTime starts at 0, so with the default 0.2 s gap an entry made before Time.time
        // reaches 0.2 is also rejected.
        if (other.tag != "Player" || (mOneShot == true && mExecuted == true) || (Time.time - mLastTime) < mMinTimeBetweenExecutions)
            return;
    
        // Search for any event that can be run
        bool executedAction = false;
        IEvent lastEvent = null;
        // The search stops at the first event whose actions run; if an event passes its conditions
        // but ExecuteActions returns false, the search continues to the next event, and previous
        // actions may be cancelled again for it.
        for (int i = 0; (i < mEventsID.Length) && !executedAction; i++)
        {
            lastEvent = Persistence.GetEvent(mEventsID[i]);
            if (lastEvent.CheckConditions(IEvent.EventMode.NORMAL))
            {
                if (mCancelPreviousActions == true)
                {
                    ActionManager.GetActionManager().CancelDestinationActions();
                }
                executedAction = lastEvent.ExecuteActions(IEvent.EventMode.NORMAL, null, false);
            }
        }

        if (executedAction == true)
        {
            mLastTime = Time.time;
            mExecuted = true;
        }
    }
}
