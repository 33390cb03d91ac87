/*
 * Handles a message by unsetting the kitchen-not-available variable and setting the
 * Randal-can-help variable, then invoking the caller's callback at once.
 */
using UnityEngine;

public class UnlockKitchen : MonoBehaviour
{
    public string mKitchenNotAvailableVariableName = string.Empty;
    public string mRandalCanHelpKitchenVariableName = string.Empty;
    private MultiplexedAnimation.Callback mvCallback;

    public void RunUnlockKitchenRandalHelps(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        GameData.UnsetVariable(mKitchenNotAvailableVariableName);
        GameData.SetVariable(mRandalCanHelpKitchenVariableName);
        // Nothing here waits, so the callback runs within the same message call.
        mvCallback();
    }
}
