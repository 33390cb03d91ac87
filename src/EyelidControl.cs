using UnityEngine;
using System.Collections;

/// <summary>
/// Eyelids of a face, each set by how closed it is, from 0 (open) to 1 (closed), which places it
/// between its open and closed local heights; Move* slides it there at a speed in units a second.
/// </summary>
public class EyelidControl : MonoBehaviour
{
	public Transform mTopEyelid;
	public Transform mBottomEyelid;
	public float mTopOpenY = 0.0f;
	public float mTopClosedY = -10.0f;
	public float mBottomOpenY = 0.0f;
	public float mBottomClosedY = 10.0f;

	public void Startup()
	{
	}

	public void SetTopEyelid(float closed)
	{
		StopCoroutine("MoveTop");
		SetHeight(mTopEyelid, Mathf.Lerp(mTopOpenY, mTopClosedY, closed));
	}

	public void SetBottomEyelid(float closed)
	{
		StopCoroutine("MoveBottom");
		SetHeight(mBottomEyelid, Mathf.Lerp(mBottomOpenY, mBottomClosedY, closed));
	}

	/// <summary>
	/// A speed of zero sets the eyelid at once.
	/// </summary>
	public void MoveTopEyelid(float closed, float speed)
	{
		if (speed <= 0.0f)
		{
			SetTopEyelid(closed);
			return;
		}

		StopCoroutine("MoveTop");
		StartCoroutine("MoveTop", new Vector2(Mathf.Lerp(mTopOpenY, mTopClosedY, closed), speed));
	}

	public void MoveBottomEyelid(float closed, float speed)
	{
		if (speed <= 0.0f)
		{
			SetBottomEyelid(closed);
			return;
		}

		StopCoroutine("MoveBottom");
		StartCoroutine("MoveBottom", new Vector2(Mathf.Lerp(mBottomOpenY, mBottomClosedY, closed), speed));
	}

	private IEnumerator MoveTop(Vector2 goal)
	{
		return Slide(mTopEyelid, goal.x, goal.y);
	}

	private IEnumerator MoveBottom(Vector2 goal)
	{
		return Slide(mBottomEyelid, goal.x, goal.y);
	}

	private IEnumerator Slide(Transform eyelid, float height, float speed)
	{
		if (eyelid == null)
		{
			yield break;
		}

		while (eyelid.localPosition.y != height)
		{
			SetHeight(eyelid, Mathf.MoveTowards(eyelid.localPosition.y, height, speed * Time.deltaTime));
			yield return null;
		}
	}

	private static void SetHeight(Transform eyelid, float height)
	{
		if (eyelid == null)
		{
			return;
		}

		Vector3 position = eyelid.localPosition;
		position.y = height;
		eyelid.localPosition = position;
	}
}
