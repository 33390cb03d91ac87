/*
 * Drives a 2D orthographic camera that follows a character horizontally inside clamped bounds, and
 * runs scripted pans and zooms as coroutines. UpdateCamera picks one of three modes on each call:
 * a forced goal set by ForceGoal, following with a captured offset, or standby. Standby starts
 * following once the target leaves a dead zone, and otherwise eases toward mpLastGoal. The modes
 * hand control to each other through shared fields (mpOffset, mpIsFollowing, mpForceGoal,
 * mpLastGoal, mpLastDirectionWasLeft) and through the character's movement direction. Startup must
 * run first: it sets the static instance, caches the transform and camera, fits the ortho size to
 * the screen aspect and insets the bounds.
 */
using System;
using System.Collections;
using UnityEngine;

public class Camera2D : BaseCamera
{
    /// <summary>
    /// Set by Startup; GetPosition, GetOrthoConvertRatio and GetAspectRatio fall back to defaults
    /// while it is null.
    /// </summary>
    public static Camera2D sInstance = null;

    public Transform mTarget;
    /// <summary>
    /// Fraction of the half view width; Startup turns it into the dead-zone distance
    /// mvTmpDistanceToMove.
    /// </summary>
    public float mDistanceToMove = 0.65f;
    public float mCameraSpeed = 20f;
    /// <summary>
    /// Added ahead of the target, in the last travel direction, when following ends and mpLastGoal
    /// is set.
    /// </summary>
    public float mLookAhead = 10f;
    /// <summary>
    /// Share of the gap closed per second while following; it is multiplied by Time.deltaTime each
    /// frame.
    /// </summary>
    public float mSpringiness = 4f;
    /// <summary>
    /// Same kind of easing rate, used in standby to drift toward mpLastGoal.
    /// </summary>
    public float mStopSpringiness = 4f;
    /// <summary>
    /// x is the top edge and y the bottom edge the view must stay inside during pans and zooms; the
    /// zero vector turns the check off.
    /// </summary>
    public Vector2 mVerticalBounds = Vector2.zero;

    [NonSerialized]
    public bool mIsScrollingRight;
    [NonSerialized]
    public bool mIsScrollingLeft;
    [NonSerialized]
    public GameObject mRaytracePlane;
    [NonSerialized]
    public CinematicCamera mCinematicCamera;

    /// <summary>
    /// Horizontal gap between target and camera, captured when following starts; zero means no gap
    /// is held, which lets standby start following again.
    /// </summary>
    protected float mpOffset;
    protected bool mpForceGoal;
    protected bool mpIsFollowing;
    protected bool mpLastDirectionWasLeft;
    /// <summary>
    /// World x the camera eases toward in standby or forced mode.
    /// </summary>
    protected float mpLastGoal;
    protected bool mpIsZooming;
    protected bool mpIsMoving;
    /// <summary>
    /// Guards CalculateBounds so the bounds are inset by the half view width only once.
    /// </summary>
    protected bool mpBoundsCalculated;
    protected LayerMask mLayerMask = 0;
    protected float mpForcedSpeed = 4f;
    /// <summary>
    /// Dead-zone width in world units, computed in Startup.
    /// </summary>
    protected float mvTmpDistanceToMove = 0.65f;

    /// <summary>
    /// Returns the origin when no Camera2D has run Startup.
    /// </summary>
    public static Vector3 GetPosition()
    {
        if (sInstance == null)
            return Vector3.zero;

        return sInstance.transform.position;
    }

    /// <summary>
    /// Ratio of the aspect-corrected ortho size stored at the end of Startup to the size the camera
    /// had in the scene; 1 with no instance.
    /// </summary>
    public static float GetOrthoConvertRatio()
    {
        if (sInstance == null)
            return 1f;

        return sInstance.mBaseOrthoSize / sInstance.mDesignOrtographicSize;
    }

