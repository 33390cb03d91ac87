/*
 * Adds black bars above and below the menu when the camera's aspect is not 16:9. Show enlarges the
 * orthographic size so the visible width matches a 16:9 view of base size 384, then creates two
 * black planes to cover the extra height. Hide destroys the planes and disables the camera.
 */
using UnityEngine;
using System;

public class MenuStripes : MonoBehaviour {

    public const string kLayer = "HUD";
    public const string kTexture = "black";
    public const float kBaseSize = 384.0f;

    public Camera           mMenuCamera;
    public tk2dSpriteCollection mBlackSpriteCollection;
    [NonSerialized]
    public Transform        mUpperStripe;
    [NonSerialized]
    public Transform        mLowerStripe;

    Camera mvCamera;

    public void Show()
    {
        mvCamera = GetComponent<Camera>();
        // Aspects within 0.01 of 16:9 need no bars, and the camera is left as it is.
        if (Mathf.Abs(mvCamera.aspect - 16.0f / 9.0f) > 0.01f)
        {            
            float       newSize = 0.0f;
            float       deltaSize = 0.0f;
            float       scale = 0.0f;
            Vector2     planeSize;
            Vector3     planePos;
            
            // Example at 4:3: 384 / 1.333 × 1.778 = 512, so the view is 2 × 512 × 1.333 = 1365
            // wide, the same as 16:9 at size 384.
            newSize = kBaseSize / mvCamera.aspect * 16.0f / 9.0f;
            mvCamera.orthographicSize = newSize;
            
            newSize = mvCamera.orthographicSize;
            // At 4:3, deltaSize is 512 − 384 = 128, the band left above and below the original 384
            // half-height.
            deltaSize = Mathf.Abs (kBaseSize - newSize);
            scale = kBaseSize / newSize;
            
            // first black upper stripe
            planeSize = new Vector2 (2.0f * mvCamera.orthographicSize * mvCamera.aspect, deltaSize);
            // Centered at 512 − 64 = 448 in the 4:3 example, so the upper plane spans 384 to 512.
            // Its z sits just past the near plane so it renders in front.
            planePos = mvCamera.transform.position + new Vector3 (0.0f, mvCamera.orthographicSize - planeSize.y * 0.5f, mvCamera.near + 0.01f);
            mUpperStripe = Helpers.CreatePlane (planeSize, planePos, Color.black, "UStripe", kLayer, transform);
            
            // second black lower stripe
            planeSize = new Vector2 (2.0f * mvCamera.orthographicSize * mvCamera.aspect, deltaSize);
            planePos = mvCamera.transform.position + new Vector3 (0.0f, -mvCamera.orthographicSize + planeSize.y * 0.5f, mvCamera.near + 0.01f);
            mLowerStripe = Helpers.CreatePlane (planeSize, planePos, Color.black, "LStripe", kLayer, transform);

            // The camera is only turned on when stripes were built.
            mvCamera.enabled = true;
        }
    }

    public void Hide()
    {
        if (mUpperStripe != null)
        {
            GameObject.DestroyImmediate (mUpperStripe.gameObject);
        }
        if (mLowerStripe != null)
        {
            GameObject.DestroyImmediate (mLowerStripe.gameObject);
        }
        // Clearing the references makes a repeated Hide skip the destroy calls.
        mUpperStripe = mLowerStripe = null;
        mvCamera.enabled = false;        
    }
}
