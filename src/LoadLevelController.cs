using UnityEngine;

/// <summary>
/// Loads scenes and levels. Callers may ask every frame: a request for the scene already being
/// loaded is ignored.
/// </summary>
public static class LoadLevelController
{
    private static string m_loadingScene;
    private static AsyncOperation m_loading;

    public static void LoadLevel(string p_sceneName)
    {
        if (m_loading != null && !m_loading.isDone && m_loadingScene == p_sceneName) return;

        m_loadingScene = p_sceneName;
        m_loading = Application.LoadLevelAsync(p_sceneName);
    }

    public static void LoadLevel(LevelName p_level)
    {
        LoadLevel(p_level.GetSceneName());
    }
}