    /// <summary>
    /// Without an instance, uses the main camera's aspect, or 16:9 if there is no main camera.
    /// </summary>
    public static float GetAspectRatio()
    {
        if (sInstance == null)
        {
            if (Camera.main != null)
                return Camera.main.aspect;

            return 1.7777778f;
        }

        return sInstance.GetComponent<Camera>().aspect;
    }

    /// <summary>
    /// Runs the mode chosen by the flags, then clamps x to mBounds, where mBounds.x is the lowest
    /// and mBounds.y the highest allowed camera x. Without a target the camera stays put.
    /// </summary>
    public override void UpdateCamera()
    {
        if (mTarget == null)
            return;

        Vector3 vPosition = mpTransform.position;
        if (mpForceGoal)
        {
            vPosition = this.GetForcedGoal();
        }
        else if (mpIsFollowing)
        {
            vPosition = this.GetFollowPosition();
        }
        else
        {
            vPosition = this.GetStandByMode();
        }

        if (vPosition.x < mBounds.x)
        {
            vPosition.x = mBounds.x;
        }
        else if (vPosition.x > mBounds.y)
        {
            vPosition.x = mBounds.y;
        }

        mpTransform.position = vPosition;
    }

    /// <summary>
    /// Sends the camera toward a world x at the given easing rate; the direction is recorded so
    /// GetForcedGoal can cancel the move if the character walks the other way.
    /// </summary>
    public void ForceGoal(float goal, float speed)
    {
        mpLastGoal = goal;
        mpForceGoal = true;
        mpForcedSpeed = speed;
        mpLastDirectionWasLeft = goal < mpTransform.position.x;
    }

    /// <summary>
    /// Stops both position coroutines first, so only one pan runs at a time; StopCoroutine by name
    /// only reaches coroutines started by name, which is how both are started here.
    /// </summary>
    public void ForcePosition(Vector3 target, float time, float acceleration)
    {
        string method = "PositionCoroutine";
        StopCoroutine(method);

        string methodY = "PositionCoroutineY";
        StopCoroutine(methodY);

        PositionParameters param = new PositionParameters();
        param.acceleration = acceleration;
        param.target = target;
        param.time = time;

        StartCoroutine(method, param);
    }

    /// <summary>
    /// Pans x and y along Interpolate for ramp + cruise + ramp seconds, then snaps to the target.
    /// Example: acceleration 1 and time 2 give a 4 second run.
    /// </summary>
    private IEnumerator PositionCoroutine(PositionParameters parameters)
    {
        mpIsMoving = true;
        float startTime = Time.time;
        Vector3 startPosition = mpTransform.position;
        Vector3 position = mpTransform.position;
        // The acceleration time is used for both ramps, hence the factor of two.
        float totalTime = parameters.acceleration * 2f + parameters.time;

        if (parameters.time > 0f)
        {
            while (Time.time - startTime < totalTime)
            {
                position = new Vector3(Camera2D.Interpolate(parameters.acceleration, parameters.time, parameters.acceleration, startPosition.x, parameters.target.x, Time.time - startTime), Interpolate(parameters.acceleration, parameters.time, parameters.acceleration, startPosition.y, parameters.target.y, Time.time - startTime), mpTransform.position.z);

                // Keeps the top (y + ortho size) below mVerticalBounds.x, or else the bottom (y -
                // ortho size) above mVerticalBounds.y; only one edge is corrected per frame.
                if (mVerticalBounds != Vector2.zero)
                {
                    if (position.y + this.GetComponent<Camera>().orthographicSize > mVerticalBounds.x)
                    {
                        position.y = mVerticalBounds.x - this.GetComponent<Camera>().orthographicSize;
                    }
                    else if (position.y - this.GetComponent<Camera>().orthographicSize < mVerticalBounds.y)
                    {
                        position.y = mVerticalBounds.y + this.GetComponent<Camera>().orthographicSize;
                    }
                }

                mpTransform.position = position;
                yield return null;
            }
        }

        position = new Vector3(parameters.target.x, parameters.target.y, mpTransform.position.z);
        // The final snap keeps the current z and is not clamped to the vertical bounds.
        mpTransform.position = position;
        mpIsMoving = false;
    }

