// Stand-in additions for the event engine: GUI labels and tint (nothing is drawn).
namespace UnityEngine
{
	public static partial class GUI
	{
		private static Color sColor = Color.white;

		public static Color color { get { return sColor; } set { sColor = value; } }

		public static void Label( Rect position, string text )
		{
		}
	}
}
