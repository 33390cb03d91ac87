/*
 * Shows a pick-up icon on a HUD camera. The sprite fades in inside a start rectangle and can then
 * travel and rescale into an end rectangle before a callback runs. Both rectangles are given in
 * viewport coordinates and turned into square world rectangles by CalculateRealWorldRects. When
 * the screen is not 16:9, their y is offset by half the gap between the screen height and a 16:9
 * height. Showing, hiding or disabling stops running coroutines first, and mEnabled blocks new
 * notifications.
 */
using UnityEngine;
using System.Collections;

public class ItemNotification : MonoBehaviour {

    /// <summary>
    /// Viewport rectangles of which only the x range and yMin are used; the world height is taken
    /// from the world width.
    /// </summary>
    public Rect mStartRect, mEndRect;
    public float mScale = 0.18f;
    public float mFadeTime = 0.2f;
    public float mHidingSpeed = 100;
    public float mHidingAccel = 40;
    public Camera mHudCamera;

    tk2dSprite mSprite;
    /// <summary>
    /// World-space versions of the two rectangles, rebuilt in Awake and before each notification.
    /// </summary>
    Rect mvWorldStartRect, mvWorldEndRect;

    bool mEnabled = true;

    void Awake()
    {
        mSprite = GetComponent<tk2dSprite>();
        CalculateRealWorldRects();
    }

    public void CalculateRealWorldRects()
    {
        float deltaY = 0;
        // Example at 1024x768: 0.5625 * 1024 = 576 and |576 - 768| * 0.5 = 96 pixels, which the
        // two ScreenToWorldPoint calls turn into a world-space y offset.
        if(Mathf.Abs((Camera2D.GetAspectRatio() - 1.777778f)) > 0.01f) // 16/9
        {
            deltaY = Mathf.Abs(0.5625f * Screen.width - Screen.height) * 0.5f;
            Vector3 p1 = mHudCamera.ScreenToWorldPoint(Vector3.zero);
            Vector3 p2 = mHudCamera.ScreenToWorldPoint(new Vector3(0, deltaY, 0));
            deltaY = p2.y - p1.y;
            // Overwrites mStartRect.y to sit above the end rectangle by 0.05 scaled by aspect over
            // 16:9, e.g. 0.05 * 0.75 = 0.0375 for 4:3.
            mStartRect.y = mEndRect.y + 0.05f * Mathf.Abs(Camera2D.GetAspectRatio() / 1.777778f);
        }

        // recalculate rect for startRect
        Vector3 v0 = new Vector3(mStartRect.xMin, mStartRect.yMin, 0);
        Vector3 v1 = new Vector3(mStartRect.xMax, mStartRect.yMin, 0);
        v0 = mHudCamera.ViewportToWorldPoint(v0);
        v1 = mHudCamera.ViewportToWorldPoint(v1);
        v0.y += deltaY;
        // Width and height are both the world width, so the rectangle is square with its
        // lower-left corner at v0.
        mvWorldStartRect = new Rect(v0.x, v0.y, v1.x - v0.x, v1.x - v0.x);

        // recalculate rect for endRect
        v0 = new Vector3(mEndRect.xMin, mEndRect.yMin, 0);
        v1 = new Vector3(mEndRect.xMax, mEndRect.yMin, 0);
        v0 = mHudCamera.ViewportToWorldPoint(v0);
        v1 = mHudCamera.ViewportToWorldPoint(v1);
        v0.y += deltaY;
        mvWorldEndRect = new Rect(v0.x, v0.y, v1.x - v0.x, v1.x - v0.x);
    }

    public void SetStatus(bool status)
    {
        mEnabled = status;
        // Enabling only sets the flag; nothing is shown until the next ShowPickUpNotification.
        if (status == false)
        {
            StopAllCoroutines();
            transform.GetComponent<Renderer>().enabled = false;
        }
    }

    public bool GetStatus()
    {
        return mEnabled;
    }
	
    public void ShowPickUpNotification(int spriteID)
    {
        if (mEnabled == false)
            return;

        StopAllCoroutines();

        // With the inventory open the icon is hidden and no fade starts.
        if (Inventory.IsOpen())
        {
            transform.GetComponent<Renderer>().enabled = false;
            return;
        }

        mSprite.SetSprite(spriteID);
        transform.GetComponent<Renderer>().enabled = true;

        // Recomputed on each show so the rectangles follow the current screen size.
        CalculateRealWorldRects();
        Vector3[] posScale = GetPositionScale(mSprite, mvWorldStartRect);

        transform.position = posScale[0];
        transform.localScale = posScale[1];

        Renderer spriteRenderer = mSprite.GetComponent<Renderer>();

        // Alpha is zeroed on both the sprite and its material so the fade-in starts from
        // transparent.
        Color currentColor = mSprite.color;
        currentColor.a = 0.0f;
        mSprite.color = currentColor;
        spriteRenderer.material.color = currentColor;

        StartCoroutine("Fade", true);
    }