    /// <summary>
    /// Same as ForcePosition, but only y moves; x and z are read from the current transform each
    /// frame.
    /// </summary>
    public void ForcePositionY(float target, float time, float acceleration)
    {
        string method = "PositionCoroutine";
        StopCoroutine(method);

        string methodY = "PositionCoroutineY";
        StopCoroutine(methodY);

        PositionParameters param = new PositionParameters();
        param.acceleration = acceleration;
        param.target = new Vector3(0, target, 0);
        param.time = time;

        StartCoroutine(methodY, param);
    }

    private IEnumerator PositionCoroutineY(PositionParameters parameters)
    {
        mpIsMoving = true;
        float startTime = Time.time;
        Vector3 startPosition = mpTransform.position;
        Vector3 position = mpTransform.position;
        float totalTime = parameters.acceleration * 2f + parameters.time;

        // As in PositionCoroutine, a zero cruise time skips the animation and snaps to the target,
        // because Interpolate divides by timeCruising.
        while (parameters.time > 0f && Time.time - startTime < totalTime)
        {
            position = new Vector3(mpTransform.position.x, Camera2D.Interpolate(parameters.acceleration, parameters.time, parameters.acceleration, startPosition.y, parameters.target.y, Time.time - startTime), mpTransform.position.z);

            if (mVerticalBounds != Vector2.zero)
            {
                if (position.y + this.GetComponent<Camera>().orthographicSize > mVerticalBounds.x)
                {
                    position.y = mVerticalBounds.x - this.GetComponent<Camera>().orthographicSize;
                }
                else if (position.y - this.GetComponent<Camera>().orthographicSize < mVerticalBounds.y)
                {
                    position.y = mVerticalBounds.y + this.GetComponent<Camera>().orthographicSize;
                }
            }

            mpTransform.position = position;
            yield return null;
        }

        position = new Vector3(mpTransform.position.x, parameters.target.y, mpTransform.position.z);
        mpTransform.position = position;
        mpIsMoving = false;
    }

    /// <summary>
    /// The ZoomCoroutine arguments are packed as (target size, cruise time, acceleration) into a
    /// Vector3.
    /// </summary>
    public void ForceZoom(float targetZoom, float time, float acceleration)
    {
        // mpIsZooming is only set by animated zooms, so an instant zoom never leaves anything to
        // stop.
        if (mpIsZooming)
        {
            StopCoroutine("ZoomCoroutine");
        }
        StartCoroutine("ZoomCoroutine", new Vector3(targetZoom, time, acceleration));
    }

    public void SetZoom(float targetZoom)
    {
        this.GetComponent<Camera>().orthographicSize = targetZoom;
    }

    /// <summary>
    /// Passes -1 as the target size, which ZoomCoroutine reads as mBaseOrthoSize.
    /// </summary>
    public void ResetZoom(float seconds, float acceleration)
    {
        if (mpIsZooming)
        {
            StopCoroutine("ZoomCoroutine");
        }
        StartCoroutine("ZoomCoroutine", new Vector3(-1f, seconds, acceleration));
    }

