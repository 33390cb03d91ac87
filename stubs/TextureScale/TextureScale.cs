// Stand-in for the TextureScale community helper script: resizes a Texture2D's pixels in place.
using UnityEngine;

public static class TextureScale
{
	/// <summary>
	/// Resizes tex to newWidth x newHeight, each new pixel interpolated bilinearly from the four
	/// nearest old ones.
	/// </summary>
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
	{
		Color[] texColors = tex.GetPixels();
		int width = tex.width;
		int height = tex.height;
		Color[] newColors = new Color[newWidth * newHeight];

		float ratioX = newWidth > 0 ? (float)(width - 1) / newWidth : 0.0f;
		float ratioY = newHeight > 0 ? (float)(height - 1) / newHeight : 0.0f;

		for (int y = 0; y < newHeight; y++)
		{
			int yFloor = (int)Mathf.Floor(y * ratioY);
			int y1 = Mathf.Min(yFloor, height - 1) * width;
			int y2 = Mathf.Min(yFloor + 1, height - 1) * width;
			float yLerp = y * ratioY - yFloor;
			int yw = y * newWidth;

			for (int x = 0; x < newWidth; x++)
			{
				int xFloor = (int)Mathf.Floor(x * ratioX);
				int x1 = Mathf.Min(xFloor, width - 1);
				int x2 = Mathf.Min(xFloor + 1, width - 1);
				float xLerp = x * ratioX - xFloor;

				Color top = Lerp(texColors[y1 + x1], texColors[y1 + x2], xLerp);
				Color bottom = Lerp(texColors[y2 + x1], texColors[y2 + x2], xLerp);
				newColors[yw + x] = Lerp(top, bottom, yLerp);
			}
		}

		tex.Resize(newWidth, newHeight);
		tex.SetPixels(newColors);
		tex.Apply();
	}

	private static Color Lerp(Color a, Color b, float t)
	{
		return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
	}
}
