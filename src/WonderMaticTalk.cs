using UnityEngine;
using System.Collections;

/// <summary>
/// The WonderMatic seller's sales talk: once started it says mPhrases in turn, then waits a random
/// pause (x = minimum, y = maximum seconds) and starts over, until the object goes away.
/// </summary>
public class WonderMaticTalk : MonoBehaviour
{
	public long[] mPhrases;
	public Vector2 mRandomWaitRange = new Vector2(2.0f, 4.0f);

	private AudioSource mvAudioSource;
	private int mvLastTextUI = -1;

	/// <summary>
	/// The first phrase comes after firstWait seconds; a talk already running starts over.
	/// </summary>
	public void StartTalk(float firstWait)
	{
		StopCoroutine("Talk");
		StartCoroutine("Talk", firstWait);
	}

	private IEnumerator Talk(float firstWait)
	{
		yield return new WaitForSeconds(firstWait);

		Vector2 phraseParams = Vector2.zero;
		while(true)
		{
			for(int i = 0; i < mPhrases.Length; i++)
			{
				if(mvLastTextUI != -1)
				{
					TextUI.sInstance.SetStatusSingle(false, mvLastTextUI, false);
				}
				if(mvAudioSource != null)
				{
					mvAudioSource.Stop();
				}

				// x is the text UI id and y the phrase duration in seconds.
				phraseParams = DialogAction.ShowPhrase(mPhrases[i], true, true, ref mvAudioSource, null, false, false, false, true, 0.1f);
				mvLastTextUI = (int)phraseParams.x;

				yield return new WaitForSeconds(phraseParams.y);
			}

			yield return new WaitForSeconds(Random.Range(mRandomWaitRange.x, mRandomWaitRange.y));
		}
	}
}
