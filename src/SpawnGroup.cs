using UnityEngine;

/// <summary>
/// A group of minions that a spawner sends along a path.
/// </summary>
public class SpawnGroup : MonoBehaviour
{
}
