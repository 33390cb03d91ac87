
/// <summary>
/// Verb bits a zone reports from GetPossibleActions; they share the values of the event modes the
/// events are masked with.
/// </summary>
public class IZoneBase
{
	[System.Flags]
	public enum Actions
	{
		LOOK = (int)IEvent.EventMode.LOOK,
		TALK = (int)IEvent.EventMode.TALK,
		USE = (int)IEvent.EventMode.USE
	}
}
