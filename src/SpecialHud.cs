using UnityEngine;

/// <summary>
/// A special attack button on the HUD: locked, or the hero's icon with its cooldown.
/// </summary>
public class SpecialHud : MonoBehaviour
{
    public GameObject UnlockAnimation;

    public void LockedSpecial()
    {
        throw new System.NotImplementedException();
    }

    public void ShowSpecial(Hero p_hero, AttackData p_attack, string p_spriteName)
    {
        throw new System.NotImplementedException();
    }

    public void SetCooldown(float p_percent)
    {
        throw new System.NotImplementedException();
    }
}
