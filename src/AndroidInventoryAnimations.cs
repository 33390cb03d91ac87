/*
 * Plays frame-by-frame UI animations at 24 frames per second by enabling one child object at a
 * time from Transform arrays and disabling the rest. Each public method stores the end callback in
 * the shared mvCallback field and starts a coroutine by name. That coroutine turns elapsed time
 * into a frame index, applies it once per update, and stops once the index runs past the last
 * frame. The inventory-to-hints transition also switches which background pages are visible, while
 * the page flips change only their own frames.
 */
using System.Collections;
using UnityEngine;

public class AndroidInventoryAnimations : MonoBehaviour
{
	/// <summary>
	/// Coroutines are started by their method name as a string, so renaming any private iterator
	/// breaks its StartCoroutine call without a compile error.
	/// </summary>
	public void FromInventoryToHints(AndroidInventoryAnimations.AnimationEndCallback callback)
	{
		this.mvCallback = callback;
		base.StartCoroutine("InvToHints");
	}

	private IEnumerator InvToHints()
	{
		float startTime = Time.time;
		int length = this.mTransitionFrames.Length;
		int currentFrame = 0;
		while (currentFrame < length)
		{
			// The index is elapsed seconds times 24, truncated, so 0.3 s gives frame 7, and frames
			// can be skipped on slow updates. With 8 frames the loop exits only after
			// SetTransitionFrame(8) runs, and that call hides every frame and brings in the hints
			// background.
			currentFrame = (int)((Time.time - startTime) * 24f);
			this.SetTransitionFrame(currentFrame);
			yield return null;
		}
		this.ShowHintsBackground();
		if (this.mvCallback != null)
		{
			// The callback is cleared before it runs, so each animation fires its callback at most
			// once.
			AndroidInventoryAnimations.AnimationEndCallback callback = this.mvCallback;
			this.mvCallback = null;
			callback();
		}
		yield break;
	}

	public void FromHintsToInventory(AndroidInventoryAnimations.AnimationEndCallback callback)
	{
		this.mvCallback = callback;
		base.StartCoroutine("HintsToInv");
	}

	private IEnumerator HintsToInv()
	{
		float startTime = Time.time;
		int length = this.mTransitionFrames.Length;
		int currentFrame = this.mTransitionFrames.Length;
		while (currentFrame >= 0)
		{
			// The index counts down from the array length: with 8 frames, 0.1 s gives 8 - 2 = 6.
			// The loop exits only after a negative index is applied, which hides every frame and
			// brings back the inventory background.
			currentFrame = length - (int)((Time.time - startTime) * 24f);
			this.SetTransitionFrame(currentFrame);
			yield return null;
		}
		this.HideHintsBackground();
		if (this.mvCallback != null)
		{
			AndroidInventoryAnimations.AnimationEndCallback callback = this.mvCallback;
			this.mvCallback = null;
			callback();
		}
		yield break;
	}

	public void HintsPageFlipRight(AndroidInventoryAnimations.AnimationEndCallback callback)
	{
		this.mvCallback = callback;
		base.StartCoroutine("HintsFlipR");
	}

	/// <summary>
	/// The final out-of-range index leaves every flip frame hidden, and the backgrounds are left as
	/// they were.
	/// </summary>
	private IEnumerator HintsFlipR()
	{
		float startTime = Time.time;
		int length = this.mHintsPageFlip.Length;
		int currentFrame = 0;
		while (currentFrame < length)
		{
			currentFrame = (int)((Time.time - startTime) * 24f);
			this.SetHintsFrame(currentFrame);
			yield return null;
		}
		if (this.mvCallback != null)
		{
			AndroidInventoryAnimations.AnimationEndCallback callback = this.mvCallback;
			this.mvCallback = null;
			callback();
		}
		yield break;
	}

	public void HintsPageFlipLeft(AndroidInventoryAnimations.AnimationEndCallback callback)
	{
		this.mvCallback = callback;
		base.StartCoroutine("HintsFlipL");
	}

	private IEnumerator HintsFlipL()
	{
		float startTime = Time.time;
		int length = this.mHintsPageFlip.Length;
		int currentFrame = this.mHintsPageFlip.Length;
		while (currentFrame >= 0)
		{
			currentFrame = length - (int)((Time.time - startTime) * 24f);
			this.SetHintsFrame(currentFrame);
			yield return null;
		}
		if (this.mvCallback != null)
		{
			AndroidInventoryAnimations.AnimationEndCallback callback = this.mvCallback;
			this.mvCallback = null;
			callback();
		}
		yield break;
	}

	public void InventoryPageFlipRight(AndroidInventoryAnimations.AnimationEndCallback callback)
	{
		this.mvCallback = callback;
		base.StartCoroutine("InvToRight");
	}

	private IEnumerator InvToRight()
	{
		float startTime = Time.time;
		int length = this.mInventoryPageFlip.Length;
		int currentFrame = 0;
		while (currentFrame < length)
		{
			currentFrame = (int)((Time.time - startTime) * 24f);
			this.SetInventoryFrame(currentFrame);
			yield return null;
		}
		if (this.mvCallback != null)
		{
			AndroidInventoryAnimations.AnimationEndCallback callback = this.mvCallback;
			this.mvCallback = null;
			callback();
		}
		yield break;
	}

