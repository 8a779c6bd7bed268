using UnityEngine;

/// <summary>
/// A hero's face on the HUD, in its active or standby look, with the level label it shows.
/// </summary>
public class HeroPortrait : MonoBehaviour
{
    public enum PortraitState
    {
        Active, Standby
    }

    public UISprite Face;
    public Color StandbyColor = Color.gray;
    [SerializeField]
    private UILabel m_levelLabel;

    private PortraitState m_state;

    public UILabel LevelLabel
    {
        get { return m_levelLabel; }
    }

    public void SetHero(Hero p_hero, PortraitState p_state)
    {
        Face.spriteName = "portrait_" + p_hero.SelfCharacterName.ToString().ToLower();
        SetState(p_state);
    }

    public void SwapPortraitState()
    {
        SetState(m_state == PortraitState.Active ? PortraitState.Standby : PortraitState.Active);
    }

    private void SetState(PortraitState p_state)
    {
        m_state = p_state;
        Face.color = p_state == PortraitState.Active ? Color.white : StandbyColor;
    }

    /// <summary>
    /// Stops the sounds of the portrait's feedbacks.
    /// </summary>
    public void StopSounds()
    {
        FeedbackDispatcher l_feedback = GetComponent<FeedbackDispatcher>();
        if (l_feedback != null)
        {
            l_feedback.StopSounds();
        }
    }

    public void SetLevelLabel(UILabel p_label)
    {
        m_levelLabel = p_label;
    }
}
