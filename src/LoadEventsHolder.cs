/*
 * On level load, runs the persisted events listed by ID in order, stopping at the first whose
 * ExecuteActions returns true.
 */
using UnityEngine;

public class LoadEventsHolder : MonoBehaviour 
{
	public int[] mEventIDs;
	
	public void OnLevelLoad()
	{
		if (mEventIDs == null)
		{
			return;
		}
		
		for (int i = 0; i < mEventIDs.Length; ++i)
		{
			IEvent lEvent = Persistence.GetEvent(mEventIDs[i]);
			if (lEvent != null && lEvent.ExecuteActions(IEvent.EventMode.NORMAL, null, false))
			{
				return;
			}
		}
	}
}
