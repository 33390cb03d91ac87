/*
 * Runs four cutscene steps for one alley scene, each started by a message handler that receives
 * MessageParameters: a character walks off while growing, a thief searches boxes, Randal walks to
 * a spot, and Randal searches boxes. Each handler stores the caller's callback in the shared
 * mvCallback field. It then starts a coroutine, a forced walk or a sprite animation whose
 * finishing method calls that callback. Because only one callback field exists, a new step should
 * start only after the previous one has reported completion, or the earlier callback is
 * overwritten.
 */
using UnityEngine;
using System.Collections;

public class CallejonMattCinematicas4 : MonoBehaviour
{
    public tk2dAnimatedSprite mVagabundoSale;
    /// <summary>
    /// Target point for mVagabundoSale; only its x and y steer the walk, since the z of the
    /// direction is zeroed each frame.
    /// </summary>
    public Vector3 mDestination = Vector3.zero;
    /// <summary>
    /// Walking speed in world units per second of Time.time.
    /// </summary>
    public float mSpeed = 50.0f;
    /// <summary>
    /// Growth of the sprite's x and y scale per second while it walks.
    /// </summary>
    public float mScaleSpeed = 5.0f;

    public tk2dAnimatedSprite mLadronCajas;
    public Vector3 mLadronCajasPosition = Vector3.zero;
    public Vector3 mLadronCajasScale = Vector3.one;

    public tk2dAnimatedSprite mRandalCajas;

    public Vector3 mRandalStart = Vector3.zero;

    /// <summary>
    /// Callback of the step now running; each finishing method copies it, clears the field and then
    /// invokes the copy.
    /// </summary>
    MultiplexedAnimation.Callback mvCallback;

    public void VagabundoSale(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        mVagabundoSale.gameObject.SetActive(true);
        mVagabundoSale.GetComponent<Renderer>().enabled = true;
        mVagabundoSale.Play();
        StartCoroutine("VagabundoAnda");
    }

    IEnumerator VagabundoAnda()
    {
        // Direction is taken in the xy plane only, so a difference in z between the sprite and
        // mDestination does not slow or tilt the walk.
        Vector3 direction = mDestination - mVagabundoSale.transform.position;
        direction.z = 0.0f;
        direction.Normalize();
        Vector3 startDirection = direction;
        Vector3 startPosition = mVagabundoSale.transform.position;
        float startTime = Time.time;
        float elapsedTime = 0.0f;
        Vector3 tmpScale = mVagabundoSale.transform.localScale;
        float startScale = tmpScale.x;
        SoundReference.Play("PasosVagabundo");
        // The loop ends on the first frame the sprite is past the target, when the fresh direction
        // points against the start one. Example: start (0,0), target (100,0), speed 50. At 2 s the
        // sprite sits on the target, the normalized zero vector gives a dot of 0 and the loop goes
        // on. The next frame puts it beyond, the dot becomes -1 and the loop exits.
        while (Vector3.Dot(direction, startDirection) >= 0.0f)
        {
            // Position comes from the elapsed time, not from per-frame steps, so frame rate does
            // not change the path. Scale grows alongside it: start 1 and mScaleSpeed 5 give 11
            // after 2 s.
            mVagabundoSale.transform.position = startPosition + startDirection * (mSpeed * elapsedTime);
            tmpScale.x = tmpScale.y = startScale + mScaleSpeed * elapsedTime;
            mVagabundoSale.transform.localScale = tmpScale;
            yield return null;
            elapsedTime = Time.time - startTime;
            direction = mDestination - mVagabundoSale.transform.position;
            direction.z = 0.0f;
            direction.Normalize();
        }
        SoundReference.Stop("PasosVagabundo");
        mVagabundoSale.gameObject.SetActive(false);
        // The field is cleared before the call, so a callback that starts another step here can
        // store its own callback without it being wiped afterwards.
        MultiplexedAnimation.Callback callback = mvCallback;
        mvCallback = null;
        callback();
    }

