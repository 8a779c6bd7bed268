/// <summary>
/// Small helpers shared by the game's classes.
/// </summary>
public static class Utils
{
    public static int RandomIndex(float[] p_chances)
    {
        throw new System.NotImplementedException();
    }
}
