using System.Collections.Generic;

/// <summary>
/// For each hero: the localization key of its name and the sprites of its two specials.
/// </summary>
public static class GameStrings
{
    public static Dictionary<Character.CharacterName, HeroStrings> For = new Dictionary<Character.CharacterName, HeroStrings>
    {
        { Character.CharacterName.Mordecai, Hero("mordecai") },
        { Character.CharacterName.Rigby, Hero("rigby") },
        { Character.CharacterName.Skips, Hero("skips") },
        { Character.CharacterName.MuscleMan, Hero("muscleman") }
    };

    private static HeroStrings Hero(string p_name)
    {
        return new HeroStrings { HeroName = "hero_name_" + p_name, Special1Sprite = "special_" + p_name + "_1", Special2Sprite = "special_" + p_name + "_2" };
    }
}