    /// <summary>
    /// Animates orthographicSize from its current value with Interpolate. Because the view grows or
    /// shrinks around the camera y, the camera is shifted each frame to keep the view inside
    /// mVerticalBounds.
    /// </summary>
    private IEnumerator ZoomCoroutine(Vector3 parameters)
    {
        if (parameters.x == -1f)
        {
            parameters.x = this.mBaseOrthoSize;
        }
        // A zero cruise time sets the size at once and returns before mpIsZooming is set.
        if (parameters.y == 0f)
        {
            this.GetComponent<Camera>().orthographicSize = parameters.x;
            yield break;
        }
        this.mpIsZooming = true;
        float startTime = Time.time;
        float totalTime = parameters.y + 2f * parameters.z;
        float currentOrtho = this.GetComponent<Camera>().orthographicSize;
        while (Time.time - startTime < totalTime)
        {
            this.GetComponent<Camera>().orthographicSize = Camera2D.Interpolate(parameters.z, parameters.y, parameters.z, currentOrtho, parameters.x, Time.time - startTime);
            if (this.mVerticalBounds != Vector2.zero)
            {
                if (this.mpTransform.position.y + this.GetComponent<Camera>().orthographicSize > this.mVerticalBounds.x)
                {
                    Vector3 correctedPosition = this.mpTransform.position;
                    correctedPosition.y = this.mVerticalBounds.x - this.GetComponent<Camera>().orthographicSize;
                    this.mpTransform.position = correctedPosition;
                }
                else if (this.mpTransform.position.y - this.GetComponent<Camera>().orthographicSize < this.mVerticalBounds.y)
                {
                    Vector3 correctedPosition = this.mpTransform.position;
                    correctedPosition.y = this.mVerticalBounds.y + this.GetComponent<Camera>().orthographicSize;
                    this.mpTransform.position = correctedPosition;
                }
            }
            yield return null;
        }
        // Lands exactly on the target, since the last frame's interpolated value may fall short of
        // it.
        this.GetComponent<Camera>().orthographicSize = parameters.x;
        this.mpIsZooming = false;
        yield break;
    }

    /// <summary>
    /// Cubic Hermite spline on t in [0,1]: returns p0 at t=0 and p1 at t=1, with m0 and m1 as the
    /// end tangents scaled to the unit interval.
    /// </summary>
    public static float CubicHermite(float t, float p0, float p1, float m0, float m1)
    {
        float num = t * t;
        float num2 = num * t;
        return (2f * num2 - 3f * num + 1f) * p0 + (num2 - 2f * num + t) * m0 + (-2f * num2 + 3f * num) * p1 + (num2 - num) * m1;
    }

    /// <summary>
    /// Applies the same four basis weights to x and y with shared scalar tangents; z is taken from
    /// p0 unchanged.
    /// </summary>
    public static Vector3 CubicHermite2D(float t, Vector3 p0, Vector3 p1, float m0, float m1)
    {
        float num = t * t;
        float num2 = num * t;
        float num3 = 2f * num2 - 3f * num + 1f;
        float num4 = num2 - 2f * num + t;
        float num5 = -2f * num2 + 3f * num;
        float num6 = num2 - num;
        return new Vector3(num3 * p0.x + num4 * m0 + num5 * p1.x + num6 * m1, num3 * p0.y + num4 * m0 + num5 * p1.y + num6 * m1, p0.z);
    }

    /// <summary>
    /// Position on a trapezoid speed profile: speed ramps up from zero over timeToAccel, holds
    /// during timeCruising, then ramps down to zero over timeToDecel. Each ramp covers half the
    /// distance that full speed would, hence the halves in the divisor. Example: ramps 1, cruise 2,
    /// start 0, end 30 give speed 10, a ramp end of 5 and a cruise distance of 20; t=2 returns 15,
    /// t=3 returns 25, t=4 returns 30.
    /// </summary>
    public static float Interpolate(float timeToAccel, float timeCruising, float timeToDecel, float startPosition, float finalPosition, float currentTime)
    {
        float speed = (finalPosition - startPosition) / (timeToAccel / 2f + timeCruising + timeToDecel / 2f);
        float newPos = startPosition + speed * timeToAccel / 2f;
        float cruiseDist = speed * timeCruising;

        if (currentTime <= timeToAccel)
        {
            // The end tangent, speed * timeToAccel, is the cruise speed on the Hermite's unit time
            // scale, so speed stays continuous at the join.
            return Camera2D.CubicHermite(currentTime / timeToAccel, startPosition, newPos, 0f, cruiseDist / timeCruising * timeToAccel);
        }
        else if (currentTime <= timeToAccel + timeCruising)
        {
            return (newPos + cruiseDist * (currentTime - timeToAccel) / timeCruising);
        }
        else
        {
            // Mirrors the ramp-up: it starts at cruise speed and comes to rest on finalPosition.
            return Camera2D.CubicHermite((currentTime - timeToAccel - timeCruising) / timeToDecel, newPos + cruiseDist, finalPosition, cruiseDist / timeCruising * timeToDecel, 0f);
        }
    }

