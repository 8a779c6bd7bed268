using UnityEngine;

/// <summary>
/// The hero walks to a destination through its NavMeshAgent. With a forced target it follows the
/// target and attacks once within range; on arrival it attacks a target within range, else idles.
/// </summary>
public class HeroStateMove : Fsm<Character>.StateBase
{
    private const float ArrivalDistance = 0.1f;

    private Vector3 m_destination;
    private bool m_isMoving;
    private Hero m_hero;

    public bool IsMoving
    {
        get { return m_isMoving; }
    }

    /// <summary>
    /// Redirects a walk in progress without restarting it.
    /// </summary>
    public void SetDestination(Vector3 p_destination)
    {
        m_destination = p_destination;
        if (m_isMoving && m_hero != null)
        {
            m_hero.CurrentNavMeshAgent.SetDestination(m_destination);
        }
    }

    public override void Enter(Character p_owner)
    {
        m_hero = (Hero)p_owner;
        m_isMoving = true;
        // The hero walks at its speed stat, which levels raise.
        m_hero.CurrentNavMeshAgent.speed = p_owner.CurrentStats.Speed;
        m_hero.CurrentNavMeshAgent.SetDestination(m_destination);
        p_owner.PlayStateAnimation(CharacterAnimation.CharacterAnimationState.WALK);
    }

    public override void Execute(Character p_owner)
    {
        Character l_target = p_owner.TargetCharacter;
        if (m_hero.ForceAttack && l_target != null && p_owner.IsValidTarget(l_target, false))
        {
            if (p_owner.IsValidTarget(l_target))
            {
                p_owner.GoToState(p_owner.StateAttack);
                return;
            }
            SetDestination(l_target.transform.position);
        }

        Vector3 l_offset = m_hero.transform.position - m_destination;
        l_offset.y = 0;
        if (l_offset.magnitude > ArrivalDistance)
        {
            return;
        }

        if (l_target != null && p_owner.IsValidTarget(l_target))
        {
            p_owner.GoToState(p_owner.StateAttack);
        }
        else
        {
            p_owner.GoToState(p_owner.StateIdle);
        }
    }

    public override void Exit(Character p_owner)
    {
        m_isMoving = false;
        m_hero.CurrentNavMeshAgent.ResetPath();
    }
}
