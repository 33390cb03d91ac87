// Stand-in for 2D Toolkit 1.x tk2dSpriteAnimation, tk2dSpriteAnimationClip and tk2dSpriteAnimationFrame: a library of clips of frames.
using UnityEngine;

public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;

	public bool triggerEvent = false;
	public string eventInfo = string.Empty;
	public int eventInt = 0;
	public float eventFloat = 0.0f;
}

public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		Loop,
		LoopSection,
		Once,
		PingPong,
		Single
	}

	public string name = "Default";
	public tk2dSpriteAnimationFrame[] frames = null;
	public float fps = 30.0f;
	public int loopStart = 0;
	public WrapMode wrapMode = WrapMode.Loop;
}

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips;

	/// <summary>
	/// Index of the first clip with that name, or -1 when there is none.
	/// </summary>
	public int GetClipIdByName(string name)
	{
		if (clips == null)
		{
			return -1;
		}

		for (int i = 0; i < clips.Length; i++)
		{
			if (clips[i] != null && clips[i].name == name)
			{
				return i;
			}
		}

		return -1;
	}
}
