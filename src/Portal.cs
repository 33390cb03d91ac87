using UnityEngine;

/// <summary>
/// Door or exit zone. The portal whose events run is remembered as the last one used, so the
/// level change that follows plays its open and close sounds; mCursorRotation turns its aid
/// marker.
/// </summary>
public class Portal : InteractiveZone
{
	public static Portal sLastUsedPortal = null;

	public AudioClip mOpenSound;
	public AudioClip mCloseSound;
	public float mCursorRotation = 0.0f;

	public override bool LeftClickDown(IEvent.EventMode eventMode = IEvent.EventMode.NORMAL)
	{
		// Set before the events run, since a level change they start reads it straight away.
		Portal previous = sLastUsedPortal;
		sLastUsedPortal = this;

		bool result = base.LeftClickDown(eventMode);
		if (!result && sLastUsedPortal == this)
		{
			sLastUsedPortal = previous;
		}

		return result;
	}
}
