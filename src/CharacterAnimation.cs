/// <summary>
/// Animation states of a character.
/// </summary>
public class CharacterAnimation
{
    public enum CharacterAnimationState
    {
        IDLE, WALK, ATTACK, DEATH, DESTROYED
    }
}
