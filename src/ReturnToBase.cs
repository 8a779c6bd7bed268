using UnityEngine;

/// <summary>
/// Goal: the chosen hero, or either, teleports home NumberOfReturns times.
/// </summary>
public class ReturnToBase : VictoryCondition
{
    public bool BothHeroes;
    public bool IsPrimaryHero;
    public int NumberOfReturns;

    private int m_returns;

    void Start()
    {
        Listen(GameEventType.Teleport, "OnTeleport");
    }

    void OnTeleport(object[] p_params)
    {
        if (IsChosenHero(BothHeroes, IsPrimaryHero))
        {
            Step(++m_returns, NumberOfReturns);
        }
    }
}
