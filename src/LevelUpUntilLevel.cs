/*
 * Listens for level-ups and counts each listed hero once it reaches TargetLevel. The goal steps by
 * heroes counted out of heroes listed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Goal: the listed heroes reach TargetLevel.
/// </summary>
public class LevelUpUntilLevel : VictoryCondition
{
    public List<Character.CharacterName> CharactersToLevelUp = new List<Character.CharacterName>();
    public int TargetLevel;
    public int CharactersLeveled;

    /// <summary>
    /// A hero is counted only once, so its later level-ups don't step again. With two listed
    /// heroes, the first to reach the level steps 1 of 2.
    /// </summary>
    private readonly List<Character.CharacterName> m_leveled = new List<Character.CharacterName>();

    void Start()
    {
        Listen(GameEventType.LevelUp, "OnLevelUp");
    }

    void OnLevelUp(object[] p_params)
    {
        Hero l_hero = p_params.Length > 1 ? p_params[1] as Hero : null;
        if (l_hero == null || l_hero.CurrentLevel < TargetLevel || !CharactersToLevelUp.Contains(l_hero.SelfCharacterName) || m_leveled.Contains(l_hero.SelfCharacterName))
        {
            return;
        }
        m_leveled.Add(l_hero.SelfCharacterName);
        CharactersLeveled = m_leveled.Count;
        Step(CharactersLeveled, CharactersToLevelUp.Count);
    }
}
