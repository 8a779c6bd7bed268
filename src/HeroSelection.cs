using UnityEngine;

/// <summary>
/// The hero selection screen.
/// </summary>
public class HeroSelection : MonoBehaviour
{
    public MonoBehaviour HeroStats;

    /// <summary>
    /// Chooses HeroController's default pair of heroes again.
    /// </summary>
    public static void ResetChosenHeroes()
    {
        HeroController.PrimaryHero = Character.CharacterName.Mordecai;
        HeroController.SecondaryHero = Character.CharacterName.Rigby;
    }
}
