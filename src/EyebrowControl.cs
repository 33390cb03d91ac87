using UnityEngine;

/// <summary>
/// Eyebrows of a face: a named clip, or the sprite of an expression (indexed by
/// FacialExpression.Expressions).
/// </summary>
public class EyebrowControl : MonoBehaviour
{
	public string[] mExpressionSprites;

	private tk2dAnimatedSprite mvSprite;

	public void Startup()
	{
		mvSprite = GetComponent<tk2dAnimatedSprite>();
	}

	public void Play(string clipName)
	{
		GetSprite().Play(clipName);
	}

	public void SetExpression(FacialExpression.Expressions expression)
	{
		int index = (int)expression;
		if (mExpressionSprites == null || index >= mExpressionSprites.Length || mExpressionSprites[index].Length == 0)
		{
			return;
		}

		GetSprite().SetSprite(mExpressionSprites[index]);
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
