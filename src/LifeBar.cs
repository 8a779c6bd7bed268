using UnityEngine;

/// <summary>
/// The bar over a character that shows its health.
/// </summary>
public class LifeBar : MonoBehaviour
{
}
