using UnityEngine;

/// <summary>
/// A projectile fired at a target.
/// </summary>
public class Projectile : MonoBehaviour
{
}
