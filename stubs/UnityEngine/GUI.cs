// Stand-in for the Unity engine's immediate-mode GUI, gizmos and canvas (plain, no drawing/physics/sound output).
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class GUIStyle
	{
		public GUIStyle()
		{
		}
	}

	public partial class GUILayoutOption
	{
	}

	// Nothing is drawn: a label's text is kept until the next OnGUI pass (EngineHost.Labels), a button is clicked
	// when the left mouse button is released over it.
	public static partial class GUI
	{
		internal static readonly List<string> sLabels = new List<string>();

		private static Color sBackgroundColor = Color.white;

		public static Color backgroundColor { get { return sBackgroundColor; } set { sBackgroundColor = value; } }

		// GUI coordinates start at the top left of the screen, the mouse position at the bottom left.
		public static bool Button(Rect position, string text)
		{
			Vector3 mouse = Input.mousePosition;
			return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(mouse.x, Screen.height - mouse.y));
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}

		private static Color sColor = Color.white;

		public static Color color { get { return sColor; } set { sColor = value; } }

		public static void Label(Rect position, string text)
		{
			sLabels.Add(text);
		}
	}

	public static partial class GUILayout
	{
		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
		}
	}

	public static partial class Gizmos
	{
		private static Color sColor = Color.white;

		public static Color color { get { return sColor; } set { sColor = value; } }

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawIcon(Vector3 center, string name, bool allowScaling)
		{
		}
	}

	public partial class Canvas : Behaviour
	{
		public Canvas()
		{
		}
	}
}
