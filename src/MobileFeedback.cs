using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows a tk2d hint text near the pointer or finger, kept inside the screen or the 16:9 area.
/// </summary>
public class MobileFeedback : MonoBehaviour
{
    public const float kFingerRelativeOffset = 0.1f; // Relative to screen's height

    public float kScreenBorder = 0.01f;

    public static MobileFeedback sInstance = null;
    public Camera mHUDCamera;

    private tk2dTextMesh mvTextMesh;

    //==========================================================================
    // STATIC METHODS
    //==========================================================================

    public static void ShowFeedback(IEvent.EventMode mode, string text = "", float time = 2.0f)
    {
        // If no instance has awoken yet, the feedback is silently dropped.
        if (sInstance == null) return;
        
        MobileInteractionNotification.Show(mode, time);

        sInstance._ShowText(text, time);
    }

    public static void ShowTextUnderFinger(string text)
    {
        if (sInstance == null) return;

        sInstance._ShowTextUnderFinger(text);
    }

    public static void HideText()
    {
        if (sInstance == null) return;

        sInstance.GetComponent<Renderer>().enabled = false;
    }

    //==========================================================================
    // MEMBER METHODS
    //==========================================================================

    //__________________________________________________________________________
    private void Awake()
    {
        // The object is detached so its world position is not offset by a parent when moved in
        // screen space.
        transform.parent = null;
        sInstance = this;

        mvTextMesh = GetComponent<tk2dTextMesh>();

        GetComponent<Renderer>().enabled = false;
    }

    //__________________________________________________________________________
    public void _ShowText(string text, float time)
    {
        // Empty text or a non-positive duration shows nothing and keeps any current timer running.
        if (string.IsNullOrEmpty(text) || time <= 0) return;

        // This cancels a pending hide, so the new text gets its full duration.
        StopAllCoroutines();

        mvTextMesh.text = text;
        mvTextMesh.Commit();
        GetComponent<Renderer>().enabled = false; // To avoid flickering in last position
        SetPosition(text);

        // The coroutine is started by name so that StopAllCoroutines above can cancel it.
        StartCoroutine("TimedExecution", time);
    }

    //__________________________________________________________________________
    IEnumerator TimedExecution(float time)
    {
        GetComponent<Renderer>().enabled = true;
        yield return new WaitForSeconds(time);
        GetComponent<Renderer>().enabled = false;
    }

    //__________________________________________________________________________
    protected void SetPosition(string text, bool avoidFinger = false)
    {
        if (Camera2D.sInstance == null)
            return;

        Vector3 mousePosition = InputManager.GetMousePosition3();

        // Para evitar que el texto aparezca donde el dedo puede ocultarlo del jugador
        Vector3 fingerOffset = avoidFinger ? GetFingerOffset(mousePosition) : Vector3.zero;
        
        // When avoidFinger is set, the text is raised by 10% of the screen height. For example, on
        // 1080 px that is 108 px.
        mousePosition += fingerOffset;
        
        // Calula esquinas en pixeles
        Vector3 cornerUpperRight;
        Vector3 cornerLowerLeft;
        GetCorners(text, out cornerUpperRight, out cornerLowerLeft);

        // Ajustamos a los márgenes de la pantalla
        float border = Screen.width * kScreenBorder;

        // The corners come from the Camera2D world space, but the final placement uses mHUDCamera.
        // Both are assumed to agree in screen pixels.
        Vector3 screenCornerUR = Camera2D.sInstance.GetComponent<Camera>().WorldToScreenPoint(cornerUpperRight) + fingerOffset;
        Vector3 screenCornerLL = Camera2D.sInstance.GetComponent<Camera>().WorldToScreenPoint(cornerLowerLeft) + fingerOffset;

        Vector2 size = new Vector2(screenCornerUR.x - screenCornerLL.x, screenCornerUR.y - screenCornerLL.y);

        // Only one horizontal side is clamped. Text wider than the screen stays centred against
        // the right edge.
        if (screenCornerUR.x > Screen.width)
        {
            mousePosition.x = Screen.width - (size.x * 0.5f + border);
        }
        else if (screenCornerLL.x < 0)
        {
            mousePosition.x = (size.x * 0.5f + border);
        }

        // Compesando horizontales negras
        float screenWidth  = Screen.width;
        float screenHeight = Screen.height;

        // Opero teniendo en cuenta que minimizar el tablet no modifica la resolución
        // 0.001 es un margen de error que podría ser debido a problemas de precisión
        if (Mathf.Abs(screenWidth / screenHeight - 1.7777778f) > 0.001f)
        {
            float currentScreenHeight = screenWidth * 0.5625f;
            float initialTop = (screenHeight - currentScreenHeight) * 0.5f; 

            if (screenCornerUR.y > currentScreenHeight + initialTop)
            {
                mousePosition.y = currentScreenHeight + initialTop - (size.y * 0.5f + border);
            }
            else if (screenCornerLL.y < initialTop)
            {
                mousePosition.y = initialTop + (size.y * 0.5f + border);
            }

        }
        else
        {
            if (screenCornerUR.y > Screen.height)
            {
                mousePosition.y = Screen.height - (size.y * 0.5f + border);
            }
            else if (screenCornerLL.y < 0)
            {
                mousePosition.y = size.y * 0.5f + border;
            }
        }

        // Calculamos el punto medio para colocar el objeto ahí
        Vector3 screenPoint = mHUDCamera.ScreenToWorldPoint(mousePosition);
        // Keeps the current depth so the text stays in its draw layer.
        screenPoint.z = transform.position.z;
        transform.position = screenPoint;
    }

    //__________________________________________________________________________
    protected void _ShowTextUnderFinger(string text)
    {
        mvTextMesh.text = text;
        mvTextMesh.Commit();
        GetComponent<Renderer>().enabled = true;
        SetPosition(text, true);
    }

    //__________________________________________________________________________
    protected Vector3 GetFingerOffset(Vector3 screenPosition)
    {
            // The offset ignores the position and depends only on the screen height.
            return new Vector3(0, kFingerRelativeOffset * Screen.height, 0);
    }

    //__________________________________________________________________________
    protected void GetCorners(string text, out Vector3 upperRightCorner, out Vector3 lowerLeftCorner)
    {
        // Obtenemos las dimensiones del string:
        Vector2 size = mvTextMesh.GetMeshDimensionsForString(text);

        /* Tenemos varias opciones:
            * altura de las mayúsculas (size.x)
            * altura del mayor de mayúsculas o minúsculas (size.y)
            * ancho del mayor de los textos (size.x)
            * ancho del mayor párrafo + altura total de textos (size.y)
            */
        
        // De momento calculo el cuadrado
        
        // Todo queda a las posiciones de coordenadas del mundo
        Vector3 midPoint = InputManager.GetRealWorldMousePosition(Camera2D.sInstance.GetComponent<Camera>());
        // size.x is used for both axes, so the box is treated as a square with the text width as
        // its side.
        upperRightCorner = midPoint + new Vector3(size.x*0.5f, size.x * 0.5f, 0.0f);
        lowerLeftCorner = midPoint - new Vector3(size.x * 0.5f, size.x * 0.5f, 0.0f);
    }    
}
