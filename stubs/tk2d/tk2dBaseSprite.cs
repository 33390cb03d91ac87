// Stand-in for 2D Toolkit 1.x tk2dBaseSprite: a sprite that keeps its collection, sprite id, colour and scale; draws nothing.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public int spriteId = 0;

	private tk2dSpriteCollectionData mCollection;

	public tk2dSpriteCollectionData Collection
	{
		get { return mCollection; }
		set { mCollection = value; }
	}

	/// <summary>
	/// The definition of the current sprite, or null without a collection or with an id outside it.
	/// </summary>
	public tk2dSpriteDefinition CurrentSprite
	{
		get
		{
			if (mCollection == null || mCollection.spriteDefinitions == null)
			{
				return null;
			}
			if (spriteId < 0 || spriteId >= mCollection.spriteDefinitions.Length)
			{
				return null;
			}
			return mCollection.spriteDefinitions[spriteId];
		}
	}

	public void SetSprite(int newSpriteId)
	{
		spriteId = newSpriteId;
	}

	/// <summary>
	/// A name not found in the collection leaves the sprite as it was.
	/// </summary>
	public bool SetSprite(string spriteName)
	{
		int id = GetSpriteIdByName(spriteName);
		if (id == -1)
		{
			Debug.LogWarning("SetSprite - Sprite not found in collection: " + spriteName);
			return false;
		}

		SetSprite(id);
		return true;
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		mCollection = newCollection;
		return SetSprite(spriteName);
	}

	public void SwitchCollectionAndSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		SetSprite(newCollection, spriteName);
	}

	/// <summary>
	/// Used by animation frames; a frame without a collection keeps the current one.
	/// </summary>
	protected void SwitchCollectionAndSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		if (newCollection != null)
		{
			mCollection = newCollection;
		}
		SetSprite(newSpriteId);
	}

	/// <summary>
	/// Id of the sprite with that name in the current collection, or -1.
	/// </summary>
	public int GetSpriteIdByName(string name)
	{
		if (mCollection == null)
		{
			return -1;
		}
		return mCollection.GetSpriteIdByName(name);
	}

	public void FlipX()
	{
		scale = new Vector3(-scale.x, scale.y, scale.z);
	}

	/// <summary>
	/// Bounds of the untrimmed sprite in local space, scaled; empty bounds when there is no sprite
	/// definition or it carries no bounds.
	/// </summary>
	public Bounds GetUntrimmedBounds()
	{
		tk2dSpriteDefinition sprite = CurrentSprite;
		if (sprite == null || sprite.untrimmedBoundsData == null || sprite.untrimmedBoundsData.Length < 2)
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}

		Vector3 center = sprite.untrimmedBoundsData[0];
		Vector3 size = sprite.untrimmedBoundsData[1];
		return new Bounds(new Vector3(center.x * scale.x, center.y * scale.y, center.z * scale.z),
			new Vector3(size.x * Mathf.Abs(scale.x), size.y * Mathf.Abs(scale.y), size.z * Mathf.Abs(scale.z)));
	}
}
