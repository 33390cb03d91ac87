/*
 * Provides two message handlers for cutscenes on this landing, each storing the caller's callback
 * and invoking it when finished. StopMusic silences the music for a short settling period before
 * restoring the volume. PayMarconi swaps an inventory item and plays a payment video.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RellanoRandalCinematicas : MonoBehaviour
{
    private MultiplexedAnimation.Callback mvCallback;

    public void StopMusic(MessageInfo.MessageParameters parameters)
    {
        SoundSystem.Stop(true);
        mvCallback = parameters.mCallback;
        // The coroutine's first step is a yield, so the Stop and zero volume below take effect
        // before it resumes on the next frame.
        StartCoroutine("WaitOneCycle");

        SoundSystem.Stop(true);
        if (SoundSystem.GetInstance() != null)
        {
            SoundSystem.GetInstance().GetComponent<AudioSource>().volume = 0f;
        }
    }

    private IEnumerator WaitOneCycle()
    {
        yield return null;

        SoundSystem.Stop(true);

        float startTime = Time.time;
        // Keeps calling Stop for at least 10 ms. Startup frame: the difference is 0, so Stop is
        // called. At 60 fps the next frame gives about 0.0167, so the loop usually runs once.
        while (Time.time - startTime < 0.010f)
        {
            SoundSystem.Stop(true);
            yield return null;
        }

        if (SoundSystem.GetInstance() != null)
        {
            // Restores the volume as the normal volume times the music setting, for example 0.8 ×
            // 0.5 = 0.4.
            SoundSystem.GetInstance().GetComponent<AudioSource>().volume = SoundSystem.GetInstance().mNormalVolume * SoundReference.GetVolume(SoundReference.SourceType.MUSIC);
        }

        mvCallback();
    }

    public void PayMarconi(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        // Notifications stay off through the item swap and the video, and come back on in Paid.
        Inventory.GetInstance().SetNotificationStatus(false);

        // Item 166 becomes 280, or else item 280 becomes 281; if neither is held, nothing changes
        // and the video still plays.
        if (Inventory.GetInstance().GotObject(166))
        {
            Inventory.GetInstance().DropObject(166);
            Inventory.GetInstance().CarryObject(280);
        }
        else if (Inventory.GetInstance().GotObject(280))
        {
            Inventory.GetInstance().DropObject(280);
            Inventory.GetInstance().CarryObject(281);
        }

        VideoPlayer.PlayVideo("Pagar", Paid,0f,true);
    }

    public void Paid()
    {
        Inventory.GetInstance().SetNotificationStatus(true);

        mvCallback();
    }
}
