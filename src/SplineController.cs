using UnityEngine;

/// <summary>
/// Holds the splines of a scene; scripts hold it as an inspector reference.
/// </summary>
public class SplineController : MonoBehaviour
{
}
