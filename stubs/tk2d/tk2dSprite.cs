// Stand-in for 2D Toolkit 1.x tk2dSprite: the plain sprite component.
using UnityEngine;

public class tk2dSprite : tk2dBaseSprite
{
}
