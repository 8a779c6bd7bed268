/// <summary>
/// Waiting: the basic attack is ready again, and a target within range is attacked. A hero with
/// a forced target out of range walks to it.
/// </summary>
public class HeroStateIdle : Fsm<Character>.StateBase
{
    public override void Enter(Character p_owner)
    {
        p_owner.CurrentAttackData = p_owner.BasicAttack;
        p_owner.PlayStateAnimation(CharacterAnimation.CharacterAnimationState.IDLE);
    }

    public override void Execute(Character p_owner)
    {
        Character l_target = p_owner.TargetCharacter;
        if (l_target == null)
        {
            return;
        }

        if (p_owner.IsValidTarget(l_target))
        {
            p_owner.GoToState(p_owner.StateAttack);
            return;
        }

        Hero l_hero = p_owner as Hero;
        if (l_hero != null && l_hero.ForceAttack && p_owner.IsValidTarget(l_target, false))
        {
            l_hero.StateMove.SetDestination(l_target.transform.position);
            p_owner.GoToState(l_hero.StateMove);
        }
    }
}
