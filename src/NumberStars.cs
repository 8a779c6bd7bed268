/// <summary>
/// Stars earned on a level; Error when the level has no score entry.
/// </summary>
public enum NumberStars
{
    Error, Zero, One, Two, Three
}
