using UnityEngine;

/// <summary>
/// Background plane of a level; the camera keeps inside its bounds.
/// </summary>
public class BackgroundImage : MonoBehaviour
{
	public Bounds GetPlaneBounds()
	{
		return GetComponent<Renderer>().bounds;
	}
}
