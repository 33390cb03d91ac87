using UnityEngine;
using System.Collections;

/// <summary>
/// Object moved by keyframes at mFPS: each keyframe is a local offset (x, y) from where the object
/// rests and its z rotation in degrees. Play runs them once and calls back at the end.
/// </summary>
public class KeyableElement : MonoBehaviour
{
	public Vector3[] mAnimationKF;
	public float mFPS = 12.0f;

	private bool mvIsPlaying = false;
	private bool mvRestKnown = false;
	private Vector3 mvRestPosition;
	private Vector3 mvRestRotation;
	private MultiplexedAnimation.Callback mvCallback;

	public bool IsPlaying
	{
		get { return mvIsPlaying; }
	}

	public void Play(MultiplexedAnimation.Callback callback)
	{
		if (!mvRestKnown)
		{
			mvRestPosition = transform.localPosition;
			mvRestRotation = transform.localRotation.eulerAngles;
			mvRestKnown = true;
		}

		mvCallback = callback;
		mvIsPlaying = true;
		StopCoroutine("PlayKeyframes");
		StartCoroutine("PlayKeyframes");
	}

	private IEnumerator PlayKeyframes()
	{
		int length = mAnimationKF == null ? 0 : mAnimationKF.Length;
		float start = Time.time;
		int frame = 0;

		while (frame < length)
		{
			Apply(mAnimationKF[frame]);
			yield return null;
			frame = (int)((Time.time - start) * mFPS);
		}

		mvIsPlaying = false;

		MultiplexedAnimation.Callback callback = mvCallback;
		mvCallback = null;
		if (callback != null)
		{
			callback();
		}
	}

	private void Apply(Vector3 keyframe)
	{
		transform.localPosition = new Vector3(mvRestPosition.x + keyframe.x, mvRestPosition.y + keyframe.y, mvRestPosition.z);
		transform.localRotation = Quaternion.Euler(mvRestRotation.x, mvRestRotation.y, keyframe.z);
	}
}
