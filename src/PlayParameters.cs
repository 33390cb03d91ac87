using UnityEngine;

namespace CinematicInterface
{
	/// <summary>
	/// Arguments of a custom cinematic script: a text variant and two vectors whose meaning each
	/// script decides. A value (callers start from default(PlayParameters)).
	/// </summary>
	[System.Serializable]
	public struct PlayParameters
	{
		public string text;
		public Vector3 vector1;
		public Vector3 vector2;
	}
}
