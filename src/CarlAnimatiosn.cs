/*
 * Chooses one of two scene events by whether the "LibroExplosivosLeido_6" flag is set, runs it,
 * and resumes the caller when it finishes. Both event IDs are set per scene.
 */
using UnityEngine;

public class CarlAnimatiosn : MonoBehaviour
{
    public int mBookNotReadEventID;
    public int mBookReadEventID;

    private MultiplexedAnimation.Callback mvCallback;

    public void RunWormCheck(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        if (GameData.IsSetVariable("LibroExplosivosLeido_6"))
        {
            Persistence.GetEvent(mBookReadEventID).ExecuteActions(IEvent.EventMode.NORMAL, BookReadEventCallback);
        }
        else
        {
            Persistence.GetEvent(mBookNotReadEventID).ExecuteActions(IEvent.EventMode.NORMAL, BookNotReadEventCallback);
        }
    }

    /// <summary>
    /// The canceled flag is ignored here and in the other handler, so the caller resumes either
    /// way.
    /// </summary>
    public void BookReadEventCallback(bool canceled)
    {
        mvCallback();
    }

    public void BookNotReadEventCallback(bool canceled)
    {
        mvCallback();
    }
}
