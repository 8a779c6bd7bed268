/// <summary>
/// The sixteen levels, in map order. The profile's arrays are sized and indexed by these values.
/// </summary>
public enum LevelName
{
    Fall_1_1, Fall_1_2, Fall_1_3, Fall_1_4,
    Winter_2_1, Winter_2_2, Winter_2_3, Winter_2_4,
    Spring_3_1, Spring_3_2, Spring_3_3, Spring_3_4,
    Summer_4_1, Summer_4_2, Summer_4_3, Summer_4_4
}
