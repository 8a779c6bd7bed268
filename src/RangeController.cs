using UnityEngine;

/// <summary>
/// Shows the range of a character or tower.
/// </summary>
public class RangeController : MonoBehaviour
{
}
