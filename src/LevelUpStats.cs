/// <summary>
/// A row of CharacterStats.m_LevelUpStats: the stats at a level and the experience it needs.
/// </summary>
[System.Serializable]
public class LevelUpStats
{
    public float Health;
    public float Defense;
    public float Speed;
    public float Range;
    public float AttackSpeed;
    public int Xp;
}
