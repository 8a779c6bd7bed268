/*
 * Enter plays the death or destroyed clip, then either clears a hero's path and target or
 * schedules a minion's removal. Execute counts down only for heroes.
 */
using UnityEngine;

/// <summary>
/// Down. A hero comes back at the spawn point with full health after RespawnTime seconds; a
/// minion is removed after its death clip; towers and bases stay where they fell.
/// </summary>
public class HeroStateDeath : Fsm<Character>.StateBase
{
    public float RespawnTime = 5.0f;

    /// <summary>
    /// This is reset on each Enter, so every death waits the full RespawnTime, for example 5
    /// seconds at the default.
    /// </summary>
    private float m_elapsed;

    public override void Enter(Character p_owner)
    {
        m_elapsed = 0;
        bool l_isBase = p_owner.SelfCharacterType == Character.CharacterType.Base;
        p_owner.PlayStateAnimation(l_isBase ? CharacterAnimation.CharacterAnimationState.DESTROYED : CharacterAnimation.CharacterAnimationState.DEATH);

        Hero l_hero = p_owner as Hero;
        if (l_hero != null)
        {
            l_hero.CurrentNavMeshAgent.ResetPath();
            l_hero.ForceAttack = false;
            l_hero.TargetCharacter = null;
        }
        else if (p_owner.SelfCharacterType == Character.CharacterType.Minion)
        {
            // The minion is destroyed after the length of its death clip. Without an animation
            // controller the delay is 0 and it goes at once.
            float l_clip = p_owner.AnimationController == null ? 0 :
                p_owner.AnimationController.GetAnimationLength(p_owner.AnimationController.GetAnimationState(CharacterAnimation.CharacterAnimationState.DEATH));
            Object.Destroy(p_owner.gameObject, l_clip);
        }
    }

    public override void Execute(Character p_owner)
    {
        Hero l_hero = p_owner as Hero;
        if (l_hero == null)
        {
            return;
        }

        m_elapsed += Time.deltaTime;
        if (m_elapsed < RespawnTime)
        {
            return;
        }

        l_hero.CurrentNavMeshAgent.Warp(GameController.Instance.HeroSpawnPoint.position);
        l_hero.CurrentStats.Health = l_hero.GetMaxHealth();
        // Cleared so that a hero that died with input blocked can be controlled again after
        // respawning.
        l_hero.BlockingInput = false;
        l_hero.GoToState(l_hero.StateIdle);
    }
}