    /// <summary>
    /// Ends the forced move if the character walks against it or the camera is within 1 unit of the
    /// goal, handing over to standby with a cleared offset. Otherwise it closes deltaTime *
    /// mpForcedSpeed of the gap this frame.
    /// </summary>
    protected Vector3 GetForcedGoal()
    {
        Vector3 vPosition = mpTransform.position;
        float num = CharacterController2D.GetCharacter().mMovementDirection.x;
        if ((num > 0f && mpLastDirectionWasLeft) || (num < 0f && !mpLastDirectionWasLeft))
        {
            mpIsFollowing = false;
            this.mpOffset = 0f;
            vPosition = this.GetStandByMode();
            mpForceGoal = false;
        }
        else if (Mathf.Abs(mpLastGoal - mpTransform.position.x) > 1f)
        {
            // Example: a gap of 10, deltaTime 0.02 and speed 4 move the camera 0.8 units.
            vPosition.x = mpTransform.position.x + (mpLastGoal - mpTransform.position.x) * (Time.deltaTime * mpForcedSpeed);
        }
        else
        {
            mpIsFollowing = false;
            this.mpOffset = 0f;
            vPosition = this.GetStandByMode();
            mpForceGoal = false;
        }
        return vPosition;
    }

    /// <summary>
    /// Starts following when the target is beyond the dead zone on one side and the character moves
    /// that way; the offset at that moment is kept, so the camera does not jump. Otherwise it eases
    /// toward mpLastGoal until within 1 unit.
    /// </summary>
    protected Vector3 GetStandByMode()
    {
        Vector3 vPosition = mpTransform.position;
        if (this.mTarget.position.x > this.mvTmpDistanceToMove + mpTransform.position.x && CharacterController2D.GetCharacter().mMovementDirection.x > 0f)
        {
            // A nonzero offset means following was already set up, so nothing starts and the
            // position is returned unchanged.
            if (mpOffset == 0f)
            {
                mpLastDirectionWasLeft = false;
                this.mpIsFollowing = true;
                this.mpOffset = this.mTarget.position.x - mpTransform.position.x;
                vPosition = this.GetFollowPosition();
            }
        }
        else if (this.mTarget.position.x < mpTransform.position.x - mvTmpDistanceToMove && CharacterController2D.GetCharacter().mMovementDirection.x < 0f)
        {
            if (mpOffset == 0f)
            {
                mpLastDirectionWasLeft = true;
                this.mpIsFollowing = true;
                this.mpOffset = this.mTarget.position.x - mpTransform.position.x;
                vPosition = this.GetFollowPosition();
            }
        }
        else if (Mathf.Abs(this.mpLastGoal - mpTransform.position.x) > 1f)
        {
            vPosition.x = mpTransform.position.x + (this.mpLastGoal - mpTransform.position.x) * (Time.deltaTime * this.mStopSpringiness);
        }

        return vPosition;
    }

    /// <summary>
    /// While the character keeps moving the way following started, eases toward target x minus the
    /// captured offset. When it stops or turns, this sets mpLastGoal ahead of the target by
    /// mLookAhead in the old direction, clears the offset and leaves following, so standby drifts
    /// on to that goal.
    /// </summary>
    protected Vector3 GetFollowPosition()
    {
        float num = CharacterController2D.GetCharacter().mMovementDirection.x;
        if (this.mpOffset == 0f || num == 0f || (num > 0f && this.mpLastDirectionWasLeft) || (num < 0f && !this.mpLastDirectionWasLeft))
        {
            if (mpLastDirectionWasLeft)
            {
                // Example heading right: target 10, offset 3 and look-ahead 10 give a goal of 17.
                this.mpLastGoal = this.mTarget.position.x - this.mLookAhead - this.mpOffset;
            }
            else
            {
                this.mpLastGoal = this.mTarget.position.x + this.mLookAhead - this.mpOffset;
            }
            this.mpOffset = 0f;
            this.mpIsFollowing = false;
            return mpTransform.position;
        }
        Vector3 result = mpTransform.position;
        // Example: springiness 4 and deltaTime 0.02 close 8% of the gap this frame.
        result.x = mpTransform.position.x + (this.mTarget.position.x - this.mpOffset - mpTransform.position.x) * (Time.deltaTime * this.mSpringiness);
        return result;
    }

