using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Goal: the listed heroes reach a level.
/// </summary>
public class LevelUpUntilLevel : VictoryCondition
{
    public List<Character.CharacterName> CharactersToLevelUp = new List<Character.CharacterName>();
    public int TargetLevel;
    public int CharactersLeveled;
}
