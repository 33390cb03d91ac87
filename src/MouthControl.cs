using UnityEngine;
using System.Collections;

/// <summary>
/// Lip-synced mouth: while a voice clip plays on the mouth's AudioSource, the mouth changes among
/// the sprites of mAnimations every mMouthChangeTime seconds, then closes (mAnimations[mClosedMouth])
/// and calls back. It also plays named clips and shows single sprites.
/// </summary>
public class MouthControl : MonoBehaviour
{
	public delegate void EndCallback();

	public string[] mAnimations;
	public int mClosedMouth = 0;
	public float mMouthChangeTime = 0.1f;
	/// <summary>
	/// Closed mouth sprite per expression (indexed by FacialExpression.Expressions); empty keeps
	/// mAnimations[mClosedMouth].
	/// </summary>
	public string[] mExpressionMouths;

	private tk2dAnimatedSprite mvSprite;
	private EndCallback mvCallback;
	private FacialExpression.Expressions mvExpression = FacialExpression.Expressions.NEUTRO;

	public void Startup()
	{
		mvSprite = GetComponent<tk2dAnimatedSprite>();
	}

	/// <summary>
	/// Plays the clip at voice volume and moves the mouth for the clip's length.
	/// </summary>
	public void PlaySound(AudioClipInterface clip, EndCallback callback)
	{
		StopCoroutine("LipSync");
		mvCallback = callback;

		clip.Play(GetComponent<AudioSource>(), SoundReference.GetVolume(SoundReference.SourceType.VOICE));
		StartCoroutine("LipSync", clip.GetLength());
	}

	private IEnumerator LipSync(float length)
	{
		float end = Time.time + length;
		int last = -1;

		while (Time.time < end)
		{
			if (mAnimations != null && mAnimations.Length > 1)
			{
				int next = Random.Range(0, mAnimations.Length);
				if (next == mClosedMouth || next == last)
				{
					next = (next + 1) % mAnimations.Length;
				}
				last = next;
				SetSprite(mAnimations[next]);
			}

			yield return new WaitForSeconds(mMouthChangeTime);
		}

		CloseMouth();

		EndCallback callback = mvCallback;
		mvCallback = null;
		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Stops speaking at once: the voice stops, the mouth closes and no callback runs.
	/// </summary>
	public void Cancel()
	{
		StopCoroutine("LipSync");
		mvCallback = null;

		AudioSource source = GetComponent<AudioSource>();
		if (source != null)
		{
			source.Stop();
		}

		CloseMouth();
	}

	public void SetExpression(FacialExpression.Expressions expression)
	{
		mvExpression = expression;
	}

	public void PlayAnimation(string clipName, tk2dAnimatedSprite.AnimationCompleteDelegate callback)
	{
		StopCoroutine("LipSync");
		GetSprite().animationCompleteDelegate = callback;
		GetSprite().Play(clipName);
	}

	public void SetSprite(string spriteName)
	{
		GetSprite().SetSprite(spriteName);
	}

	private void CloseMouth()
	{
		int expression = (int)mvExpression;
		if (mExpressionMouths != null && expression < mExpressionMouths.Length && mExpressionMouths[expression].Length > 0)
		{
			SetSprite(mExpressionMouths[expression]);
		}
		else if (mAnimations != null && mClosedMouth >= 0 && mClosedMouth < mAnimations.Length)
		{
			SetSprite(mAnimations[mClosedMouth]);
		}
	}

	private tk2dAnimatedSprite GetSprite()
	{
		if (mvSprite == null)
		{
			mvSprite = GetComponent<tk2dAnimatedSprite>();
		}
		return mvSprite;
	}
}
