// Stand-in for 2D Toolkit 1.x tk2dFontData: a font asset that text meshes refer to; it holds no glyphs here.
using UnityEngine;

public class tk2dFontData : MonoBehaviour
{
}
