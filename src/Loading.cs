/*
 * Spins a loading mesh for a fixed time, optionally holding a super lock on input meanwhile. The
 * static ShowLoadAnimation goes through the instance set in the latest Awake and does nothing if
 * there is none.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour {

    public static Loading sInstance = null;

    MeshRenderer meshRenderer;
    public float mAnimationTime = 1.0f;
    public float mAnimationSpeed = 1.0f;

    void Awake()
    {
        sInstance = this;
        meshRenderer = GetComponent<MeshRenderer>();
        meshRenderer.enabled = false;
    }

    public static void ShowLoadAnimation(bool lockInput)
    {
        if (sInstance == null)
            return;

        sInstance.StartCoroutine("ShowAnimation", lockInput);
    }

    IEnumerator ShowAnimation(bool lockInput)
    {
        if(lockInput)
            InputManager.Lock(InputManager.Type.SUPERLOCKED);
        
        float startTime = Time.time;
        Vector3 euler = transform.localRotation.eulerAngles;
        meshRenderer.enabled = true;
        // Turns mAnimationSpeed degrees per second around z for mAnimationTime seconds, then
        // resets rotation to identity and hides the mesh.
        while (Time.time - startTime < mAnimationTime)
        {
            euler.z += mAnimationSpeed * Time.deltaTime;
            transform.localRotation = Quaternion.Euler(euler);
            yield return null;
        }
        transform.localRotation = Quaternion.identity;
        meshRenderer.enabled = false;

        // Freed only when it was taken, so lock and release stay paired.
        if(lockInput)
            InputManager.FreeLock();
    }
}
