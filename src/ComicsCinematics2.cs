/*
 * Shows a fading title card between scenes and moves a door collider once GameData is ready.
 * Cortinilla40 fades the secondary camera out and starts a coroutine. The coroutine shows the
 * phrase for mTextID, fades the text in, holds it for mTextDuration, fades it out, fades the
 * camera back in and calls the stored callback. Awake waits for GameData and then calls
 * FixDoorColliderForNightChange without a callback.
 */
using System.Collections;
using UnityEngine;

public class ComicsCinematics2 : MonoBehaviour
{
    public int mTextID = 2269841;
    public tk2dTextMesh mTextMesh;
    public Material mTextMaterial;
    public float mTextDuration = 3.0f;
#pragma warning disable 108
    public BoxCollider streetDoorCollider;
#pragma warning restore 108

    private MultiplexedAnimation.Callback mvCallback;

    public void Cortinilla40(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        SecondaryCamera.sInstance.FadeOut(0.5f);
        StartCoroutine("Cortinilla40Coroutine");
    }

    private IEnumerator Cortinilla40Coroutine()
    {
        XMLTextReader.Phrase phrase = XMLTextReader.GetPhrase(mTextID);
        mTextMesh.text = phrase.mText;
        mTextMesh.Commit();
        yield return new WaitForSeconds(0.5f);
        Color c = mTextMaterial.color;
        c.a = 0;
        float startTime = Time.time;
        // Each alpha ramp takes 1.5 seconds; for example, 0.75 seconds after the start, alpha is
        // 0.5.
        float speed = 1.0f / 1.5f;
        mTextMesh.GetComponent<Renderer>().enabled = true;

        while (c.a < 1)
        {
            c.a = speed * (Time.time - startTime);
            mTextMaterial.color = c;
            yield return null;
        }

        // Snaps to exactly 1, because the last loop value can overshoot.
        c.a = 1;
        mTextMaterial.color = c;
        yield return new WaitForSeconds(mTextDuration);
        startTime = Time.time;

        while (c.a > 0)
        {
            c.a = 1 - speed * (Time.time - startTime);
            mTextMaterial.color = c;
            yield return null;
        }

        c.a = 0;
        mTextMaterial.color = c;
        mTextMesh.GetComponent<Renderer>().enabled = false;
        yield return new WaitForSeconds(0.2f);
        SecondaryCamera.sInstance.FadeIn(0.49f);
        yield return new WaitForSeconds(0.5f);
        // Cleared before the call so a second completion cannot call it twice.
        MultiplexedAnimation.Callback callback = mvCallback;
        mvCallback = null;
        callback();
    }

    public void FixDoorColliderForNightChange(MessageInfo.MessageParameters parameters)
    {
        if (GameData.IsSetVariable("HALisBroken") && GameData.IsSetVariable("CartelModificado_2"))
        {
            // The shift is relative, so each call with both variables set moves the center another
            // 10 units down on Y.
            streetDoorCollider.center -= new Vector3(0.0f, 10.0f, 0.0f);
        }

        // The null check is needed because Awake passes empty parameters with no callback.
        if (parameters.mCallback != null)
        {
            parameters.mCallback.Invoke();
        }
    }

    private void Awake()
    {
        StartCoroutine("WaitForGameDataAndExecuteColliderModification");
    }

    private IEnumerator WaitForGameDataAndExecuteColliderModification()
    {
        while (GameData.GetInstance() == null)
        {
            yield return null;
        }

        this.FixDoorColliderForNightChange(new MessageInfo.MessageParameters());
    }
}
