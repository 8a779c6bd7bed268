using UnityEngine;

/// <summary>
/// The stats asset of a kind of character: its base stats, level-up table and rewards.
/// </summary>
public class CharacterStats : ScriptableObject
{
    public float Health = 100;
    public float Defense;
    public float Speed = 1;
    public float Range = 2;
    public float AttackSpeed = 1;
    public int RewardXp;
    public int RewardScore;
    public LevelUpStats[] m_LevelUpStats = new LevelUpStats[0];
}
