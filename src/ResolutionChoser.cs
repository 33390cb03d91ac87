/// <summary>
/// Names the configuration entry of the screen resolution, stored as "width height".
/// </summary>
public static class ResolutionChoser
{
	public static string GetString()
	{
		return "Resolution";
	}
}
