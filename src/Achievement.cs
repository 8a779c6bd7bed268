/// <summary>
/// Achievements unlocked, stored as bits in GameProfile.Achievements.
/// </summary>
[System.Flags]
public enum Achievement
{
    None = 0
}
