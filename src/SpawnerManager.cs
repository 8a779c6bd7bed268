using UnityEngine;

/// <summary>
/// Starts the level's spawners.
/// </summary>
public class SpawnerManager : MonoBehaviour
{
    public static SpawnerManager Instance
    {
        get { throw new System.NotImplementedException(); }
    }

    public void StartSpawners()
    {
        throw new System.NotImplementedException();
    }
}
