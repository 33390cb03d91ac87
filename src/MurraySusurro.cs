/*
 * Moves a whispering character through one of three scripted moves, chosen by a numeric message
 * parameter, then calls back. Run stores the callback and starts RunCoroutine. Mode 0 walks
 * backwards to mDestination and plays the whisper; mode 1 turns and walks forwards to
 * mSecondDestination; mode 2 walks backwards to mThirdDestination and plays the stop clip. Each
 * walk rescales the character from the scene's ScaleSystem at its current spot, and walking speed
 * grows with that scale.
 */
using UnityEngine;
using System.Collections;

public class MurraySusurro : MonoBehaviour {
    
    public tk2dAnimatedSprite mMurraySusurro;
    
    protected MultiplexedAnimation.Callback mpCallback;

    public Vector3 mDestination = new Vector3(-259.7907f, -373.3171f, 106.653f);
    public Vector3 mSecondDestination = new Vector3(-602.1176f, -1163.638f, 106.653f);
    public Vector3 mThirdDestination = new Vector3(453.0f, -207.0f, 106.0f);

    public float mTargetScale = 0.60552130f;
    public float mScaleCorrectionFactor = 0.5f;
    public float mScaleSpeed = 1f;
    public float mSpeed = 10f;

    public string mWalkForward = "MurrayAndaF";
    public Vector3 mForwardOffset = Vector3.zero;
    public string mWalkBackwards = "MurrayAndaE";
    public Vector3 mBackwardsOffset = Vector3.zero;

    public string mTurn = "MurrayVuelta";
    public string mWhispers = "MurraySusurro";

    public string mStopBackwards = "MurrayParaEspaldas";

    public void Run(MessageInfo.MessageParameters parameters)
    {
        mpCallback = parameters.mCallback;
		// With no usable first parameter the coroutine never starts and the stored callback is
		// never invoked. Text that is not an integer makes int.Parse throw here.
		if (parameters.mParameters != null && parameters.mParameters.Length > 0 && parameters.mParameters[0] != null)
        {
			StartCoroutine("RunCoroutine", int.Parse (parameters.mParameters [0]));
        }
    }

	IEnumerator RunCoroutine(int mode)
    {
        // The backwards offset is applied before every mode, so the walk starts from the shifted
        // position even in modes 1 and 2.
        transform.position += mBackwardsOffset;

        Vector3 position = transform.position;
        Vector3 offsettedDestination = mDestination + mBackwardsOffset;
        float scale = transform.localScale.x;

        ScaleSystem ss = FindObjectOfType(typeof(ScaleSystem)) as ScaleSystem;
        Vector3 direction = (offsettedDestination - position).normalized;

		float currentDistance = 0;
		float lastDistance = float.MaxValue;
		if(mode==0)
		{
            SoundReference.Play("pasosMurray");
			mMurraySusurro.Play(mWalkBackwards);
			currentDistance = (position - offsettedDestination).sqrMagnitude;

			while (currentDistance > 0.1f && currentDistance < lastDistance)
			{
                // Speed is multiplied by the current scale, so with mSpeed at 10 a character drawn
                // at scale 0.3 moves 3 units per second.
                position += direction * mSpeed * scale * Time.deltaTime;

                transform.position = position;
                // The value from ScaleSystem is multiplied by mScaleCorrectionFactor (0.5 by
                // default), so 0.6 there gives 0.3 here.
                scale = ss.GetScaleAt(position) * mScaleCorrectionFactor;
                transform.localScale = new Vector3(scale, scale, 1f);

				yield return null;

				lastDistance = currentDistance;
				currentDistance = (position - offsettedDestination).sqrMagnitude;
			}

            SoundReference.Stop("pasosMurray");
            // Removing the offset again leaves the transform exactly at mDestination for the
            // whisper clip.
            transform.position = offsettedDestination - mBackwardsOffset;

			SoundReference.Play ("SUSURRO");
			mMurraySusurro.Play(mWhispers);

			while(mMurraySusurro.Playing)
			{
				yield return null;
			}
		}
		else if(mode==1)
		{
			offsettedDestination = mSecondDestination + mForwardOffset;
			direction = (offsettedDestination - position).normalized;

			// The turn clip finishes before any movement starts.
			mMurraySusurro.Play(mTurn);

			while(mMurraySusurro.Playing)
			{
				yield return null;
			}

            SoundReference.Play("pasosMurray");
            mMurraySusurro.Play(mWalkForward);
			currentDistance = (position - offsettedDestination).sqrMagnitude;

			while (currentDistance > 0.1f && currentDistance < lastDistance)
			{
                position += direction.normalized * mSpeed * scale * Time.deltaTime;

                transform.position = position;
                scale = ss.GetScaleAt(position) * mScaleCorrectionFactor;
                transform.localScale = new Vector3(scale, scale, 1f);

				yield return null;

				lastDistance = currentDistance;
				currentDistance = (position - offsettedDestination).sqrMagnitude;
			}

            SoundReference.Stop("pasosMurray");
			// Unlike mode 0, the forward offset stays in the final position.
			transform.position = offsettedDestination;
		}
		else if(mode==2)
		{
            SoundReference.Play("pasosMurray");
			mMurraySusurro.Play(mWalkBackwards);
			offsettedDestination = mThirdDestination;
			direction = (offsettedDestination - position).normalized;
			currentDistance = (position - offsettedDestination).sqrMagnitude;

			while (currentDistance > 0.1f && currentDistance < lastDistance)
			{
                position += direction * mSpeed * scale * Time.deltaTime;

                transform.position = position;
                scale = ss.GetScaleAt(position) * mScaleCorrectionFactor;
                transform.localScale = new Vector3(scale, scale, 1f);

				yield return null;

				lastDistance = currentDistance;
				currentDistance = (position - offsettedDestination).sqrMagnitude;
			}

            SoundReference.Stop("pasosMurray");
            mMurraySusurro.Play(mStopBackwards);
			transform.position = offsettedDestination;

			while(mMurraySusurro.Playing)
			{
				yield return null;
			}
		}

		// Any mode other than 0, 1 or 2 skips straight here and still fires the callback after one
		// frame.
		yield return null;

		if(mpCallback != null)
		{
			mpCallback.Invoke();
		}
    }
}