    /// <summary>
    /// Must run before UpdateCamera and the static helpers.
    /// </summary>
    public override void Startup(CharacterController2D target, bool goToCharacterPositionOnStartup)
    {
        sInstance = this;

        this.mpTransform = base.transform;
        this.mpCamera = base.GetComponent<Camera>();
        // The scene's size is stored before mBaseOrthoSize overrides it.
        mDesignOrtographicSize = mpCamera.orthographicSize;

        if (mBaseOrthoSize != mpCamera.orthographicSize)
        {
            mpCamera.orthographicSize = mBaseOrthoSize;
        }

        // Scales the size by base aspect / actual aspect so the visible width (size * aspect)
        // matches the design. Example: size 5, base 16:9 and a screen aspect of 2.0 give 4.44, and
        // 4.44 * 2 equals 5 * 16/9.
        if (Mathf.Abs(this.mpCamera.aspect - this.mBaseAspectRatio) > 0.01f)
        {
            this.mpCamera.orthographicSize = this.mpCamera.orthographicSize / this.mpCamera.aspect * this.mBaseAspectRatio;
        }

        SecondaryCamera secondaryCamera = FindObjectOfType(typeof(SecondaryCamera)) as SecondaryCamera;
        if (secondaryCamera != null)
        {
            secondaryCamera.Startup(mBaseOrthoSize, mpCamera.orthographicSize, this.GetComponent<Camera>());
        }

        this.mpOffset = 0f;
        // orthographicSize * aspect is half the visible width; with 0.65 and a half width of 8.89,
        // the dead zone is about 5.78 units.
        this.mvTmpDistanceToMove = this.mDistanceToMove * (this.mpCamera.orthographicSize * this.mpCamera.aspect);
        // Raycasts in this class only hit colliders on the RaycastPlane layer.
        this.mLayerMask = 1 << LayerMask.NameToLayer("RaycastPlane");

        // Zero bounds pin the camera to its current x and drop the target, so UpdateCamera does
        // nothing.
        if (this.mBounds.x == 0 && this.mBounds.y == 0)
        {
            this.mBounds.x = this.mpTransform.position.x;
            this.mBounds.y = this.mpTransform.position.x;
            this.mTarget = null;
        }
        else
        {
            this.CalculateBounds();
            if (target != null)
            {
                this.mTarget = target.transform;
            }
            else
            {
                // With bounds but no character, only the cinematic camera is set up; the lines
                // below, including storing mBaseOrthoSize, are skipped.
                this.mCinematicCamera = base.gameObject.AddComponent<CinematicCamera>();
                this.mCinematicCamera.Startup(this.mBounds, goToCharacterPositionOnStartup);
                return;
            }
            // Otherwise the camera snaps to the target x at once (the offset is zero here),
            // clamped to the bounds.
            if (!goToCharacterPositionOnStartup)
            {
                Vector3 vPosition = this.mpTransform.position;
                vPosition.x = this.mTarget.position.x - this.mpOffset;
                if (vPosition.x < this.mBounds.x)
                {
                    vPosition.x = this.mBounds.x;
                }
                else if (vPosition.x > this.mBounds.y)
                {
                    vPosition.x = this.mBounds.y;
                }
                this.mpTransform.position = vPosition;
            }
        }
        // Starting the goal at the current x keeps standby from drifting on the first frames.
        this.mpLastGoal = this.mpTransform.position.x;
        this.mCinematicCamera = (base.gameObject.AddComponent<CinematicCamera>());
        this.mCinematicCamera.Startup(this.mBounds, goToCharacterPositionOnStartup);

        if (goToCharacterPositionOnStartup)
        {
            this.SwitchToCinematic();
        }

        // Stores the aspect-corrected size so that ResetZoom returns to it.
        mBaseOrthoSize = mpCamera.orthographicSize;
    }

