using UnityEngine;

/// <summary>
/// Idle animation of an NPC that can't talk while it plays: switched off, the idle sprite is
/// hidden and the talking body (mTalkObject) shown, and the NPC is ready to talk; switched on, the
/// idle clip plays again. Visibility applies to whichever of the two is in use.
/// </summary>
public class NPCIdleControl : MonoBehaviour
{
	public tk2dAnimatedSprite mIdleSprite;
	public string mIdleAnimation = string.Empty;
	public GameObject mTalkObject;

	private bool mvOff = false;
	private bool mvVisible = true;

	public void Startup()
	{
		if (mIdleSprite == null)
		{
			mIdleSprite = GetComponent<tk2dAnimatedSprite>();
		}

		Apply();
	}

	public bool IsReady()
	{
		return mvOff;
	}

	public void SwitchOff()
	{
		mvOff = true;
		Apply();
	}

	public void SwitchOn()
	{
		mvOff = false;
		Apply();
	}

	public void SetVisibility(bool visible)
	{
		mvVisible = visible;
		Apply();
	}

	private void Apply()
	{
		if (mIdleSprite != null)
		{
			mIdleSprite.GetComponent<Renderer>().enabled = mvVisible && !mvOff;
			if (mvVisible && !mvOff && mIdleAnimation.Length > 0 &&
				(mIdleSprite.CurrentClip == null || mIdleSprite.CurrentClip.name != mIdleAnimation || !mIdleSprite.Playing))
			{
				mIdleSprite.Play(mIdleAnimation);
			}
		}

		if (mTalkObject != null)
		{
			mTalkObject.SetActive(mvVisible && mvOff);
		}
	}
}
