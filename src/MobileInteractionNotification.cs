/*
 * Shows a short icon at the top left of the HUD for an interaction mode: LOOK, TALK and USE map to
 * a sprite name, and any other mode shows nothing. The static Show forwards to the instance set in
 * the latest Awake. Each call restarts a coroutine that fades the icon in, holds it and fades it
 * out, with fades timed in real time so they run even with timeScale at 0.
 */
using UnityEngine;
using System.Collections;

public class MobileInteractionNotification : MonoBehaviour {

    public const float kFadeTime = 0.3f;
    public const float kDefaultTime = 2.0f;
    public const float kXMargin = 0.05f;
    public const float kYMargin = 0.05f;

    public Camera mHUDCamera;
    public Material mFadeMaterial;
    public string mMouthString = "boca";
    public string mHandString = "mano";
    public string mEyeString = "ojo";

    protected static MobileInteractionNotification sInstance = null;

    protected tk2dSprite mvSprite;

    /****************************************/
    /*                  Metodos             */
    /****************************************/

    public static void Show(IEvent.EventMode mode, float time)
    {
        if (sInstance == null)
            return;

        sInstance._Show(mode, time);
    }

    void Awake()
    {
        sInstance = this;
        mvSprite = GetComponent<tk2dSprite>();
        Repositioning();
    }

    protected void _Show(IEvent.EventMode mode, float time)
    {
        string strMode = GetStringByMode(mode);
        if (strMode == null)
            return;

        // Cancels an icon already in progress so the new one starts from a fresh fade-in.
        StopAllCoroutines();
        mvSprite.SetSprite(strMode);
        GetComponent<Renderer>().enabled = false;
        StartCoroutine("TimedExecution", time);
    }

    IEnumerator TimedExecution(float time)
    {
        // The fade writes to the shared material, so every renderer using mFadeMaterial changes
        // alpha with it.
        GetComponent<Renderer>().sharedMaterial = mFadeMaterial;
        Color c = GetComponent<Renderer>().sharedMaterial.color;
        c.a = 0;
        GetComponent<Renderer>().sharedMaterial.color = c;
        GetComponent<Renderer>().enabled = true;

        float speed = 1 / kFadeTime;

        float startTime = Time.realtimeSinceStartup;

        // Alpha grows with elapsed real time at 1/0.3 per second and passes 1 after about 0.3 s;
        // it is then set to exactly 1.
        while (c.a < 1.0f)
        {
            c.a = (Time.realtimeSinceStartup - startTime) * speed;
            GetComponent<Renderer>().sharedMaterial.color = c;
            yield return null;
        }

        c.a = 1.0f;
        GetComponent<Renderer>().sharedMaterial.color = c;

        // Holds for time minus both fades when that is positive, else for the whole time: 2.0
        // gives 1.4 s, 0.5 gives 0.5 s. WaitForSeconds uses scaled time, so this step waits while
        // timeScale is 0.
        yield return new WaitForSeconds(time - 2 * kFadeTime > 0 ? time - 2 * kFadeTime : time);

        startTime = Time.realtimeSinceStartup;

        while (c.a > 0)
        {
            c.a = 1.0f - (Time.realtimeSinceStartup - startTime) * speed;
            GetComponent<Renderer>().sharedMaterial.color = c;
            yield return null;
        }

        c.a = 0;
        GetComponent<Renderer>().sharedMaterial.color = c;
        GetComponent<Renderer>().enabled = false;
    }

    /// devuelve el nombre del sprite correspondiente al modo
    protected string GetStringByMode(IEvent.EventMode mode)
    {
        string str = null;
        switch (mode)
        {
            case IEvent.EventMode.LOOK:
                str = mEyeString;
                break;
            case IEvent.EventMode.TALK:
                str = mMouthString;
                break;
            case IEvent.EventMode.USE:
                str = mHandString;
                break;
        }
        return str;
    }

    /// reposiciona la notificacion en la parte superior izquierda de la pantalla
    protected void Repositioning()
    {
        // Both margins are 5% of the screen width; at 1024x768 the point is (51.2, 716.8) before
        // any 16:9 adjustment.
        float x = Screen.width, y = Screen.height;
        Vector3 v = new Vector3();
        v.x = x * kXMargin;
        v.y = y - x * kYMargin;
        v.z = 0;

        // At 1024x768, 0.5625 * 1024 = 576 and dif = 96, so y becomes 620.8; screens wider than
        // 16:9 give a negative dif and no shift.
        if (Mathf.Abs(x/y-1.777778f) > 0.001f) // 16/9
        {
            // On screens taller than 16:9 the icon drops by half the difference between screen
            // height and 16:9 height, so it sits inside the 16:9 area.
            float screenSideMargin = x * 0.5625f;
            float dif = (y - screenSideMargin) * 0.5f;
            v.y -= Mathf.Max(dif, 0f);
        }

        // The transform's current z is passed as the depth, so the icon keeps its distance from
        // the HUD camera.
        transform.position = mHUDCamera.ScreenToWorldPoint(v + new Vector3(0, 0, transform.position.z));
    }
}
