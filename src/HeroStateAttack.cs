using UnityEngine;

/// <summary>
/// Attacking. A special attack hits once, then clears the hero's input block and goes back to
/// basic attacks; the return-to-base ability starts the teleport. Basic attacks hit the target
/// at the character's attack speed while it stays a valid target within range.
/// </summary>
public class HeroStateAttack : Fsm<Character>.StateBase
{
    private float m_nextHit;

    public override void Enter(Character p_owner)
    {
        m_nextHit = 0;
        p_owner.PlayStateAnimation(CharacterAnimation.CharacterAnimationState.ATTACK);
    }

    public override void Execute(Character p_owner)
    {
        Hero l_hero = p_owner as Hero;
        AttackData l_attack = p_owner.CurrentAttackData;

        if (l_hero != null && l_attack == l_hero.ReturnToBaseAbility)
        {
            l_hero.ReturnToBase();
            // The teleport clears the block when it ends; a teleport that did not start clears it now.
            if (l_hero.IsActive)
            {
                l_hero.BlockingInput = false;
            }
            p_owner.GoToState(p_owner.StateIdle);
            return;
        }

        if (l_attack != p_owner.BasicAttack)
        {
            p_owner.HitAround(l_attack);
            if (l_hero != null)
            {
                l_hero.BlockingInput = false;
            }
            p_owner.CurrentAttackData = p_owner.BasicAttack;
            return;
        }

        Character l_target = p_owner.TargetCharacter;
        if (l_target == null || !p_owner.IsValidTarget(l_target))
        {
            p_owner.GoToState(p_owner.StateIdle);
            return;
        }

        m_nextHit -= Time.deltaTime;
        if (m_nextHit > 0)
        {
            return;
        }

        // The overshoot carries over, so hits keep the attack speed whatever the frame rate.
        m_nextHit += 1.0f / Mathf.Max(0.01f, p_owner.CurrentStats.AttackSpeed);
        l_target.TakeHit(p_owner, l_attack.Damage);
    }
}
