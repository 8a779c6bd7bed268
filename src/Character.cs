using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A unit of the game: hero, minion, tower or base, of one side, with stats and a state machine.
/// </summary>
public class Character : MonoBehaviour
{
    public enum CharacterName
    {
        Mordecai, Rigby, Skips, MuscleMan,
        BaseHero, BaseEnemy, MiniBaseEnemy,
        EnemyHotDog,
        BossFall, BossWinter, BossSpring, BossSummer
    }

    public enum CharacterType
    {
        Hero, Minion, Tower, Base
    }

    public bool m_isEnemy;
    public CharacterStats m_stats;
    public List<CharacterType> AttackPriorityList = new List<CharacterType>();

    protected Fsm<Character> _fsm;
    protected Fsm<Character>.StateBase _stateIdle;
    protected Fsm<Character>.StateBase _stateAttack;
    protected Fsm<Character>.StateBase _stateDeath;
    protected Character m_targetCharacter;
    protected List<Character> _charactersInRange = new List<Character>();
    protected bool _baseHeroIgnoreHotdog;

    public CharacterName SelfCharacterName
    {
        get { throw new System.NotImplementedException(); }
    }

    public CharacterType SelfCharacterType
    {
        get { throw new System.NotImplementedException(); }
    }

    public bool IsEnemy
    {
        get { throw new System.NotImplementedException(); }
    }

    public CharacterStats Stats
    {
        get { throw new System.NotImplementedException(); }
    }

    public CharacterCurrentStats CurrentStats
    {
        get { throw new System.NotImplementedException(); }
    }

    public int CurrentLevel
    {
        get { throw new System.NotImplementedException(); }
        set { throw new System.NotImplementedException(); }
    }

    public int MaxLevel
    {
        get { throw new System.NotImplementedException(); }
    }

    public AttackData CurrentAttackData
    {
        set { throw new System.NotImplementedException(); }
    }

    public FeedbackDispatcher Feedback
    {
        get { throw new System.NotImplementedException(); }
    }

    public CharacterAnimationController AnimationController
    {
        get { throw new System.NotImplementedException(); }
    }

    public bool CanUpdate
    {
        set { throw new System.NotImplementedException(); }
    }

    public Character TargetCharacter
    {
        get { throw new System.NotImplementedException(); }
    }

    public float BuffedSpeed
    {
        get { throw new System.NotImplementedException(); }
    }

    public bool IsInHiddenPath
    {
        get { throw new System.NotImplementedException(); }
    }

    public bool EndAttackSummon
    {
        get { throw new System.NotImplementedException(); }
    }

    public Fsm<Character>.StateBase StateIdle
    {
        get { throw new System.NotImplementedException(); }
    }

    public Fsm<Character>.StateBase StateAttack
    {
        get { throw new System.NotImplementedException(); }
    }

    public Fsm<Character>.StateBase StateDeath
    {
        get { throw new System.NotImplementedException(); }
    }

    public virtual void Init()
    {
        throw new System.NotImplementedException();
    }

    protected virtual void StartFsm()
    {
        throw new System.NotImplementedException();
    }

    public virtual void Update()
    {
        throw new System.NotImplementedException();
    }

    public virtual void UpdateAttackTarget()
    {
        throw new System.NotImplementedException();
    }

    protected virtual Character GetAttackTarget()
    {
        throw new System.NotImplementedException();
    }

    public Fsm<Character>.StateBase GetCurrentState()
    {
        throw new System.NotImplementedException();
    }

    public void ForceIdleState()
    {
        throw new System.NotImplementedException();
    }

    public float GetMaxHealth()
    {
        throw new System.NotImplementedException();
    }

    public bool IsDead()
    {
        throw new System.NotImplementedException();
    }

    public bool IsValidTarget(Character p_character, bool p_checkRange = true)
    {
        throw new System.NotImplementedException();
    }

    public int GetAttackPriorityIndex(CharacterType p_type)
    {
        throw new System.NotImplementedException();
    }

    public float GetDistanceFromCollider(Character p_character, Vector3 p_position)
    {
        throw new System.NotImplementedException();
    }

    public void UpdateCharactersInRange()
    {
        throw new System.NotImplementedException();
    }
}
