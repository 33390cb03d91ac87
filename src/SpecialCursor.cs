using UnityEngine;

/// <summary>
/// The menu's cursor: CursorMenu moves it to the pointer every frame and tells it when a button
/// is under it.
/// </summary>
public class SpecialCursor : MonoBehaviour
{
	private bool mvHover = false;

	/// <summary>
	/// Follows the pointer through the camera it hangs from, or the main camera.
	/// </summary>
	public void CustomUpdate()
	{
		Camera lCamera = GetComponentInParent<Camera>();
		if (lCamera == null)
		{
			lCamera = Camera.main;
		}
		if (lCamera == null)
		{
			return;
		}

		Vector3 lPosition = lCamera.ScreenToWorldPoint(InputManager.GetMousePosition3());
		lPosition.z = transform.position.z;
		transform.position = lPosition;
	}

	public void SetHover(bool hover)
	{
		mvHover = hover;
	}
}
