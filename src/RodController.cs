/*
 * Drives test animations on a character from the keyboard, taking one key per frame because the
 * checks are chained with else-if. C and V run the arm gesture loop for the length of clipA or
 * clipB, and V also moves the top eyelid. Keys 1 and 2 toggle an eyebrow clip between its forward
 * and "Inv" version. Keys 3 and 4 stop every running coroutine and start a head rotation, towards
 * mTargetRotation or back to zero.
 */
using UnityEngine;
using System.Collections;

public class RodController : MonoBehaviour 
{
    public BodyExpression mBodyExpression;

    public tk2dAnimatedSprite mSecondaryArms;

    public AudioClip clipA;
    public AudioClip clipB;

    public float firstRandomMin = 2f;
    public float firstRandomMax = 7f;

    public float secondRandomMin = 2f;
    public float secondRandomMax = 6f;

    public string anim = "Arm";
    public string animInv = "ArmInv";

    public tk2dAnimatedSprite mEyebrows;

    public string mEyebrowAnim1 = "Eyebrow";
    public string mEyebrowAnim2 = "Eyebrow2";
    
    private bool mvFirstIsPlayed = false;
    private bool mvSecondIsPlayed = false;

    public Transform mHeadTransform;

    public float mRotationSpeed = 3f;
    public float mTargetRotation = 3f;
	
    
    void Awake()
    {
        // Requires a parent object that carries an NPC component.
        transform.parent.GetComponent<NPC>().Startup();
    }

	void Update () 
    {
	    if(Input.GetKeyDown(KeyCode.C))
        {
            // Nothing stops a running arm loop here, so pressing C or V again starts a second loop
            // alongside the first.
            StartCoroutine("ArmsPlay", clipA.length);
        }
        else if(Input.GetKeyDown(KeyCode.V))
        {
            mBodyExpression.GetComponentInChildren<EyelidControl>().MoveTopEyelid(0f, 30f);
            StartCoroutine("ArmsPlay", clipB.length);
        }
        else if(Input.GetKeyDown(KeyCode.Alpha1))
        {
            // The first press plays mEyebrowAnim1, the next plays the same name with "Inv"
            // appended, and presses keep alternating.
            if(!mvFirstIsPlayed)
            {
                mEyebrows.Play(mEyebrowAnim1);
            }
            else
            {
                mEyebrows.Play(mEyebrowAnim1 + "Inv");
            }

            mvFirstIsPlayed = !mvFirstIsPlayed;
        }
        else if(Input.GetKeyDown(KeyCode.Alpha2))
        {
            if(!mvSecondIsPlayed)
            {
                mEyebrows.Play(mEyebrowAnim2);
            }
            else
            {
                mEyebrows.Play(mEyebrowAnim2 + "Inv");
            }

            mvSecondIsPlayed = !mvSecondIsPlayed;
        }
        else if(Input.GetKeyDown(KeyCode.Alpha3))
        {
            // Stopping everything keeps the two rotation coroutines from fighting over the head;
            // it also ends any arm loop.
            StopAllCoroutines();
            StartCoroutine("StartRotation");
        }
        else if(Input.GetKeyDown(KeyCode.Alpha4))
        {
            StopAllCoroutines();
            StartCoroutine("EndRotation");
        }

	}

    /// <summary>
    /// Each cycle plays the arm clip, waits a random time, plays the reverse clip and waits again.
    /// Before each cycle, the frame count divided by 6 is compared with the seconds left. Example:
    /// a 12-frame clip gives 2; with length 5 and 3.5 s elapsed, 2 &lt; 1.5 fails and the loop
    /// ends. Elapsed time is only updated after both waits, so a cycle can run past length.
    /// </summary>
    IEnumerator ArmsPlay(float length)
    {
        float startTime = Time.time;
        float elapsedTime = Time.time - startTime;

        while(elapsedTime < length)
        {
            if(mSecondaryArms.GetClipByName(anim).frames.Length / 6f < length - elapsedTime)
            {
                mSecondaryArms.Play(anim);
            }
            else
            {
                break;
            }

            yield return new WaitForSeconds(Random.Range(firstRandomMin, firstRandomMax));
            
            mSecondaryArms.Play(animInv);
            yield return new WaitForSeconds(Random.Range(secondRandomMin, secondRandomMax));

            elapsedTime = Time.time - startTime;
        }
    }

    IEnumerator StartRotation()
    {
        Vector3 rotation = mHeadTransform.rotation.eulerAngles;

        while(rotation.z < mTargetRotation)
        {
            // Each frame closes the fraction mRotationSpeed × deltaTime of the gap. With speed 3
            // at 60 fps, that is 5% of the remaining angle.
            rotation.z = Mathf.Lerp(rotation.z, mTargetRotation, mRotationSpeed * Time.deltaTime);

            mHeadTransform.rotation = Quaternion.Euler(rotation);

            yield return null;
        }
    }

    IEnumerator EndRotation()
    {
        Vector3 rotation = mHeadTransform.rotation.eulerAngles;

        while (rotation.z < mTargetRotation)
        {
            rotation.z = Mathf.Lerp(rotation.z, 0, mRotationSpeed * Time.deltaTime);

            mHeadTransform.rotation = Quaternion.Euler(rotation);

            yield return null;
        }

        // Lerp alone leaves a small remainder, so the angle is set to exactly zero at the end.
        rotation.z = 0;

        mHeadTransform.rotation = Quaternion.Euler(rotation);
    }
}
