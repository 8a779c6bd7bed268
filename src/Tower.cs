using UnityEngine;

/// <summary>
/// A tower in its slot: a Character of type Tower. At zero health it stays in its slot as
/// destroyed and stops fighting. Its colliders are on a child.
/// </summary>
public class Tower : Character
{
    public bool IsDestroyed()
    {
        return IsDead();
    }
}
