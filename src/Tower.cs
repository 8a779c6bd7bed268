using UnityEngine;

/// <summary>
/// A tower in its slot: a Character of type Tower that stays as destroyed at zero health.
/// </summary>
public class Tower : Character
{
    public bool IsDestroyed()
    {
        throw new System.NotImplementedException();
    }
}