    /// <summary>
    /// ResetZoom with zero seconds sets the size inside StartCoroutine, before any yield, so
    /// stopping every coroutine right after does not undo it; y is then set to 0.
    /// </summary>
    public virtual void Reset()
    {
        this.ResetZoom(0f, 1000f);
        base.StopAllCoroutines();
        Vector3 vPosition = this.mpTransform.position;
        vPosition.y = 0;
        this.mpTransform.position = vPosition;
    }

    /// <summary>
    /// Empty here; both camera switch methods call it after every switch.
    /// </summary>
    public virtual void Stabilize()
    {
    }

    /// <summary>
    /// Casts from the mouse position against the RaycastPlane layer up to 10000 units; returns
    /// defaultPosition (the origin if omitted) on a miss.
    /// </summary>
    public Vector3 GetRealWorldClick(Vector3 defaultPosition = default(Vector3))
    {
        RaycastHit raycastHit;
        Ray ray = mpCamera.ScreenPointToRay(InputManager.GetMousePosition3());
        Vector3 result = defaultPosition;
        if (Physics.Raycast(ray, out raycastHit, 10000f, (int)this.mLayerMask))
        {
            result = raycastHit.point;
        }
        return result;
    }

    public Vector3 CalculateScreenPosition(Vector3 position)
    {
        return this.mpCamera.WorldToScreenPoint(position);
    }

    /// <summary>
    /// Needs sInstance to be set; a miss is signalled by all components at float.MinValue.
    /// </summary>
    public static Vector3 GetRayCastPlaneIntersection(Ray ray)
    {
        RaycastHit raycastHit;
        if (Physics.Raycast(ray, out raycastHit, 10000f, (int)Camera2D.sInstance.mLayerMask))
        {
            return raycastHit.point;
        }
        return new Vector3(float.MinValue, float.MinValue, float.MinValue);
    }

    public float GetXOffset()
    {
        return this.mpOffset;
    }

    /// <summary>
    /// Builds a collider on the RaycastPlane layer as the surface for the raycasts above. It is as
    /// wide as the bounds span and as tall as the view, with its center shifted by half the span
    /// minus half the view width.
    /// </summary>
    public void CreateRayCastPlane()
    {
        GameObject gameObject = new GameObject("RaycastPlane");
        this.mRaytracePlane = gameObject;
        this.mRaytracePlane.layer = LayerMask.NameToLayer("RaycastPlane");
        BoxCollider boxCollider = this.mRaytracePlane.AddComponent<BoxCollider>();
        boxCollider.size = new Vector3(this.mBounds.y - this.mBounds.x, 2f * this.mpCamera.orthographicSize, 1f);
        Vector3 center = boxCollider.center;
        center.x += (this.mBounds.y - this.mBounds.x) * 0.5f - this.mpCamera.orthographicSize * this.mpCamera.aspect;
        boxCollider.center = center;
    }

    /// <summary>
    /// Turns the bounds from level edges into limits for the camera center by moving each one in by
    /// half the view width, then clamps the current position. Example: (-20, 40) with a half width
    /// of 8.89 becomes about (-11.11, 31.11).
    /// </summary>
    private void CalculateBounds()
    {
        if (this.mBounds == Vector2.zero)
        {
            this.mTarget = null;
        }
        else if (!this.mpBoundsCalculated)
        {
            float num = this.mpCamera.aspect * this.mpCamera.orthographicSize;
            this.mBounds.x = this.mBounds.x + num;
            this.mBounds.y = this.mBounds.y - num;
            this.mpBoundsCalculated = true;
        }
        Vector3 position = base.transform.position;
        if (position.x < this.mBounds.x)
        {
            position.x = this.mBounds.x;
            base.transform.position = position;
            return;
        }
        if (position.x > this.mBounds.y)
        {
            position.x = this.mBounds.y;
            base.transform.position = position;
        }
    }

