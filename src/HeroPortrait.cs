using UnityEngine;

/// <summary>
/// A hero's portrait on the HUD, active or on standby.
/// </summary>
public class HeroPortrait : MonoBehaviour
{
    public enum PortraitState
    {
        Active, Standby
    }

    public UILabel LevelLabel
    {
        get { throw new System.NotImplementedException(); }
    }

    public void SetHero(Hero p_hero, PortraitState p_state)
    {
        throw new System.NotImplementedException();
    }

    public void SwapPortraitState()
    {
        throw new System.NotImplementedException();
    }

    public void StopSounds()
    {
        throw new System.NotImplementedException();
    }

    public void SetLevelLabel(UILabel p_label)
    {
        throw new System.NotImplementedException();
    }
}
