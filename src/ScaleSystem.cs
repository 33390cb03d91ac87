using UnityEngine;

/// <summary>
/// Scale of a character for a position: linear in y between a near point (low on screen) and a far
/// point (high on screen), held at the end values beyond them.
/// </summary>
public class ScaleSystem : MonoBehaviour
{
	public float mNearY = -300.0f;
	public float mNearScale = 1.0f;
	public float mFarY = 0.0f;
	public float mFarScale = 0.5f;

	public float GetScaleAt(Vector3 position)
	{
		if (mFarY == mNearY)
		{
			return mNearScale;
		}

		float t = Mathf.Clamp01((position.y - mNearY) / (mFarY - mNearY));
		return mNearScale + (mFarScale - mNearScale) * t;
	}
}
