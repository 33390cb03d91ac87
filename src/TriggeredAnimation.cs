using UnityEngine;

/// <summary>
/// Animation shown when an item trigger fires: the object and its children appear, the clip of
/// its animated sprite plays once and the object hides again when the clip ends (after mDuration
/// seconds when it has no animated sprite).
/// </summary>
public class TriggeredAnimation : MonoBehaviour
{
	public string mClipName = string.Empty;
	public float mDuration = 1.0f;

	public void Play()
	{
		SetRenderers(true);

		tk2dAnimatedSprite sprite = GetComponentInChildren<tk2dAnimatedSprite>();
		if (sprite == null)
		{
			CancelInvoke("Hide");
			Invoke("Hide", mDuration);
			return;
		}

		sprite.animationCompleteDelegate = AnimationComplete;
		if (mClipName.Length > 0)
		{
			sprite.Play(mClipName);
		}
		else
		{
			sprite.Play();
		}
	}

	private void AnimationComplete(tk2dAnimatedSprite sprite, int clipId)
	{
		sprite.animationCompleteDelegate = null;
		Hide();
	}

	private void Hide()
	{
		SetRenderers(false);
	}

	private void SetRenderers(bool visible)
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = visible;
		}
	}
}
