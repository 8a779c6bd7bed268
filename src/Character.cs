using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A unit of the game: hero, minion, tower or base, of one side, with its stats asset, runtime
/// stats and a state machine. Characters of opposite sides fight when within range.
/// Damage rule: a hit takes the attack's Damage less the target's Defense, at least 1, from the
/// target's health; basic attacks come AttackSpeed times a second; at zero health the character
/// dies and its kill is fired (MinionKilled, TowerDestroyed, BaseDestroyed or BossKilled).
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

    [SerializeField]
    protected CharacterName m_characterName;
    [SerializeField]
    protected CharacterType m_characterType;
    public bool m_isEnemy;
    public CharacterStats m_stats;
    public AttackData BasicAttack = new AttackData();
    public List<CharacterType> AttackPriorityList = new List<CharacterType>();
    [SerializeField]
    protected FeedbackDispatcher m_feedback;
    [SerializeField]
    protected CharacterAnimationController m_animationController;

    protected Fsm<Character> _fsm;
    protected Fsm<Character>.StateBase _stateIdle;
    protected Fsm<Character>.StateBase _stateAttack;
    protected Fsm<Character>.StateBase _stateDeath;
    protected Character m_targetCharacter;
    protected List<Character> _charactersInRange = new List<Character>();
    protected bool _baseHeroIgnoreHotdog;

    private CharacterCurrentStats m_currentStats = new CharacterCurrentStats();
    private AttackData m_currentAttackData;
    private int m_currentLevel;
    private bool m_canUpdate = true;

    public CharacterName SelfCharacterName
    {
        get { return m_characterName; }
    }

    public CharacterType SelfCharacterType
    {
        get { return m_characterType; }
    }

    public bool IsEnemy
    {
        get { return m_isEnemy; }
    }

    public CharacterStats Stats
    {
        get { return m_stats; }
    }

    public CharacterCurrentStats CurrentStats
    {
        get { return m_currentStats; }
    }

    public int CurrentLevel
    {
        get { return m_currentLevel; }
        set { m_currentLevel = value; }
    }

    /// <summary>
    /// The number of rows of the level-up table.
    /// </summary>
    public int MaxLevel
    {
        get { return m_stats.m_LevelUpStats.Length; }
    }

    public AttackData CurrentAttackData
    {
        get { return m_currentAttackData; }
        set { m_currentAttackData = value; }
    }

    public FeedbackDispatcher Feedback
    {
        get { return m_feedback; }
    }

    public CharacterAnimationController AnimationController
    {
        get { return m_animationController; }
    }

    public bool CanUpdate
    {
        set { m_canUpdate = value; }
    }

    public Character TargetCharacter
    {
        get { return m_targetCharacter; }
    }

    /// <summary>
    /// Its walking speed; nothing while fighting or dead.
    /// </summary>
    public float BuffedSpeed
    {
        get
        {
            if (_fsm == null || _fsm.CurrentState == _stateAttack || IsDead())
            {
                return 0;
            }
            return m_currentStats.Speed;
        }
    }

    public bool IsInHiddenPath
    {
        get
        {
            MoveAlongPath l_mover = GetComponent<MoveAlongPath>();
            return l_mover != null && l_mover.GetIsInHiddenPath();
        }
    }

    /// <summary>
    /// False while a special attack waits in the attack state to be summoned.
    /// </summary>
    public bool EndAttackSummon
    {
        get { return _fsm == null || _fsm.CurrentState != _stateAttack || m_currentAttackData == BasicAttack; }
    }

    public Fsm<Character>.StateBase StateIdle
    {
        get { return _stateIdle; }
    }

    public Fsm<Character>.StateBase StateAttack
    {
        get { return _stateAttack; }
    }

    public Fsm<Character>.StateBase StateDeath
    {
        get { return _stateDeath; }
    }

    void Start()
    {
        Init();
    }

    /// <summary>
    /// Copies the stats asset into the runtime stats and builds the state machine.
    /// </summary>
    public virtual void Init()
    {
        if (m_feedback == null)
        {
            m_feedback = GetComponent<FeedbackDispatcher>();
        }
        if (m_animationController == null)
        {
            m_animationController = GetComponentInChildren<CharacterAnimationController>();
        }

        m_currentLevel = 0;
        m_currentStats.Health = m_stats.Health;
        m_currentStats.Defense = m_stats.Defense;
        m_currentStats.Speed = m_stats.Speed;
        m_currentStats.Range = m_stats.Range;
        m_currentStats.AttackSpeed = m_stats.AttackSpeed;
        m_currentStats.RewardXp = m_stats.RewardXp;
        m_currentStats.Xp = 0;
        m_currentAttackData = BasicAttack;

        StartFsm();
    }

    /// <summary>
    /// Idle, attack and death states for characters that are not heroes.
    /// </summary>
    protected virtual void StartFsm()
    {
        _stateIdle = new HeroStateIdle();
        _stateAttack = new HeroStateAttack();
        _stateDeath = new HeroStateDeath();

        Fsm<Character>.StateBase[] l_states = { _stateIdle, _stateAttack, _stateDeath };
        _fsm = new Fsm<Character>(this, l_states, _stateIdle);
    }

    public virtual void Update()
    {
        if (!m_canUpdate || _fsm == null)
        {
            return;
        }

        if (!IsDead())
        {
            UpdateAttackTarget();
        }
        _fsm.Update();
    }

    public virtual void UpdateAttackTarget()
    {
        if (m_targetCharacter == null || !IsValidTarget(m_targetCharacter))
        {
            m_targetCharacter = GetAttackTarget();
        }
    }

    /// <summary>
    /// The character in range of the most important type (AttackPriorityList), then the nearest.
    /// </summary>
    protected virtual Character GetAttackTarget()
    {
        UpdateCharactersInRange();

        Character l_best = null;
        int l_bestPriority = int.MaxValue;
        float l_bestDistance = float.MaxValue;
        foreach (Character l_character in _charactersInRange)
        {
            int l_priority = AttackPriorityList.Count > 0 ? GetAttackPriorityIndex(l_character.SelfCharacterType) : 0;
            if (l_priority < 0)
            {
                continue;
            }

            float l_distance = GetDistanceFromCollider(l_character, transform.position);
            if (l_priority < l_bestPriority || (l_priority == l_bestPriority && l_distance < l_bestDistance))
            {
                l_best = l_character;
                l_bestPriority = l_priority;
                l_bestDistance = l_distance;
            }
        }
        return l_best;
    }

    public Fsm<Character>.StateBase GetCurrentState()
    {
        return _fsm == null ? null : _fsm.CurrentState;
    }

    public void ForceIdleState()
    {
        if (_fsm == null)
        {
            return;
        }
        GoToState(_stateIdle);
    }

    /// <summary>
    /// Switches the state machine now.
    /// </summary>
    public void GoToState(Fsm<Character>.StateBase p_state)
    {
        _fsm.SetNextState(p_state);
        _fsm.ChangeState();
    }

    /// <summary>
    /// The health of a full character at its level.
    /// </summary>
    public float GetMaxHealth()
    {
        if (m_currentLevel <= 0 || m_stats.m_LevelUpStats.Length == 0)
        {
            return m_stats.Health;
        }
        return m_stats.m_LevelUpStats[Mathf.Min(m_currentLevel, m_stats.m_LevelUpStats.Length) - 1].Health;
    }

    public bool IsDead()
    {
        return _fsm != null && _fsm.CurrentState == _stateDeath;
    }

    /// <summary>
    /// A live character of the other side that can be fought (a hero only while on the field),
    /// and, with p_checkRange, within range.
    /// </summary>
    public bool IsValidTarget(Character p_character, bool p_checkRange = true)
    {
        if (p_character == null || p_character == this || !p_character.gameObject.activeInHierarchy)
        {
            return false;
        }
        if (p_character.IsEnemy == IsEnemy || p_character.IsDead() || p_character.CurrentStats.Health <= 0 || p_character.IsInHiddenPath)
        {
            return false;
        }
        Hero l_hero = p_character as Hero;
        if (l_hero != null && !l_hero.IsActive)
        {
            return false;
        }
        return !p_checkRange || GetDistanceFromCollider(p_character, transform.position) <= m_currentStats.Range;
    }

    /// <summary>
    /// Negative when the type is not in AttackPriorityList; lower is more important.
    /// </summary>
    public int GetAttackPriorityIndex(CharacterType p_type)
    {
        return AttackPriorityList.IndexOf(p_type);
    }

    /// <summary>
    /// Distance from a point to the nearest collider surface of the character, or to its centre
    /// without colliders.
    /// </summary>
    public float GetDistanceFromCollider(Character p_character, Vector3 p_position)
    {
        float l_distance = float.MaxValue;
        foreach (Collider l_collider in p_character.GetComponentsInChildren<Collider>())
        {
            l_distance = Mathf.Min(l_distance, DistanceToCollider(l_collider, p_position));
        }
        return l_distance == float.MaxValue ? Vector3.Distance(p_character.transform.position, p_position) : l_distance;
    }

    private static float DistanceToCollider(Collider p_collider, Vector3 p_position)
    {
        Transform l_transform = p_collider.transform;
        SphereCollider l_sphere = p_collider as SphereCollider;
        if (l_sphere != null)
        {
            Vector3 l_scale = l_transform.lossyScale;
            float l_radius = l_sphere.radius * Mathf.Max(Mathf.Abs(l_scale.x), Mathf.Max(Mathf.Abs(l_scale.y), Mathf.Abs(l_scale.z)));
            return Mathf.Max(0, Vector3.Distance(l_transform.TransformPoint(l_sphere.center), p_position) - l_radius);
        }
        BoxCollider l_box = p_collider as BoxCollider;
        if (l_box != null)
        {
            Vector3 l_local = l_transform.InverseTransformPoint(p_position) - l_box.center;
            Vector3 l_half = l_box.size * 0.5f;
            Vector3 l_closest = new Vector3(Mathf.Clamp(l_local.x, -l_half.x, l_half.x), Mathf.Clamp(l_local.y, -l_half.y, l_half.y), Mathf.Clamp(l_local.z, -l_half.z, l_half.z));
            return Vector3.Distance(l_transform.TransformPoint(l_closest + l_box.center), p_position);
        }
        return Vector3.Distance(l_transform.position, p_position);
    }

    /// <summary>
    /// Fills _charactersInRange with the valid targets within range.
    /// </summary>
    public void UpdateCharactersInRange()
    {
        _charactersInRange.Clear();
        foreach (Character l_character in FindObjectsOfType(typeof(Character)))
        {
            if (IsValidTarget(l_character))
            {
                _charactersInRange.Add(l_character);
            }
        }
    }

    /// <summary>
    /// Hits every valid target within the attack's range once.
    /// </summary>
    public void HitAround(AttackData p_attack)
    {
        foreach (Character l_character in FindObjectsOfType(typeof(Character)))
        {
            if (IsValidTarget(l_character, false) && GetDistanceFromCollider(l_character, transform.position) <= p_attack.Range)
            {
                l_character.TakeHit(this, p_attack.Damage);
            }
        }
    }

    /// <summary>
    /// Takes a hit; at zero health the character dies and its kill is fired.
    /// </summary>
    public void TakeHit(Character p_attacker, float p_damage)
    {
        if (IsDead())
        {
            return;
        }

        m_currentStats.Health -= Mathf.Max(1, p_damage - m_currentStats.Defense);
        if (m_currentStats.Health > 0)
        {
            return;
        }

        m_currentStats.Health = 0;
        GoToState(_stateDeath);
        if (this is Boss)
        {
            GameEventController.FireEvent(GameEventType.BossKilled, this);
        }
        else if (m_characterType == CharacterType.Minion)
        {
            GameEventController.FireEvent(GameEventType.MinionKilled, this);
        }
        else if (m_characterType == CharacterType.Tower)
        {
            GameEventController.FireEvent(GameEventType.TowerDestroyed, this);
        }
        else if (m_characterType == CharacterType.Base)
        {
            GameEventController.FireEvent(GameEventType.BaseDestroyed, this);
        }
    }

    /// <summary>
    /// Plays the clip that the animation controller maps to the state, if there is one.
    /// </summary>
    public void PlayStateAnimation(CharacterAnimation.CharacterAnimationState p_state)
    {
        if (m_animationController != null)
        {
            m_animationController.PlayAnimation(m_animationController.GetAnimationState(p_state));
        }
    }
}
