/*
 * Runs a timed intro screen as one coroutine. It fades a covering plane out, fades the shared
 * MenuLabel material in, then waits up to waitTime for a touch. After that it fades the plane back
 * in and loads the next scene by build index. A touch during the wait loads the next scene at
 * once, without the closing fade.
 */
using UnityEngine;
using System.Collections;

public class AvisoGiga : MonoBehaviour
{
    public Transform fadePlane = null;
    public float waitTime = 5.0f;
    void Start()
    {
        StartCoroutine("Startup");
    }

    private IEnumerator Startup()
    {
        MenuLabel[] buttons = FindObjectsOfType<MenuLabel>();
        // Only the first label's shared material is faded, so labels that use it fade together; an
        // empty array throws here.
        Material material = buttons[0].GetComponent<Renderer>().sharedMaterial;
        Material planeMaterial = fadePlane.GetComponent<Renderer>().sharedMaterial;
        SetMaterialAlpha(0.0f, material);
        SetMaterialAlpha(1.0f, planeMaterial);

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].Startup();
        }

        float alpha = 1.0f;
        // At -1.5 per second the fade takes about 0.67 s; the loop can overshoot below zero, so
        // alpha is set to exactly 0 after it.
        float speed = -1.5f;
        while (alpha > 0.0f)
        {
            alpha += Time.deltaTime * speed;
            SetMaterialAlpha(alpha, planeMaterial);
            yield return null;
        }
        SetMaterialAlpha(0.0f, planeMaterial);

        alpha = 0.0f;
        speed = 2.0f;
        while (alpha < 1.0f)
        {
            alpha += Time.deltaTime * speed;
            SetMaterialAlpha(alpha, material);
            yield return null;
        }
        alpha = 1.0f;
        SetMaterialAlpha(1.0f, material);

        // Break on next touch
        float startTime = Time.time;


        while (Time.time - startTime < waitTime)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    ChangeLevel();
                    yield break;
                }
            }

            yield return null;
        }

        alpha = 0.0f;
        speed = 2.0f;
        while (alpha < 1.0f)
        {
            alpha += Time.deltaTime * speed;
            SetMaterialAlpha(alpha, planeMaterial);
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        ChangeLevel();
    }

    private void ChangeLevel()
    {
        Application.LoadLevel(Application.loadedLevel + 1);
    }


    /// <summary>
    /// This edits a shared material, so every renderer that uses it changes at once.
    /// </summary>
    private void SetMaterialAlpha(float alpha, Material material)
    {
        Color theColor = material.GetColor("_Color");
        theColor.a = alpha;
        material.SetColor("_Color", theColor);
    }
}
