using UnityEngine;

/// <summary>
/// A group of minions that a spawner sends along its path. Spawned minions carry the group
/// (AnchorToPath.OriginalGroup), so a section's PathChoiceOverride can weight their routes.
/// </summary>
public class SpawnGroup : MonoBehaviour
{
    public GameObject[] Minions;

    /// <summary>
    /// Puts one of each minion at the start of the path, on a random route, on the spawner's side.
    /// </summary>
    public void Spawn(Branevia.RegularShow.Path p_path, bool p_enemies)
    {
        foreach (GameObject l_prefab in Minions)
        {
            GameObject l_minion = Instantiate(l_prefab) as GameObject;
            Character l_character = l_minion.GetComponent<Character>();
            if (l_character != null)
            {
                l_character.m_isEnemy = p_enemies;
            }

            AnchorToPath l_anchor = l_minion.GetComponent<AnchorToPath>();
            if (l_anchor == null)
            {
                l_anchor = l_minion.AddComponent<AnchorToPath>();
            }
            l_anchor.Path = p_path;
            l_anchor.OriginalGroup = this;
            l_anchor.PathPosition = 0;
            l_anchor.GenerateRandomPathChoices();
            l_anchor.Refresh();

            if (l_minion.GetComponent<MoveAlongPath>() == null)
            {
                l_minion.AddComponent<MoveAlongPath>();
            }
        }
    }
}
