/*
 * Walks a character along two straight, accelerating legs, showing an animated sprite during the
 * walk in place of scene puppets. Run starts RunCoroutine, which disables and hides the first
 * puppet, shows the sprite and starts the footstep sound. It then moves the transform to
 * mDestination0 and on to mDestination while lerping its scale. Finally it snaps to mDestination,
 * plays the stop clip, waits for it to finish and hands over to the second puppet.
 */
using UnityEngine;
using System.Collections;

public class MurrayCalleMatt : MonoBehaviour
{
    public tk2dAnimatedSprite mMurraySprite;
    public GameObject mMurrayPuppet;
    public GameObject mMurrayPuppet2;

    public Vector3 mDestination0 = new Vector3(-259.7907f, -373.3171f, 106.653f);
    public Vector3 mDestination = new Vector3(-259.7907f, -373.3171f, 106.653f);
    public float mTargetScale0 = 0.60552130f;
    public float mTargetScale = 0.60552130f;
    public float mSpeed0 = 15f;
    public float mSpeed = 10f;
    public float mAccel = 1f;
    public string mWalkForward = "MurrayAndaF";
    public string mWalkBackwards = "MurrayAndaE";
    public string mTurn = "MurrayVuelta";

    public void Run(MessageInfo.MessageParameters parameters)
    {
        StartCoroutine("RunCoroutine");
    }

    IEnumerator RunCoroutine()
    {
        //Meter Murray el primer puppet
        mMurrayPuppet.GetComponent<NPC>().SetStatus(false);
        mMurrayPuppet.GetComponent<NPC>().SetVisibility(false);
        mMurrayPuppet.SetActive(false);

        //Activamos la visibilidad del puppet de verdad....
        // poner su sprite a correr
        mMurraySprite.GetComponent<Renderer>().enabled = true;
        mMurraySprite.Play(mWalkForward);
        SoundReference.Play("PasosMurray");

        Vector3 position = transform.position;
        float startScale = transform.localScale.x;
        float scale = transform.localScale.x;
        Vector3 direction = (mDestination0 - position).normalized;

        float startTime = Time.time;
        float distance = (mDestination0 - position).magnitude;
        // Solves distance = v0·t + a·t²/2 for t. With mSpeed0 at 15, mAccel at 1 and 100 units to
        // cover, sqrt(225 + 200) ≈ 20.62, so totalTime ≈ 5.62 s, which spreads the scale change
        // over the expected walk.
        float totalTime = Mathf.Abs((-mSpeed0 + Mathf.Sqrt(mSpeed0 * mSpeed0 - 2 * mAccel * -distance)) / mAccel);

        float lastSpeed = mSpeed0;

        float currentDistance = (position - mDestination0).sqrMagnitude;
        float lastDistance = float.MaxValue;
        // Stops within about 2.24 units (squared distance 5) or once the distance stops shrinking,
        // which catches an overshoot. The scale lerp clamps at 1, so a slow arrival just holds the
        // target scale.
        while (currentDistance > 5f && currentDistance < lastDistance)
        {
            float newSpeed = lastSpeed + mAccel * Time.deltaTime;
            // Averages the speed at the start and end of the frame, so the position follows
            // constant acceleration regardless of frame rate.
            position += direction * ((lastSpeed + newSpeed) * 0.5f) * Time.deltaTime;
            lastSpeed = newSpeed;

            transform.position = position;

            scale = Mathf.Lerp(startScale, mTargetScale0, (Time.time - startTime) / totalTime);
            transform.localScale = new Vector3(scale, scale, 1f);

            yield return null;

            // The distance is re-measured after the yield, so each check compares against the
            // previous frame.
            lastDistance = currentDistance;
            currentDistance = (position - mDestination0).sqrMagnitude;
        }

        direction = (mDestination - position).normalized;
        startScale = transform.localScale.x;
        scale = transform.localScale.x;

        direction = (mDestination - position).normalized;

        startTime = Time.time;
        distance = (mDestination - position).magnitude;
        totalTime = Mathf.Abs((-mSpeed + Mathf.Sqrt(mSpeed * mSpeed - 2 * mAccel * -distance)) / mAccel);
        lastSpeed = mSpeed;

        currentDistance = (position - mDestination).sqrMagnitude;
        lastDistance = float.MaxValue;

        // The tighter 0.1 squared threshold suits the final stop, and the snap after the loop
        // removes any remaining gap or overshoot.
        while (currentDistance > 0.1f && currentDistance < lastDistance)
        {
            float newSpeed = lastSpeed + mAccel * Time.deltaTime;
            position += direction * ((lastSpeed + newSpeed) * 0.5f) * Time.deltaTime;
            lastSpeed = newSpeed;

            transform.position = position;

            scale = Mathf.Lerp(startScale, mTargetScale, (Time.time - startTime) / totalTime);
            transform.localScale = new Vector3(scale, scale, 1f);

            yield return null;

            lastDistance = currentDistance;
            currentDistance = (position - mDestination).sqrMagnitude;
        }

        transform.position = mDestination;
        mMurraySprite.Play("Parar");
        SoundReference.Stop("PasosMurray");
        // Waits for the stop clip to finish so the sprite is not hidden mid-animation.
        while (mMurraySprite.Playing)
        {
            yield return null;
        }

        //Y activamos el segundo puppet de Murray
        mMurrayPuppet2.GetComponent<NPC>().SetStatus(true);
        mMurrayPuppet2.GetComponent<NPC>().SetVisibility(true);
        mMurraySprite.GetComponent<Renderer>().enabled = false;
    }
}
