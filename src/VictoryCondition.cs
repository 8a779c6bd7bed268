using UnityEngine;

/// <summary>
/// A goal of the level. Each kind counts from the game's events or state, sets AdvancedStep when
/// its count moves and GoalCompleted when it is reached; GoalController shows the progress.
/// </summary>
public class VictoryCondition : MonoBehaviour
{
    public bool GoalCompleted;
    public bool AdvancedStep;
    public EnemyWall m_wall;

    /// <summary>
    /// Registers the method for the event: the kinds count from there.
    /// </summary>
    protected void Listen(GameEventType p_type, string p_method)
    {
        GameEventController.RegisterForEvent(gameObject, p_type, p_method);
    }

    /// <summary>
    /// The count moved; it completes the goal once it reaches the target. A completed goal counts
    /// no more, so its points are not given twice.
    /// </summary>
    protected void Step(int p_count, int p_target)
    {
        if (GoalCompleted)
        {
            return;
        }
        AdvancedStep = true;
        if (p_count >= p_target)
        {
            GoalCompleted = true;
        }
    }

    /// <summary>
    /// The killed character of a kill event, or null.
    /// </summary>
    protected static Character Killed(object[] p_params)
    {
        return p_params.Length > 0 ? p_params[0] as Character : null;
    }

    /// <summary>
    /// Whether the active hero is the one the goal names (primary or secondary), or any with both.
    /// </summary>
    protected static bool IsChosenHero(bool p_bothHeroes, bool p_isPrimaryHero)
    {
        Character.CharacterName l_chosen = p_isPrimaryHero ? HeroController.PrimaryHero : HeroController.SecondaryHero;
        return p_bothHeroes || GameController.Instance.ActiveHero.SelfCharacterName == l_chosen;
    }
}