    public static Vector3[] GetPositionScale(tk2dSprite sprite, Rect rect)
    {
        Vector3[] result = new Vector3[2];
        // Centres the icon in the rectangle at z 14.5 and fits the sprite's larger untrimmed side
        // to it: a 4x1 sprite in a rectangle 2 wide gets scale 0.5.
        result[0] = new Vector3(rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f, 14.5f);
        // calculate localScale
        Bounds b = sprite.GetUntrimmedBounds();
        float scale = 1.0f;
        if (b.size.x > b.size.y)
        {
            scale = rect.width / b.size.x;
        }
        else
        {
            scale = rect.height / b.size.y;
        }
        result[1] = new Vector3(scale, scale, 1);
        return result;
    }
	
    IEnumerator Fade(bool fadeIn)
    {
        float startTime = Time.time;
        Color currentColor = mSprite.color;
        Renderer spriteRenderer = mSprite.GetComponent<Renderer>();

        float speed = 0, target = 0;
        if (fadeIn)
        {
            target = 1.0f;
        }

        // Speed covers the remaining alpha in mFadeTime, e.g. 5 per second fading in from 0 with
        // 0.2; alpha is snapped to the target after the loop since frame steps rarely land on it
        // exactly.
        speed = (target - mSprite.color.a) / mFadeTime;

        while (Time.time - startTime < mFadeTime)
        {
            currentColor.a += speed * Time.deltaTime;
            mSprite.color = currentColor;
            spriteRenderer.material.color = currentColor;
            yield return null;
        }

        currentColor.a = target;
        mSprite.color = currentColor;
        spriteRenderer.material.color = currentColor;

        // A fade out also turns the renderer off at the end.
        if (fadeIn == false)
        {
            GetComponent<Renderer>().GetComponent<Renderer>().enabled = false;
        }
    }

    /// show the item moving
    public void MoveToEndPosition(Inventory.DropModeCallback callback)
    {
        StartCoroutine("MoveToEndPositionCoroutine", callback);
    }

    public IEnumerator MoveToEndPositionCoroutine(Inventory.DropModeCallback callback)
    {
        Vector3[] posScale = GetPositionScale(mSprite, mvWorldEndRect);
        ObjectMovement om = new ObjectMovement(transform, posScale[0], mHidingSpeed, mHidingAccel, false);
        float distance = Vector3.Distance(transform.position, posScale[0]);
        float startScale = transform.localScale.x;
        float tmpDistanceMoved = distance;
        float scaleDiff = posScale[1].x - startScale;
        float tmpScale = startScale;
        Vector3 startPosition = transform.position;
        // Scale speed and acceleration are the movement's multiplied by |scale change / distance|,
        // so both finish together: 10 units while scale goes 0.5 to 0.3 gives factor 0.02, a scale
        // speed of 2 at mHidingSpeed 100.
        float factor = Mathf.Abs(1.0f / distance * (posScale[1].x - transform.localScale.x));
        ObjectScale os = new ObjectScale(transform, posScale[1].x, mHidingSpeed * factor, mHidingAccel * factor);
        // Loops while om.Update returns true; the callback runs once afterwards, and not at all if
        // the coroutine is stopped first.
        while (om.Update())
        {
            os.Update();
            
            yield return null;
        }
        callback();
    }

    public void HidePickUpNotification()
    {
        // Stops any fade or move and makes the sprite fully transparent but leaves the renderer
        // enabled.
        StopAllCoroutines();
        Color c = mSprite.color;
        c.a = 0;
        mSprite.color = c;
        Renderer spriteRenderer = mSprite.GetComponent<Renderer>();
        spriteRenderer.material.color = c;
    }

    /// <summary>
    /// Hides inmediatly the item notification
    /// </summary>
    public void FastHide()
    {
        // Only disables the renderer; alpha and running coroutines are left as they are.
        GetComponent<Renderer>().GetComponent<Renderer>().enabled = false;
    }

    void OnDrawGizmosSelected()
    {
        if (mHudCamera == null)
            return;

        // Draws both rectangles in the editor as squares sized by their world width, like
        // CalculateRealWorldRects but without its 16:9 offset.
        Vector3 v00 = new Vector3(mStartRect.xMin, mStartRect.yMin, 5);
        v00 = mHudCamera.ViewportToWorldPoint(v00);
        Vector3 v11 = new Vector3(mStartRect.xMax, mStartRect.yMin, 5);
        v11 = mHudCamera.ViewportToWorldPoint(v11);

        float height = v11.x - v00.x;

        Vector3 v01 = new Vector3(v00.x, v00.y + height, 5);
        Vector3 v10 = new Vector3(v11.x, v11.y + height, 5);

        Gizmos.DrawLine(v00, v01);
        Gizmos.DrawLine(v00, v11);
        Gizmos.DrawLine(v11, v10);
        Gizmos.DrawLine(v10, v01);

        v00 = new Vector3(mEndRect.xMin, mEndRect.yMin, 5);
        v00 = mHudCamera.ViewportToWorldPoint(v00);
        v11 = new Vector3(mEndRect.xMax, mEndRect.yMin, 5);
        v11 = mHudCamera.ViewportToWorldPoint(v11);
        height = v11.x - v00.x;

        v01 = new Vector3(v00.x, v00.y + height, 5);
        v10 = new Vector3(v11.x, v11.y + height, 5);

        Gizmos.DrawLine(v00, v01);
        Gizmos.DrawLine(v00, v11);
        Gizmos.DrawLine(v11, v10);
        Gizmos.DrawLine(v10, v01);
    }
}
