using UnityEngine;

/// <summary>
/// Plays every KeyableElement under it together and calls back once all of them have ended.
/// </summary>
public class KeyableController : MonoBehaviour
{
	private int mvPending = 0;
	private MultiplexedAnimation.Callback mvCallback;

	public void Play(MultiplexedAnimation.Callback callback)
	{
		KeyableElement[] elements = GetComponentsInChildren<KeyableElement>();

		mvCallback = callback;
		mvPending = elements.Length;

		if (elements.Length == 0)
		{
			Finish();
			return;
		}

		for (int i = 0; i < elements.Length; i++)
		{
			elements[i].Play(ElementEnded);
		}
	}

	private void ElementEnded()
	{
		mvPending--;
		if (mvPending == 0)
		{
			Finish();
		}
	}

	private void Finish()
	{
		MultiplexedAnimation.Callback callback = mvCallback;
		mvCallback = null;
		if (callback != null)
		{
			callback();
		}
	}
}
