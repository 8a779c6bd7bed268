using UnityEngine;

/// <summary>
/// Plays a character's sprite animations by state.
/// </summary>
public class CharacterAnimationController : MonoBehaviour
{
    public void SetAnimationName(CharacterAnimation.CharacterAnimationState p_state, string p_name)
    {
        throw new System.NotImplementedException();
    }

    public string GetAnimationState(CharacterAnimation.CharacterAnimationState p_state)
    {
        throw new System.NotImplementedException();
    }

    public void PlayAnimation(string p_name)
    {
        throw new System.NotImplementedException();
    }

    public float GetAnimationLength(string p_name)
    {
        throw new System.NotImplementedException();
    }
}
