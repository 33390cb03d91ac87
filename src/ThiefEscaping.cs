/*
 * Escape shows the thief at mStartPosition and starts a coroutine. The coroutine waits mThiefDelay
 * seconds, then plays the sprite animation and footstep sound. It steps an ObjectMovement towards
 * mEndPosition each frame until Update returns false. Then it stops the sound and deactivates the
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ThiefEscaping : MonoBehaviour
{
    public Vector3 mStartPosition = Vector3.zero;
    public Vector3 mEndPosition = Vector3.zero;

    public float mSpeed = 100f;
    public float mThiefDelay = 4f;

    public void Escape()
    {
        GetComponent<Renderer>().enabled = true;
        transform.position = mStartPosition;
        StartCoroutine("Move");
    }

    private IEnumerator Move()
    {
        yield return new WaitForSeconds(mThiefDelay);

        var om = new ObjectMovement(transform, mEndPosition, mSpeed, 0f);
        GetComponent<tk2dAnimatedSprite>().Play();
        // Play the step sounds
        SoundReference.Play("PasosLadron");
        while (om.Update())
        {
            yield return null;
        }
        // Stop the footstep sound
        SoundReference.Stop("PasosLadron");
        GetComponent<Renderer>().enabled = false;
        gameObject.SetActive(false);
    }

    private void OnDrawGizmosSelected()
    {
        // Marks both path ends in the editor with 50-unit spheres when the object is selected.
        Gizmos.DrawWireSphere(mStartPosition, 50f);
        Gizmos.DrawWireSphere(mEndPosition, 50f);
    }
}
