// Stand-in for 2D Toolkit 1.x tk2dSpriteCollection: the editor-side collection object that points at its runtime data.
using UnityEngine;

public class tk2dSpriteCollection : MonoBehaviour
{
	public tk2dSpriteCollectionData spriteCollection;
}
