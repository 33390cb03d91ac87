using UnityEngine;
using System.Collections;

/// <summary>
/// Carries the name of the door the player comes in by across a level load, for a level change
/// that no portal started. It outlives the load; once the new level has started, the player is put
/// at the go-to point of the zone object named mName (when it has one), and the setter goes away.
/// </summary>
public class LastDoorSetter : MonoBehaviour
{
	public string mName = string.Empty;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	private void OnLevelWasLoaded(int level)
	{
		// The empty scene between two levels is not the destination.
		if(Application.loadedLevelName == "emptyLevel")
		{
			return;
		}
		StartCoroutine("SetDoor");
	}

	/// <summary>
	/// Waits one frame so the new level's objects, the player among them, have started.
	/// </summary>
	private IEnumerator SetDoor()
	{
		yield return null;

		GameObject lDoorObject = GameObject.Find(mName);
		InteractiveZone lDoor = lDoorObject != null ? lDoorObject.GetComponent<InteractiveZone>() : null;
		CharacterController2D lCharacter = CharacterController2D.GetCharacter();
		// The z of a go-to point is its radius, not a depth; a zero point means none.
		if(lDoor != null && lCharacter != null && (lDoor.mGoToPickPosition.x != 0.0f || lDoor.mGoToPickPosition.y != 0.0f))
		{
			lCharacter.SetPosition(new Vector3(lDoor.mGoToPickPosition.x, lDoor.mGoToPickPosition.y, lCharacter.transform.position.z));
		}
		Destroy(gameObject);
	}
}
