using UnityEngine;

/// <summary>
/// Head of a cinematic puppet: shown or hidden (with its children or not) and swayed, its z
/// rotation going back and forth between two angles at a speed in degrees a second.
/// </summary>
public class HeadController : MonoBehaviour
{
	private bool mvSway = false;
	private float mvMinAngle;
	private float mvMaxAngle;
	private float mvSpeed;
	private float mvAngle;
	private bool mvRising = true;

	public void Startup()
	{
	}

	public void SetRenderStatus(bool status, bool children)
	{
		if (GetComponent<Renderer>() != null)
		{
			GetComponent<Renderer>().enabled = status;
		}

		if (!children)
		{
			return;
		}

		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = status;
		}
	}

	/// <summary>
	/// Randomly starts somewhere in the range instead of at the first angle.
	/// </summary>
	public void StartSway(float minAngle, float maxAngle, float speed, bool randomly)
	{
		mvMinAngle = Mathf.Min(minAngle, maxAngle);
		mvMaxAngle = Mathf.Max(minAngle, maxAngle);
		mvSpeed = speed;
		mvAngle = randomly ? Random.Range(mvMinAngle, mvMaxAngle) : minAngle;
		mvRising = minAngle <= maxAngle;
		mvSway = true;
		ApplyAngle();
	}

	void Update()
	{
		if (!mvSway)
		{
			return;
		}

		float goal = mvRising ? mvMaxAngle : mvMinAngle;
		mvAngle = Mathf.MoveTowards(mvAngle, goal, mvSpeed * Time.deltaTime);
		if (mvAngle == goal)
		{
			mvRising = !mvRising;
		}

		ApplyAngle();
	}

	private void ApplyAngle()
	{
		Vector3 rotation = transform.localRotation.eulerAngles;
		transform.localRotation = Quaternion.Euler(rotation.x, rotation.y, mvAngle);
	}
}
