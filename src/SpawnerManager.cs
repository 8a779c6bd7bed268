/*
 * Awake stores the last manager to wake as Instance; StartSpawners starts each active Spawner in
 * the scene, and each one's first wave then comes at once.
 */
using UnityEngine;

/// <summary>
/// Starts the level's spawners when play begins.
/// </summary>
public class SpawnerManager : MonoBehaviour
{
    private static SpawnerManager m_instance;

    public static SpawnerManager Instance
    {
        get { return m_instance; }
    }

    void Awake()
    {
        m_instance = this;
    }

    public void StartSpawners()
    {
        foreach (Spawner l_spawner in FindObjectsOfType(typeof(Spawner)))
        {
            l_spawner.StartSpawning();
        }
    }
}
