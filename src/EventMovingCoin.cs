/*
 * Moves a coin along a list of positions, driven by animation events from whichever of two sprites
 * is current. Startup waits for GameData, then stops early according to two saved variables, or
 * hooks EventHandle to the first sprite (or the second when Travis_42 is visible) and enables the
 * component. SwitchArm moves the handler between the sprites.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class EventMovingCoin : MonoBehaviour
{
    public Transform mCoin;
    public tk2dAnimatedSprite mEventsSprite;
    public tk2dAnimatedSprite mEventsSprite2;
    public Vector3[] mPositions;
    public string mCoinString = "travisCoin_4";
    public int mStartFrame = 2;

    int mvCurrentIndex;
    tk2dAnimatedSprite mCurrent;

    void Awake()
    {
        // Coroutines still run on a disabled component, so Startup proceeds; enabling marks setup
        // as done.
        enabled = false;
        StartCoroutine("Startup");
    }

    IEnumerator Startup()
    {
        yield return null; //Esperamos que el GameData se carge
        while (GameData.GetInstance() == null)
        {
            yield return null;
        }
        if (GameData.IsSetVariable("MonedaConseguida_4"))
        {
            yield break;
        }

        // Runs only when the coin is not yet obtained; the coin zone starts off and is enabled
        // only by a "start" event.
        IZonesManager.SetZoneStatus(mCoinString, false);
        
        if (GameData.IsSetVariable("TravisCoinPicked"))
        {
            yield break;
        }
        mEventsSprite.animationEventDelegate = EventHandle;
        mCurrent = mEventsSprite;
        if (IZonesManager.GetIZonesManager().GetZone("Travis_42").mVisibility)
        {
            SwitchArm();
        }

        enabled = true;
    }

    public void SwitchArm()
    {
        // If mCurrent is still null because Startup stopped early, neither branch matches and
        // nothing is hooked.
        if (mCurrent == mEventsSprite2)
        {
            mEventsSprite.animationEventDelegate = EventHandle;
            mEventsSprite2.animationEventDelegate = null;
            mCurrent = mEventsSprite;
        }
        else if (mCurrent == mEventsSprite)
        {
            mEventsSprite.animationEventDelegate = null;
            mEventsSprite2.animationEventDelegate = EventHandle;
            mCurrent = mEventsSprite2;
        }
    }

    public void EventHandle(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
    {
        if (GameData.IsSetVariable("MonedaConseguida_4"))
        {
            mEventsSprite.animationEventDelegate = null;
            mEventsSprite2.animationEventDelegate = null;
            return;
        }

        // Each cycle starts at position 0. Any other event advances one step; with 3 positions,
        // three further events give 1, 2, then stop at 2.
        if (frame.eventInfo == "start")
        {
            IZonesManager.SetZoneStatus(mCoinString, true);
            mvCurrentIndex = 0;
            mCoin.position = mPositions[mvCurrentIndex];
        }
        else if (frame.eventInfo == "end")
        {
            IZonesManager.SetZoneStatus(mCoinString, false);
        }
        else
        {
            ++mvCurrentIndex;

            if (mvCurrentIndex >= mPositions.Length)
            {
                return;
            }
            mCoin.position = mPositions[mvCurrentIndex];
        }

    }
}
