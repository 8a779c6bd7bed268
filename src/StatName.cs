/// <summary>
/// A hero statistic that a level-up row raises.
/// </summary>
public enum StatName
{
    Health, Strength, Defense, Speed, Range
}