	public void InventoryPageFlipLeft(AndroidInventoryAnimations.AnimationEndCallback callback)
	{
		this.mvCallback = callback;
		base.StartCoroutine("InvToLeft");
	}

	private IEnumerator InvToLeft()
	{
		float startTime = Time.time;
		int length = this.mInventoryPageFlip.Length;
		int currentFrame = this.mInventoryPageFlip.Length;
		while (currentFrame >= 0)
		{
			currentFrame = length - (int)((Time.time - startTime) * 24f);
			this.SetInventoryFrame(currentFrame);
			yield return null;
		}
		if (this.mvCallback != null)
		{
			AndroidInventoryAnimations.AnimationEndCallback callback = this.mvCallback;
			this.mvCallback = null;
			callback();
		}
		yield break;
	}

	public void SetInventoryFrame(int index)
	{
		// An index outside the array matches no frame, so every frame stays hidden; the flip
		// coroutines end this way.
		for (int i = this.mInventoryPageFlip.Length - 1; i >= 0; i--)
		{
			this.mInventoryPageFlip[i].gameObject.SetActive(false);
			if (i == index)
			{
				this.mInventoryPageFlip[i].gameObject.SetActive(true);
			}
		}
	}

	public void SetTransitionFrame(int index)
	{
		bool frameFound = false;
		for (int i = this.mTransitionFrames.Length - 1; i >= 0; i--)
		{
			this.mTransitionFrames[i].gameObject.SetActive(false);
			if (i == index)
			{
				frameFound = true;
				this.mTransitionFrames[i].gameObject.SetActive(true);
			}
		}
		// No frame matched, so the index has run off one end. Below zero means the reverse
		// transition has finished and the inventory pages return; at or past the length means the
		// hints pages take over.
		if (!frameFound)
		{
			if (index < 0)
			{
				this.ShowInventoryBackground();
				this.HideHintsBackground();
			}
			else
			{
				this.ShowHintsBackground();
				this.HideInventoryBackground();
			}
		}
		else if (index < 2)
		{
			// Frames 0 and 1 show both inventory pages, frames 2 to 4 show hints page 1 over
			// inventory page 0, and later frames show hints page 1 alone. This needs at least two
			// entries in mHintsPages and in mInventoryPages.
			this.mHintsPages[1].gameObject.SetActive(false);
			this.mInventoryPages[0].gameObject.SetActive(true);
			this.mHintsPages[0].gameObject.SetActive(false);
			this.mInventoryPages[1].gameObject.SetActive(true);
		}
		else if (index >= 2 && index <= 4)
		{
			this.mHintsPages[1].gameObject.SetActive(true);
			this.mInventoryPages[0].gameObject.SetActive(true);
			this.mHintsPages[0].gameObject.SetActive(false);
			this.mInventoryPages[1].gameObject.SetActive(false);
		}
		else
		{
			this.mHintsPages[1].gameObject.SetActive(true);
			this.mInventoryPages[0].gameObject.SetActive(false);
			this.mHintsPages[0].gameObject.SetActive(false);
			this.mInventoryPages[1].gameObject.SetActive(false);
		}
	}

	public void SetHintsFrame(int index)
	{
		for (int i = this.mHintsPageFlip.Length - 1; i >= 0; i--)
		{
			this.mHintsPageFlip[i].gameObject.SetActive(false);
			if (i == index)
			{
				this.mHintsPageFlip[i].gameObject.SetActive(true);
			}
		}
	}

	public void ShowInventoryBackground()
	{
		this.mInventoryPages[0].gameObject.SetActive(true);
		this.mInventoryPages[1].gameObject.SetActive(true);
	}

	public void HideInventoryBackground()
	{
		this.mInventoryPages[0].gameObject.SetActive(false);
		this.mInventoryPages[1].gameObject.SetActive(false);
	}

	public void Scale(float scale)
	{
		// Only the first inventory page is scaled, and the factor multiplies the current scale, so
		// the calls compound: two calls with 2 give four times the size.
		this.mInventoryPages[0].localScale *= scale;
	}

	public void ShowHintsBackground()
	{
		this.mHintsPages[0].gameObject.SetActive(true);
		this.mHintsPages[1].gameObject.SetActive(true);
	}

	public void HideHintsBackground()
	{
		this.mHintsPages[0].gameObject.SetActive(false);
		this.mHintsPages[1].gameObject.SetActive(false);
	}

	/// <summary>
	/// The coroutines use the literal 24 rather than this constant, so changing the constant alone
	/// leaves their speed unchanged.
	/// </summary>
	public const float kFPS = 24f;

	public Transform[] mTransitionFrames;

	public Transform[] mHintsPageFlip;

	public Transform[] mInventoryPageFlip;

	public Transform[] mInventoryPages;

	public Transform[] mHintsPages;

	/// <summary>
	/// All six animations share this one slot. Starting another animation before the first ends
	/// replaces the pending callback, and whichever coroutine finishes first invokes it.
	/// </summary>
	private AndroidInventoryAnimations.AnimationEndCallback mvCallback;

	public delegate void AnimationEndCallback();
}
