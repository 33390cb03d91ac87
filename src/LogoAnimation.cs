using UnityEngine;
using System.Collections;

/// <summary>
/// The game logo's animation: Execute plays it for mDuration seconds and then calls back once.
/// CancelExecution skips it: the animation stops and the callback comes at once, so whoever waits
/// on the logo carries on.
/// </summary>
public class LogoAnimation : MonoBehaviour
{
	public delegate void Callback();

	public float mDuration = 3.0f;

	protected Callback mvCallback = null;

	public void Execute(Callback callback)
	{
		mvCallback = callback;
		StopCoroutine("PlayLogo");
		StartCoroutine("PlayLogo");
	}

	public void CancelExecution()
	{
		StopCoroutine("PlayLogo");
		Finish();
	}

	IEnumerator PlayLogo()
	{
		yield return new WaitForSeconds(mDuration);
		Finish();
	}

	protected void Finish()
	{
		Callback lCallback = mvCallback;
		mvCallback = null;
		if (lCallback != null)
		{
			lCallback();
		}
	}
}
