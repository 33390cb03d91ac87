/*
 * Forwards a character's expression, voice and mouth sprite to the mouth and eyebrow parts among
 * its children, which Startup finds and starts along with the eyelids; before Startup, and for any
 * missing part, calls do nothing.
 */
using UnityEngine;

/// <summary>
/// Face of a character: the expression shown by mouth and eyebrows, the eyelids, and the voice
/// sent to the mouth.
/// </summary>
public class FacialExpression : MonoBehaviour
{
	/// <summary>
	/// Each value's number indexes EyebrowControl.mExpressionSprites, so reordering values changes
	/// which sprite shows.
	/// </summary>
	public enum Expressions
	{
		NEUTRO,
		CONTENTO,
		ENFADO,
		SORPRESA
	}

	public EyelidControl mEyelids;

	private MouthControl mvMouth;
	private EyebrowControl mvEyebrows;

	public void Startup()
	{
		mvMouth = GetComponentInChildren<MouthControl>();
		mvEyebrows = GetComponentInChildren<EyebrowControl>();
		// An eyelid control assigned in the inspector is kept; children are searched only when
		// none is set.
		if (mEyelids == null)
		{
			mEyelids = GetComponentInChildren<EyelidControl>();
		}

		if (mvMouth != null)
		{
			mvMouth.Startup();
		}

		if (mvEyebrows != null)
		{
			mvEyebrows.Startup();
		}

		if (mEyelids != null)
		{
			mEyelids.Startup();
		}
	}

	public void SetExpression(Expressions expression)
	{
		if (mvMouth != null)
		{
			mvMouth.SetExpression(expression);
		}

		if (mvEyebrows != null)
		{
			mvEyebrows.SetExpression(expression);
		}
	}

	public void SendMouthAudio(AudioClipInterface clip)
	{
		if (mvMouth != null)
		{
			mvMouth.PlaySound(clip, null);
		}
	}

	public void SetMouthSprite(string spriteName)
	{
		if (mvMouth != null)
		{
			mvMouth.SetSprite(spriteName);
		}
	}
}
