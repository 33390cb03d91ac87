using UnityEngine;

/// <summary>
/// Matt taking his beer: plays the clip of the sprite on this object and calls back when it ends.
/// </summary>
public class MattCogeBirras : MonoBehaviour
{
	private tk2dAnimatedSprite mvSprite;
	private MultiplexedAnimation.Callback mvCallback;

	void Awake()
	{
		mvSprite = GetComponent<tk2dAnimatedSprite>();
	}

	/// <summary>
	/// callback may be null.
	/// </summary>
	public void Play(MultiplexedAnimation.Callback callback)
	{
		mvCallback = callback;
		GetComponent<Renderer>().enabled = true;
		mvSprite.animationCompleteDelegate = CompleteDelegate;
		mvSprite.Play();
	}

	public void CompleteDelegate(tk2dAnimatedSprite sprite, int id)
	{
		mvSprite.animationCompleteDelegate = null;
		if(mvCallback != null)
		{
			mvCallback();
		}
	}
}
