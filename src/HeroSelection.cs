using UnityEngine;

/// <summary>
/// The hero selection screen.
/// </summary>
public class HeroSelection : MonoBehaviour
{
    public MonoBehaviour HeroStats;

    public static void ResetChosenHeroes()
    {
        throw new System.NotImplementedException();
    }
}
