/// <summary>
/// A hero's localization key and special attack sprites (GameStrings.For).
/// </summary>
public class HeroStrings
{
    public string HeroName;
    public string Special1Sprite;
    public string Special2Sprite;
}
