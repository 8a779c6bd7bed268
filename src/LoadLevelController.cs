/// <summary>
/// Loads scenes and levels.
/// </summary>
public static class LoadLevelController
{
    public static void LoadLevel(string p_sceneName)
    {
        throw new System.NotImplementedException();
    }

    public static void LoadLevel(LevelName p_level)
    {
        throw new System.NotImplementedException();
    }
}
