using UnityEngine;

/// <summary>
/// The player's achievements, kept in the profile.
/// </summary>
public class AchievementController : MonoBehaviour
{
    private static AchievementController m_instance;

    public static AchievementController Instance
    {
        get { return m_instance; }
    }

    void Awake()
    {
        m_instance = this;
    }

    /// <summary>
    /// Clears every achievement.
    /// </summary>
    public void Reset()
    {
        if (GameProfileController.Instance == null) return;

        GameProfileController.Instance.Data.Achievements = 0;
        GameProfileController.Instance.SaveProfile();
    }
}
