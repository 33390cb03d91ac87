
/// <summary>
/// Extra zone beside a portal; it works as a plain zone, and inventory objects are not dropped on
/// it.
/// </summary>
public class PortalHelper : InteractiveZone
{
}
