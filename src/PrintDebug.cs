/*
 * Writes a line of text to the Unity console through Debug.Log.
 */
using UnityEngine;

public static class PrintDebug
{
	public static void Line(string text)
	{
		Debug.Log(text);
	}
}
