using UnityEngine;

/// <summary>
/// The ladder that falls in the duck-hook scene: Play runs the fall clip of the sprite on this
/// object; SetExecuted shows its last frame at once, for loads after the fall.
/// </summary>
public class LadderFreeFall : MonoBehaviour
{
	private tk2dAnimatedSprite mvSprite;

	void Awake()
	{
		mvSprite = GetComponent<tk2dAnimatedSprite>();
	}

	public void Play()
	{
		mvSprite.Play();
	}

	public void SetExecuted()
	{
		tk2dSpriteAnimationClip lClip = mvSprite.anim.clips[mvSprite.clipId];
		mvSprite.Stop();
		mvSprite.SetFrame(lClip.frames.Length - 1);
	}
}
