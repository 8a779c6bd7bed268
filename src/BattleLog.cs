using UnityEngine;

/// <summary>
/// The briefing screen's view of the chosen level.
/// </summary>
public class BattleLog : MonoBehaviour
{
    public UILabel LevelLabel;

    public void SetLevel(LevelName p_level)
    {
        if (LevelLabel != null)
            LevelLabel.text = Localization.Localize(p_level.GetSceneName());
    }
}
