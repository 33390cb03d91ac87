/*
 * Shows a text object after a touch is held still inside a screen rectangle, and hides it again on
 * the next new touch. The rectangle comes from two world points projected through theCamera. A
 * coroutine copies a found main camera's orthographic size into theCamera every two seconds, and
 * disables the component if no such camera is found. Update switches on the activated flag between
 * waiting for a long press and waiting for a touch that dismisses the text.
 */
using UnityEngine;
using System.Collections;

public class ActivateMessage : MonoBehaviour
{
    public Camera theCamera = null;
    public Vector3 minVertex = Vector3.zero;
    public Vector3 maxVertex = Vector3.zero;
    public GameObject text = null;
    public Camera camera0 = null;
    public float minTime = 5.0f;

    /// <summary>
    /// True while the text is shown; startTime is when the current touch began, and fired stops one
    /// hold from triggering more than once.
    /// </summary>
    private bool activated = false;
    private float startTime = 0.0f;
    private bool fired = false;

    void Awake()
    {
        // The text always starts hidden, whatever its state in the scene.
        if (text.activeSelf) text.SetActive(false);
        StartCoroutine("UpdateOrthographicSize");
    }

    private IEnumerator UpdateOrthographicSize()
    {
        while (true)
        {
            // The wait comes first, so the size is first copied two seconds after Awake.
            yield return new WaitForSeconds(2.0f);
            if (camera0 == null)
            {
                camera0 = GetMainCamera();
            }
            if (camera0 == null)
            {
                // Disabling the component also stops Update, so no touches are handled after this
                // point.
                enabled = false;
                yield break;
            }

            theCamera.orthographicSize = camera0.orthographicSize;                
        }
    }

    /// <summary>
    /// The first pass accepts only the tagged object named "Main Camera"; the second pass accepts
    /// any tagged object named "MainCamera". Returns null when neither matches.
    /// </summary>
    private Camera GetMainCamera()
    {
        // First check it with the necessary tags.
        GameObject mainCameraTagged = GameObject.FindGameObjectWithTag("MainCamera");
        if (mainCameraTagged != null && mainCameraTagged.GetComponent<Camera>() != null &&
            mainCameraTagged.name.CompareTo("Main Camera") == 0)
        {
            return mainCameraTagged.GetComponent<Camera>();
        }


        // Second pass over all tagged objects
        GameObject[] allGameObjects = GameObject.FindGameObjectsWithTag("MainCamera");
        foreach (GameObject gameObject in allGameObjects)
        {
            if (gameObject.GetComponent<Camera>() != null && gameObject.name.CompareTo("MainCamera") == 0)
            {
                return gameObject.GetComponent<Camera>();
            }
        }

        return null;
    }

    void Update()
    {
        if (activated)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    SetStatus(false);
                }
            }
        }
        else
        {
            if (Input.touchCount > 0)
            {
                if (IsTouchInArea(Input.GetTouch(0).position))
                {
                    if (!Inventory.IsOpen())
                    {
                        // A new touch restarts the timer and re-arms the trigger.
                        if (Input.GetTouch(0).phase == TouchPhase.Began)
                        {
                            startTime = Time.time;
                            fired = false;
                        }
                        else if (!fired)
                        {
                            if (Input.GetTouch(0).phase == TouchPhase.Stationary)
                            {

                                // With minTime 5, a touch that began at 10.0 fires on the first
                                // stationary frame after 15.0; frames in the Moved phase neither
                                // fire nor reset the timer.
                                if (Time.time - startTime > minTime)
                                {
                                    fired = true;
                                    SetStatus(true);
                                }
                            }
                        }
                    }
                }

            }
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.DrawLine(minVertex, maxVertex);
    }

    /// <summary>
    /// The bounds are strict, and minVertex must project below and to the left of maxVertex, or no
    /// position passes.
    /// </summary>
    bool IsTouchInArea(Vector2 screenPosition)
    {
        Vector3 minVertexScreenCoords = theCamera.WorldToScreenPoint(minVertex);
        Vector3 maxVertexScreenCoords = theCamera.WorldToScreenPoint(maxVertex);

        return screenPosition.x > minVertexScreenCoords.x && screenPosition.x < maxVertexScreenCoords.x &&
            screenPosition.y > minVertexScreenCoords.y && screenPosition.y < maxVertexScreenCoords.y;
    }

    public void SetStatus(bool status)
    {
        text.SetActive(status);
        activated = status;
    }
}
