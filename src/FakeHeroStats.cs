/// <summary>
/// The hero stats shown to the player (pause screen), with the bonus of each level.
/// </summary>
[System.Serializable]
public class FakeHeroStats
{
    public float Health;
    public int Strength;
    public int Defense;
    public float Speed;
    public float Range;
    public FakeLevelUpStat[] LevelUpStats = new FakeLevelUpStat[0];
}
