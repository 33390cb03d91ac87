using UnityEngine;

/// <summary>
/// The way out to the street, a zone that stays off until the duck-hook sequence opens it
/// (SetStatus); like any zone its state is kept by IZonesManager and its events do the rest.
/// </summary>
public class GoToStreetControl : InteractiveZone
{
}
