using System.Collections.Generic;

/// <summary>
/// The strings and sprite names of each hero.
/// </summary>
public static class GameStrings
{
    public static Dictionary<Character.CharacterName, HeroStrings> For = new Dictionary<Character.CharacterName, HeroStrings>();
}
