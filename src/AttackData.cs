using UnityEngine;

/// <summary>
/// One attack of a character: what it takes, how often, how far.
/// </summary>
[System.Serializable]
public class AttackData
{
    public float Damage = 10;
    public float Cooldown = 1;
    public float Range = 2;
}
