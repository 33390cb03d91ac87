// Stand-in for 2D Toolkit 1.x tk2dSpriteCollectionData and tk2dSpriteDefinition: the sprites of a collection, by id and name.
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
	// { center, size } of the untrimmed sprite in local units, as 2D Toolkit stores them.
	public Vector3[] untrimmedBoundsData;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions;
	public Texture[] textures;

	/// <summary>
	/// Index of the first sprite definition with that name, or -1 when there is none.
	/// </summary>
	public int GetSpriteIdByName(string name)
	{
		if (spriteDefinitions == null)
		{
			return -1;
		}

		for (int i = 0; i < spriteDefinitions.Length; i++)
		{
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name)
			{
				return i;
			}
		}

		return -1;
	}
}
