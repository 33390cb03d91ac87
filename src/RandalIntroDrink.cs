using UnityEngine;

/// <summary>
/// Marks Randal's drinking sprite in the bar intro; scripts hold it as an inspector reference.
/// </summary>
public class RandalIntroDrink : MonoBehaviour
{
}
