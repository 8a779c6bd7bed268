/// <summary>
/// A character's stats while it plays, copied from its CharacterStats on Init.
/// </summary>
[System.Serializable]
public class CharacterCurrentStats
{
    public float Health;
    public float Defense;
    public float Speed;
    public float Range;
    public float AttackSpeed;
    public int Xp;
    public int RewardXp;
}
