/// <summary>
/// A stat bonus of one level in FakeHeroStats, shown on the pause screen.
/// </summary>
[System.Serializable]
public class FakeLevelUpStat
{
    public StatName Stat;
    public int Value;
}
