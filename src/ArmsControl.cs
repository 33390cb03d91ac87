/*
 * Drives an arm animation that can be mirrored on a secondary sprite whose clip names carry a
 * prefix. The arm sprite is either this object's own component, picked up in Startup, or an
 * instance created on first access of mvArmsSprite when mvArmsSpriteString is set. Play attaches
 * the caller's event and complete handlers and starts both sprites at frame 0. Cancel detaches
 * those handlers, leaves both sprites on frame 0 of a base clip and then starts the optional
 * cancel clip.
 */
using UnityEngine;

public class ArmsControl : MonoBehaviour {

    private tk2dAnimatedSprite armsSprite;
    /// <summary>
    /// Prepended to clip names for the secondary sprite, e.g. "Walk" plays "BWalk" there.
    /// </summary>
    public string mSecondaryAnimPrefix = "B";
    public Transform mSecondaryTransform;
    private tk2dAnimatedSprite mvSecondarySprite;

    public string mvArmsSpriteString = string.Empty;
    public tk2dAnimatedSprite mvArmsSprite
    {
        get
        {
            // The instance is created only once, because armsSprite is non-null afterwards.
            if (armsSprite == null && !string.IsNullOrEmpty(mvArmsSpriteString))
            {
                CreateArmsSprite();
            }
            return armsSprite;
        }
    }

    private string mOnCancelAnimation = string.Empty;
    public void SetOnCancelAnimation(string cancelAnimation)
    {
        mOnCancelAnimation = cancelAnimation;
    }

    public void Startup() {
        armsSprite = GetComponent<tk2dAnimatedSprite>();
        if (mSecondaryTransform != null)
            mvSecondarySprite = mSecondaryTransform.GetComponent<tk2dAnimatedSprite>();
	}
	
    public void Cancel(string baseAnimation) {
        if (mvArmsSprite == null) return;
        // Handlers are cleared before stopping, so the previous caller no longer receives events
        // from this sprite.
        mvArmsSprite.animationEventDelegate = null;
        mvArmsSprite.animationCompleteDelegate = null;
        // Playing and then stopping selects the base clip, so SetFrame(0) shows its first frame
        // rather than one from the interrupted clip.
        mvArmsSprite.Play(baseAnimation);
        mvArmsSprite.Stop();
        mvArmsSprite.SetFrame(0);
        if (mvSecondarySprite != null) {
            mvSecondarySprite.Play(mSecondaryAnimPrefix + baseAnimation);
            mvSecondarySprite.Stop();
            mvSecondarySprite.SetFrame(0);
        }
        if (!string.IsNullOrEmpty(mOnCancelAnimation))
            mvArmsSprite.Play(mOnCancelAnimation);
	}
	
	public void SetAnimationEventDelegate(tk2dAnimatedSprite.AnimationEventDelegate delegateFunction) {
        if (mvArmsSprite == null) return;
        mvArmsSprite.animationEventDelegate = delegateFunction;
	}
	
	public void SetAnimationCompleteDelegate(tk2dAnimatedSprite.AnimationCompleteDelegate delegateFunction) {
        if (mvArmsSprite == null) return;
        mvArmsSprite.animationCompleteDelegate = delegateFunction;
	}

    public void Play(string animation, tk2dAnimatedSprite.AnimationEventDelegate eventDelegate, tk2dAnimatedSprite.AnimationCompleteDelegate completeDelegate)
    {
        if (mvArmsSprite == null) return;
        // An empty clip name completes at once: the handler gets frame 0 and the cancel clip
        // starts if one is set.
        if (animation.Length == 0) {
            completeDelegate(mvArmsSprite, 0);
            if (!string.IsNullOrEmpty(mOnCancelAnimation))
                mvArmsSprite.Play(mOnCancelAnimation);
        }
        else {
            mvArmsSprite.animationEventDelegate = eventDelegate;
            mvArmsSprite.animationCompleteDelegate = completeDelegate;
            mvArmsSprite.SetFrame(0);
            mvArmsSprite.Play(animation);
            if (mvSecondarySprite != null) {
                mvSecondarySprite.SetFrame(0);
                mvSecondarySprite.Play(mSecondaryAnimPrefix + animation);
            }
        }
    }
	
    public void Flip() {
        Vector3 tPos = transform.localPosition;
        // Negating z moves the arms to the other side in depth, e.g. 0.1 becomes -0.1, and a
        // second call restores it.
        tPos.z *= -1f;
        transform.localPosition = tPos;
    }

    public void SetRenderStatus(bool visible)
    {
        if (!string.IsNullOrEmpty(mvArmsSpriteString) && mvArmsSprite.GetComponent<Renderer>() != null)
            mvArmsSprite.GetComponent<Renderer>().enabled = visible;
        else if (GetComponent<Renderer>() != null)
            GetComponent<Renderer>().enabled = visible;
    }

    public void CreateArmsSprite()
    {
        armsSprite = RamResourcesLoader.Instantiate(mvArmsSpriteString).GetComponent<tk2dAnimatedSprite>();
        armsSprite.transform.parent = transform;
    }
}
