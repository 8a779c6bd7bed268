using UnityEngine;

/// <summary>
/// Once started and enabled, spawns its groups' minions at the start of its path every Interval
/// seconds, as allies or enemies.
/// </summary>
public class Spawner : MonoBehaviour
{
    public Branevia.RegularShow.Path Path;
    public SpawnGroup[] Groups;
    public float Interval = 10f;
    public bool SpawnEnemies = true;

    private bool m_enabled = true;
    private bool m_started;
    private float m_nextSpawn;

    public bool EnableSpawner
    {
        set { m_enabled = value; }
    }

    /// <summary>
    /// The first wave comes at once.
    /// </summary>
    public void StartSpawning()
    {
        m_started = true;
        m_nextSpawn = 0;
    }

    void Update()
    {
        if (!m_started || !m_enabled)
        {
            return;
        }

        m_nextSpawn -= Time.deltaTime;
        if (m_nextSpawn > 0)
        {
            return;
        }

        m_nextSpawn = Interval;
        foreach (SpawnGroup l_group in Groups)
        {
            l_group.Spawn(Path, SpawnEnemies);
        }
    }
}
