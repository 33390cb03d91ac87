using UnityEngine;

namespace CinematicInterface
{
	/// <summary>
	/// Arguments of a custom cinematic script: a text variant and two vectors whose meaning each
	/// script decides.
	/// </summary>
	[System.Serializable]
	public class PlayParameters
	{
		public string text = string.Empty;
		public Vector3 vector1 = Vector3.zero;
		public Vector3 vector2 = Vector3.zero;
	}
}
