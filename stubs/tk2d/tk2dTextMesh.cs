// Stand-in for 2D Toolkit 1.x tk2dTextMesh: keeps its text, colour and font and measures strings; draws nothing.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;
	public tk2dFontData font;
	public Vector3 scale = Vector3.one;

	/// <summary>
	/// Nothing is drawn, so there is no mesh to rebuild.
	/// </summary>
	public void Commit()
	{
	}

	/// <summary>
	/// Without glyph data every character is one unit wide and every line one unit high: x is the
	/// longest line's character count, y the number of lines, both times the scale.
	/// </summary>
	public Vector2 GetMeshDimensionsForString(string str)
	{
		int lines = 1;
		int lineLength = 0;
		int longest = 0;
		for (int i = 0; i < str.Length; i++)
		{
			if (str[i] == '\n')
			{
				lines++;
				lineLength = 0;
				continue;
			}
			lineLength++;
			if (lineLength > longest)
			{
				longest = lineLength;
			}
		}

		return new Vector2(longest * scale.x, lines * scale.y);
	}
}
