using UnityEngine;

/// <summary>
/// The wall in front of the enemy base; it falls when the main goal is done.
/// </summary>
public class EnemyWall : MonoBehaviour
{
    public void Fall()
    {
        throw new System.NotImplementedException();
    }
}
