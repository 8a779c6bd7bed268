using UnityEngine;

/// <summary>
/// The briefing screen's view of the chosen level.
/// </summary>
public class BattleLog : MonoBehaviour
{
    public void SetLevel(LevelName p_level)
    {
        throw new System.NotImplementedException();
    }
}
