using UnityEngine;

/// <summary>
/// A special attack button on the HUD: locked (no press), or the hero's special icon with its
/// cooldown fill. Its UITweener plays when a special unlocks.
/// </summary>
public class SpecialHud : MonoBehaviour
{
    public UISprite Icon;
    public UISprite Cooldown;
    public string LockedSprite = "special_locked";
    public GameObject UnlockAnimation;

    public void LockedSpecial()
    {
        Icon.spriteName = LockedSprite;
        SetPressable(false);
    }

    public void ShowSpecial(Hero p_hero, AttackData p_attack, string p_spriteName)
    {
        Icon.spriteName = p_spriteName;
        SetPressable(true);
    }

    /// <summary>
    /// The remaining part of the cooldown, 0..1.
    /// </summary>
    public void SetCooldown(float p_percent)
    {
        Cooldown.fillAmount = p_percent;
    }

    private void SetPressable(bool p_pressable)
    {
        Collider l_collider = GetComponent<Collider>();
        if (l_collider != null)
        {
            l_collider.enabled = p_pressable;
        }
    }
}
