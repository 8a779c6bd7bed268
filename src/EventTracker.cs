/// <summary>
/// Counts of what happened in the level (GameController.EventTracker).
/// </summary>
public class EventTracker
{
    public int MinionsKilled;
}
