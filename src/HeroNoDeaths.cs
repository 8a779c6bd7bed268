/*
 * Each frame this checks both heroes for death. Once the level is won, it steps the goal 1 of 1 if
 * no counted hero ever died.
 */
using UnityEngine;

/// <summary>
/// Goal: the chosen hero, or both, never die before the level is won.
/// </summary>
public class HeroNoDeaths : VictoryCondition
{
    public bool BothHeroes;
    public bool IsPrimaryHero;

    /// <summary>
    /// Once set, this stays true, so a hero that died and respawned still fails the goal.
    /// </summary>
    private bool m_died;

    void Update()
    {
        GameController l_game = GameController.Instance;
        foreach (Hero l_hero in new[] { l_game.ActiveHero, l_game.StandbyHero })
        {
            Character.CharacterName l_chosen = IsPrimaryHero ? HeroController.PrimaryHero : HeroController.SecondaryHero;
            if (l_hero.IsDead() && (BothHeroes || l_hero.SelfCharacterName == l_chosen))
            {
                m_died = true;
            }
        }

        if (!GoalCompleted && !m_died && l_game.CurrentState == GameController.States.Win)
        {
            Step(1, 1);
        }
    }
}
