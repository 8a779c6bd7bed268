using UnityEngine;

/// <summary>
/// Goal: the chosen hero, or either, uses its first or second special NumberOfSpecials times.
/// </summary>
public class UseSpecialAttacks : VictoryCondition
{
    public bool BothHeroes;
    public bool IsPrimaryHero;
    public bool IsSpecialAttackOne;
    public int NumberOfSpecials;

    private int m_uses;

    void Start()
    {
        Listen(IsSpecialAttackOne ? GameEventType.SpecialAttack0 : GameEventType.SpecialAttack1, "OnSpecialAttack");
    }

    void OnSpecialAttack(object[] p_params)
    {
        if (IsChosenHero(BothHeroes, IsPrimaryHero))
        {
            Step(++m_uses, NumberOfSpecials);
        }
    }
}
