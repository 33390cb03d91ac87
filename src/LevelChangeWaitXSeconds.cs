/*
 * Loads the next scene in build order after a delay, or once four or more touches occur; Start
 * runs each enabled trigger as a coroutine, and both may run.
 */
using UnityEngine;
using System.Collections;

public class LevelChangeWaitXSeconds : MonoBehaviour {

    public float time;
    public bool five_fingers = false;

    // Use this for initialization
    void Start () {
        // A time at or below zero disables the delay.
        if (time > 0) StartCoroutine("Wait");
        if (five_fingers) StartCoroutine("CheckFingers");
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(time);

        Application.LoadLevel(Application.loadedLevel + 1);
    }

    IEnumerator CheckFingers()
    {
        while (true)
        { 
            if (Input.touchCount >= 4)
            {
                Application.LoadLevel(Application.loadedLevel + 1);
                yield break;
            }

            yield return null;
        }
    }
}
