using UnityEngine;

/// <summary>
/// The player's achievements.
/// </summary>
public class AchievementController : MonoBehaviour
{
    public static AchievementController Instance
    {
        get { throw new System.NotImplementedException(); }
    }

    public void Reset()
    {
        throw new System.NotImplementedException();
    }
}
