/*
 * Keeps a static registry of trigger boxes tied to an item id and checks whether the mouse lies
 * over a box registered for a given id. CheckTriggers asks each registered trigger, newest first,
 * and stops at the first hit, which may play a TriggeredAnimation.
 */
using UnityEngine;
using System.Collections;

public class ItemTrigger : MonoBehaviour {

    public Transform mTriggeredAnimation;
    public Vector2 mDimensions = Vector2.one;
    public string mItemID = string.Empty;
    /// <summary>
    /// Static list of every awoken trigger; entries are removed when the trigger is destroyed.
    /// </summary>
    protected static ArrayList sTriggers = new ArrayList();

    void Awake()
    {
        sTriggers.Add(this);
    }

    void OnDestroy()
    {
        sTriggers.Remove(this);
    }

    public static bool CheckTriggers(string ID)
    {
        for(int i = sTriggers.Count - 1; i >= 0; --i)
        {
            ItemTrigger it = (ItemTrigger)sTriggers[i];
            if(it.CheckTrigger(ID))
            {
                return true;
            }
        }
        return false;
    }

    public bool CheckTrigger(string ID)
    {
        // CompareTo returns 0 only for equal strings, so any other id fails at once.
        if (mItemID.CompareTo(ID) != 0)
            return false;

        // mDimensions are half-extents: at (0,0) with (1,1) the box spans -1 to 1 on each axis;
        // its corners are projected to screen pixels through Camera.main and compared with the
        // mouse position.
        Vector3 v = transform.position;
        v.x += mDimensions.x;
        v.y += mDimensions.y;
        Vector2 v_1 = Camera.main.WorldToScreenPoint(v);
        v = transform.position;
        v.x -= mDimensions.x;
        v.y -= mDimensions.y;
        Vector2 v_2 = Camera.main.WorldToScreenPoint(v);

        Vector2 mouse = InputManager.GetMousePosition();

        if (mouse.x < v_2.x || mouse.x > v_1.x || mouse.y < v_2.y || mouse.y > v_1.y)
            return false;

        // ci hi ha un animation trigger
        if (mTriggeredAnimation != null && mTriggeredAnimation.GetComponent<TriggeredAnimation>())
        {
            mTriggeredAnimation.GetComponent<TriggeredAnimation>().Play();
        }
        return true;
    }

    /// <summary>
    /// Draws a cross through the box centre showing its full width and height.
    /// </summary>
    void OnDrawGizmos()
    {
        Vector3 v, v2;
        v = v2 = transform.position;
        v.x -= mDimensions.x; v2.x += mDimensions.x;
        Gizmos.DrawLine(v, v2);

        v = v2 = transform.position;
        v.y -= mDimensions.y; v2.y += mDimensions.y;
        Gizmos.DrawLine(v, v2);
    }
}
