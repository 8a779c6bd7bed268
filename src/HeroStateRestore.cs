using UnityEngine;

/// <summary>
/// Regains RegenPerSecond health each second, up to the maximum.
/// </summary>
public class HeroStateRestore : Fsm<Character>.StateBase
{
    public float RegenPerSecond = 5f;

    public override void Execute(Character p_owner)
    {
        p_owner.CurrentStats.Health = Mathf.Min(p_owner.GetMaxHealth(), p_owner.CurrentStats.Health + RegenPerSecond * Time.deltaTime);
    }
}
