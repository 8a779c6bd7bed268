using UnityEngine;

/// <summary>
/// Spawns the minions of its groups along its path.
/// </summary>
public class Spawner : MonoBehaviour
{
    public bool EnableSpawner
    {
        set { throw new System.NotImplementedException(); }
    }
}
