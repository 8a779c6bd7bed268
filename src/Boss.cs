using UnityEngine;

/// <summary>
/// The enemy base's boss, which fights once the intro ends.
/// </summary>
public class Boss : Character
{
    public void StartBoss()
    {
        throw new System.NotImplementedException();
    }
}