    /// <summary>
    /// Waits one frame, then counts BackgroundImage objects right and left of the camera and logs
    /// the counts. If fewer lie on the left, it logs the screen position of the minimum of the
    /// leftmost one's plane bounds.
    /// </summary>
    private IEnumerator CheckOutOfScreen()
    {
        yield return null;

        BackgroundImage[] backgrounds = FindObjectsOfType(typeof(BackgroundImage)) as BackgroundImage[];

        float cameraXPosition = base.transform.position.x;
        int backgroundsOnLeft = 0;
        int backgroundsOnRight = 0;
        // Seeding both with the first element works: whichever side it is on, every background on
        // the other side beats it in the comparison. This needs at least one BackgroundImage in
        // the scene.
        BackgroundImage topRightBackground = backgrounds[0];
        BackgroundImage topLeftBackground = backgrounds[0];

        for (int i = 0; i < backgrounds.Length; ++i)
        {
            float backgroundXPosition = backgrounds[i].transform.position.x;
            if (backgroundXPosition > cameraXPosition)
            {
                ++backgroundsOnRight;
                if (topRightBackground.transform.position.x < backgroundXPosition)
                {
                    topRightBackground = backgrounds[i];
                }
            }
            else
            {
                ++backgroundsOnLeft;
                if (topLeftBackground.transform.position.x > backgroundXPosition)
                {
                    topLeftBackground = backgrounds[i];
                }
            }
        }

        Debug.Log(backgroundsOnLeft + " " + backgroundsOnRight);

        if (backgroundsOnLeft < backgroundsOnRight)
        {
            Bounds planeBounds = topLeftBackground.GetPlaneBounds();
            Vector3 upperLeftCameraBounds = mpCamera.WorldToScreenPoint(planeBounds.min);
            Debug.Log(upperLeftCameraBounds);
        }
    }

    /// <summary>
    /// Hands control to the cinematic camera, which Startup creates.
    /// </summary>
    public void SwitchToCinematic()
    {
        GameManager.SetCamera(mCinematicCamera);
        mCinematicCamera.SetEnabled();
        Stabilize();
    }

    /// <summary>
    /// The cinematic camera is told first, and then GameManager gets this camera back.
    /// </summary>
    public void SwitchToCamera2D()
    {
        mCinematicCamera.SwitchToCamera2D();
        GameManager.SetCamera(this);
        Stabilize();
    }

    /// <summary>
    /// Draws the horizontal limits as vertical lines one view tall, and the vertical limits, when
    /// set, as 2000-unit horizontal lines.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (this.GetComponent<Camera>() == null)
            return;

        Vector3 vPosition1 = base.transform.position;
        Vector3 vPosition2 = base.transform.position;

        vPosition1.x = mBounds.x;
        vPosition2.x = mBounds.x;
        vPosition1.y -= this.GetComponent<Camera>().orthographicSize;
        vPosition2.y += this.GetComponent<Camera>().orthographicSize;

        Gizmos.DrawLine(vPosition1, vPosition2);

        vPosition1.x = mBounds.y;
        vPosition2.x = mBounds.y;
        Gizmos.DrawLine(vPosition1, vPosition2);

        if (mVerticalBounds == Vector2.zero)
            return;

        Vector3 vPosition3 = base.transform.position;
        Vector3 vPosition4 = base.transform.position;

        vPosition3.x += 1000;
        vPosition4.x -= 1000;
        vPosition3.y = mVerticalBounds.x;
        vPosition4.y = mVerticalBounds.x;

        Gizmos.DrawLine(vPosition3, vPosition4);

        vPosition3.y = mVerticalBounds.y;
        vPosition4.y = mVerticalBounds.y;

        Gizmos.DrawLine(vPosition3, vPosition4);
    }

    /// <summary>
    /// Boxed into the single object argument that StartCoroutine takes when called by name.
    /// </summary>
    public struct PositionParameters
    {
        public Vector3 target;
        public float time;
        public float acceleration;
    }
}
