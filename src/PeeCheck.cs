/*
 * Reveals the mPee zone when the named game variable is set and the zone is not yet active, then
 * calls the caller's callback at once, so this check never holds up the caller.
 */
using UnityEngine;

public class PeeCheck : MonoBehaviour
{
    public InteractiveZone mPee;
    MultiplexedAnimation.Callback mvCallback;
    
    public string mPeeDoneVariableName = string.Empty;
    
    public void RunPeeCheck ( MessageInfo.MessageParameters parameters )
    {
        mvCallback = parameters.mCallback;

        if(GameData.IsSetVariable(mPeeDoneVariableName) && !mPee.mStatus)
        {
            mPee.SetStatus(true);
            mPee.SetVisibility(true);
        }

        mvCallback();
    }
}