    public void BuscarAnillo(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        mLadronCajas.GetComponent<Renderer>().enabled = true;
        mLadronCajas.Play();
        // These delegates stay on the sprite after the step ends.
        mLadronCajas.animationCompleteDelegate = BuscarAnilloComplete;
        mLadronCajas.animationEventDelegate = BuscarAnilloEvents;
        // The thief's zone is placed at the configured x and y and pushed 1000 units further in z
        // while the animation plays. BuscarAnilloComplete subtracts the same 1000, so each call
        // here must be followed by exactly one completion.
        InteractiveZone lTmpZone = IZonesManager.GetIZonesManager().GetZone("Ladron_CallejonConvencion4");
        lTmpZone.transform.position = new Vector3(mLadronCajasPosition.x, mLadronCajasPosition.y
                                                , lTmpZone.transform.position.z + 1000.0f);
    }

    public void BuscarAnilloEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        // Events are ignored while the renderer is off, so the search sound plays only while the
        // thief is shown.
        if (!mLadronCajas.GetComponent<Renderer>().enabled)
        {
            return;
        }
        if (frame.eventInfo == "rebuscar")
        {
            SoundReference.Play("Ladron rebuscar cajas");
        }
    }

    public void BuscarAnilloComplete(tk2dAnimatedSprite sprite, int id)
    {
        InteractiveZone lTmpZone = IZonesManager.GetIZonesManager().GetZone("Ladron_CallejonConvencion4");
        lTmpZone.transform.position -= new Vector3(0.0f, 0.0f, 1000.0f);
        // The final scale comes from mLadronCajasScale; the position set in BuscarAnillo is kept
        // apart from the z restore.
        lTmpZone.transform.localScale = mLadronCajasScale;
        mLadronCajas.GetComponent<Renderer>().enabled = false;
        MultiplexedAnimation.Callback callback = mvCallback;
        mvCallback = null;
        callback();
    }

    public void RandalAndar(MessageInfo.MessageParameters parameters)
    {
        // The portal zone stays off during the forced walk and is switched back on in
        // RandalDestinationReached.
        IZonesManager.SetZoneStatus("portal_callejonconvencion_callematt_4", false);
        mvCallback = parameters.mCallback;
        InputManager.Lock(1);
        CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_RIGHT);
        CharacterController2D.GetCharacter().SetPosition(mRandalStart);
        // RandalDestinationReached runs when the walk ends, and its cancelled flag is not checked,
        // so a cancelled walk finishes the step the same way.
        CharacterController2D.GetCharacter().ForceDestination(new Vector3(-90.0f, -190.0f, 0.0f), false, false, RandalDestinationReached);
    }

    public void RandalDestinationReached(bool cancelled)
    {
        IZonesManager.SetZoneStatus("portal_callejonconvencion_callematt_4", true);
        MultiplexedAnimation.Callback callback = mvCallback;
        mvCallback = null;
        callback();
    }

    public void RandalRebuscar(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        mRandalCajas.GetComponent<Renderer>().enabled = true;
        mRandalCajas.Play();
        mRandalCajas.animationEventDelegate = RandalRebuscarEvent;
        mRandalCajas.animationCompleteDelegate = RandalRebuscarComplete;
        // The player character is hidden while mRandalCajas stands in for it, and
        // RandalRebuscarComplete shows it again.
        CharacterController2D.GetCharacter().SetVisiblity(false);
    }

    public void RandalRebuscarEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("rebuscar"))
        {
            SoundReference.Play("RebuscarCajas");
        }
    }

    public void RandalRebuscarComplete(tk2dAnimatedSprite sprite, int id)
    {
        mRandalCajas.GetComponent<Renderer>().enabled = false;
        CharacterController2D.GetCharacter().SetVisiblity(true);
        MultiplexedAnimation.Callback callback = mvCallback;
        mvCallback = null;
        callback();
    }

    private void OnDrawGizmosSelected()
    {
        // Draws 40-unit wire spheres at the walk target and, in yellow, at Randal's start point so
        // both can be placed in the editor.
        Gizmos.DrawWireSphere(mDestination, 40.0f);
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(mRandalStart, 40.0f);
    }
}
