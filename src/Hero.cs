/*
 * Runs the player-controlled hero by turning input events from a scene InputController into
 * state-machine transitions (Idle, Attack, Move, Death, Restore), target selection with highlight
 * feedback, two special attacks and a return-to-base ability. Every input handler first checks the
 * same gate: the hero must be active, not dead and not blocking input. The abilities set
 * m_blockingInput, and in this class only EnableHeroOnReturn or the BlockingInput setter clears
 * it. Each frame Update runs the base update, checks XP against the level table and counts down
 * the special cooldowns. XP comes from kill events routed by method name to EventSomethingKilled,
 * and ReturnToBase hides the hero and then teleports and restores it through timed Invoke calls.
 */
using UnityEngine;

public class Hero : Character
{

    public FakeHeroStats FakeStats;

    public AttackData SpecialAttack1;
    public AttackData SpecialAttack2;
    public AttackData ReturnToBaseAbility;

    /// <summary>
    /// Seconds left on each special attack's cooldown. A counter only counts down while it is
    /// non-negative, so a negative value means ready.
    /// </summary>
    float m_specialAttack1Cooldown;
    float m_specialAttack2Cooldown;

    //We have a different override for the Move and Restore States
    protected HeroStateMove _stateMove;
    protected HeroStateRestore _stateRestore;

    //Hero-specific input controller.
    private InputController _inputController;
    private NavMeshAgent _navMeshAgent;

    private bool m_blockingInput;
    /// <summary>
    /// When true, UpdateAttackTarget keeps the current target. HandleAttackMove sets it, and
    /// HandleMove and HandleReturn clear it.
    /// </summary>
    private bool m_forceAttack;
    protected bool m_IsTowerClick;

    public bool m_isActive = true;

    /// <summary>
    /// Fraction of the cooldown still remaining, clamped to 0..1. For example, Cooldown 10 with 4
    /// seconds left gives 0.4, and the -1 set by Init gives 0.
    /// </summary>
    public float SpecialAttack1CooldownPercent
    {
        get
        {
            return Mathf.Clamp(m_specialAttack1Cooldown / SpecialAttack1.Cooldown, 0.0f, 1.0f);
        }
    }

    /// <summary>
    /// Same as SpecialAttack1CooldownPercent, using SpecialAttack2 and its own counter.
    /// </summary>
    public float SpecialAttack2CooldownPercent
    {
        get
        {
            return Mathf.Clamp(m_specialAttack2Cooldown / SpecialAttack2.Cooldown, 0.0f, 1.0f);
        }
    }

    public bool IsActive
    {
        get
        {
            return m_isActive;
        }
        set
        {
            m_isActive = value;
        }
    }

    public bool BlockingInput
    {
        get
        {
            return m_blockingInput;
        }
        set
        {
            m_blockingInput = value;
        }
    }

    public bool ForceAttack
    {
        get
        {
            return m_forceAttack;
        }
        set
        {
            m_forceAttack = value;
        }
    }

    public HeroStateMove StateMove
    {
        get
        {
            return _stateMove;
        }
    }

    public HeroStateRestore StateRestore
    {
        get
        {
            return _stateRestore;
        }
    }

    public NavMeshAgent CurrentNavMeshAgent
    {
        get
        {
            return _navMeshAgent;
        }
    }

    //Overriding TargetCharacter in order to appropriately disable/enable Target feedbacks
    public Character TargetCharacter
    {
        get
        {
            return m_targetCharacter;
        }
        // Every target change in this class goes through this setter. The old target goes back to
        // target_default before the new one plays target_selection, and assigning null only clears
        // the old highlight.
        set
        {
            //Do this before changing the actual target.
            if (m_targetCharacter != null && m_targetCharacter.Feedback != null)
            {
                m_targetCharacter.Feedback.Play("target_default");
            }

            m_targetCharacter = value;

            if (m_targetCharacter != null && m_targetCharacter.Feedback != null)
            {
                m_targetCharacter.Feedback.Play("target_selection");
            }
        }
    }

    public override void Init()
    {
        base.Init();

        //Initial Cooldowns.
        m_specialAttack1Cooldown = -1.0f;
        // -1 keeps both specials out of the countdown in UpdateSpecialCooldowns and reads as 0
        // percent remaining.
        m_specialAttack2Cooldown = -1.0f;

        //Initial Input block conditions.
        m_forceAttack = false;
        m_blockingInput = false;

        //Input setup
        GameObject l_inputObject = GameObject.Find("InputController");
        // The controller is found by GameObject name. If no object named InputController exists,
        // no handlers are subscribed and the hero never receives player input.
        _inputController = l_inputObject != null ? l_inputObject.GetComponent<InputController>() : null;

        if (_inputController != null)
        {
            // Each input event maps to one handler below. The handlers re-check the
            // active/death/blocking gate themselves, so events may arrive at any time.
            _inputController.Attack1 += HandleAttack1;
            _inputController.Attack2 += HandleAttack2;
            _inputController.AbilityReturn += HandleReturn;
            _inputController.ActionMove += HandleMove;
            _inputController.ActionTower += HandleTowerSelection;
            _inputController.ActionEnemy += HandleEnemySelection;
            _inputController.ActionBase += HandleBaseSelection;
        }

        // The hero's GameObject must carry a NavMeshAgent because the next line dereferences it.
        // Rotation updates are turned off, so the agent moves the transform without turning it.
        _navMeshAgent = GetComponent<NavMeshAgent>();
        _navMeshAgent.updateRotation = false;

        //Register to receive kill events so we can gain experience.
        GameEventController.RegisterForEvent(this.gameObject, GameEventType.All, "EventSomethingKilled");
        ForceIdleState();
    }

    protected override void StartFsm()
    {
        // The Move and Restore state objects are Hero fields, exposed through StateMove and
        // StateRestore for HandleAttackMove and SetRestoreState.
        _stateIdle = new HeroStateIdle();
        _stateAttack = new HeroStateAttack();
        _stateMove = new HeroStateMove();
        _stateDeath = new HeroStateDeath();
        _stateRestore = new HeroStateRestore();

        Fsm<Character>.StateBase[] l_states = { StateIdle, StateAttack, StateMove, StateDeath, StateRestore };

        // Idle is the starting state of the machine.
        _fsm = new Fsm<Character>(this, l_states, StateIdle);
    }

    public override void Update()
    {
        // Order per frame: base update first, then the level check, then the cooldown countdown.
        base.Update();
        CheckLevelUp();
        UpdateSpecialCooldowns();
    }

    //Updates the special cooldowns.
    public void UpdateSpecialCooldowns()
    {
        // Once a counter drops below zero it stops, so it settles slightly negative. For example,
        // 0.01 left with a 0.016 frame ends at -0.006.
        if(m_specialAttack1Cooldown >= 0)
        {
            m_specialAttack1Cooldown -= Time.deltaTime;
        }

        if(m_specialAttack2Cooldown >= 0)
        {
            m_specialAttack2Cooldown -= Time.deltaTime;
        }
    }

    public void ResetSpecialCooldowns()
    {
        // Zero still counts as non-negative, so the next UpdateSpecialCooldowns subtracts one
        // frame and the counter then stops just below zero.
        m_specialAttack1Cooldown = 0;
        m_specialAttack2Cooldown = 0;
    }

    public void HandleAttack1()
    {
        // Shared gate used by every input handler: an inactive hero (the secondary hero, or one
        // that is teleporting), a dead one, or one in the middle of an ability ignores the input.
        if (!m_isActive || _fsm.CurrentState == _stateDeath || m_blockingInput)
        {
            return;
        }

        // Specials start only when EndAttackSummon is true.
        if(!EndAttackSummon)
        {
            return;
        }

        CurrentAttackData = SpecialAttack1;
        // The cooldown starts when the attack is requested, and SpecialAttack1CooldownPercent
        // reads it from here on.
        m_specialAttack1Cooldown = SpecialAttack1.Cooldown;

        if (_fsm.CurrentState != StateAttack)
        {
            _fsm.SetNextState(StateAttack);
            _fsm.ChangeState();
        }
        else
        {
            // If the hero is already attacking, the machine is pushed through Idle and Attack is
            // queued again, so the special starts as a fresh Attack entry. The data is assigned
            // again after the Idle change so the queued Attack uses the special.
            _fsm.SetNextState(StateIdle);
            _fsm.ChangeState();
            CurrentAttackData = SpecialAttack1;
            _fsm.SetNextState(StateAttack);
        }

        // Input stays blocked until m_blockingInput is cleared, which in this class happens only
        // in EnableHeroOnReturn or through the BlockingInput setter.
        m_blockingInput = true;
    }

    public void HandleAttack2()
    {
        // Mirrors HandleAttack1, using SpecialAttack2 and its own cooldown counter.
        if (!m_isActive || _fsm.CurrentState == _stateDeath || m_blockingInput)
        {
            return;
        }

        if (!EndAttackSummon)
        {
            return;
        }

        CurrentAttackData = SpecialAttack2;
        m_specialAttack2Cooldown = SpecialAttack2.Cooldown;

        if (_fsm.CurrentState != StateAttack)
        {
            _fsm.SetNextState(StateAttack);
            _fsm.ChangeState();
        }
        else
        {
            _fsm.SetNextState(StateIdle);
            _fsm.ChangeState();
            CurrentAttackData = SpecialAttack2;
            _fsm.SetNextState(StateAttack);
        }

        m_blockingInput = true;
    }

    /// <summary>
    /// The component on the given transform, or null when there is none (above the scene root).
    /// </summary>
    private static T ComponentOf<T>(Transform p_transform) where T : Component
    {
        return p_transform != null ? p_transform.GetComponent<T>() : null;
    }

    public void HandleTowerSelection(Transform p_tower)
    {
        if (!m_isActive || _fsm.CurrentState == _stateDeath || p_tower == null || m_blockingInput)
        {
            return;
        }

        // The clicked transform may be the tower itself or a child of it; the parent, if any, is
        // checked first.
        Tower l_tower = (ComponentOf<Tower>(p_tower.transform.parent) ?? p_tower.transform.GetComponent<Tower>());

        // The click is ignored if it hits something without a Tower component, a friendly tower,
        // or a target that IsValidTarget rejects.
        if (l_tower == null)
        {
            return;
        }

        if (!l_tower.m_isEnemy)
        {
            return;
        }

        if (!IsValidTarget(l_tower, false))
        {
            return;
        }

        // A new tower becomes the target and plays tower_selected. The hero walks to it unless it
        // is already attacking with the tower in range; for example, Range 2 and a tower 3 units
        // away triggers the move. Clicking the current target only restarts the approach when the
        // hero is not attacking.
        if (l_tower != m_targetCharacter)
        {
            TargetCharacter = l_tower;
            l_tower.Feedback.Play("tower_selected");

            if (_fsm.CurrentState != _stateAttack || Vector3.Distance(l_tower.transform.position, transform.position) > CurrentStats.Range)
            {
                HandleAttackMove(m_targetCharacter.transform.position);
            }
        }
        else
        {
            if (_fsm.CurrentState != _stateAttack)
            {
                HandleAttackMove(m_targetCharacter.transform.position);
            }
        }

    }

    public void HandleEnemySelection(Transform p_enemy)
    {
        if (!m_isActive || _fsm.CurrentState == _stateDeath || p_enemy == null || m_blockingInput)
        {
            return;
        }

        // Same resolution as for towers: the parent's Character is preferred over the clicked
        // transform's own.
        Character l_enemy = (ComponentOf<Character>(p_enemy.transform.parent) ?? p_enemy.transform.GetComponent<Character>());

        if (l_enemy == null)
        {
            return;
        }

        if(!l_enemy.m_isEnemy)
        {
            return;
        }

        if(!IsValidTarget(l_enemy, false))
        {
            return;
        }

        // Same target rules as HandleTowerSelection, but without a selection feedback.
        if (l_enemy != m_targetCharacter)
        {
            TargetCharacter = l_enemy;

            if(_fsm.CurrentState != _stateAttack || Vector3.Distance(l_enemy.transform.position, transform.position) > CurrentStats.Range)
            {
                HandleAttackMove(m_targetCharacter.transform.position);
            }
        }
        else
        {
            if(_fsm.CurrentState != _stateAttack)
            {
                HandleAttackMove(m_targetCharacter.transform.position);
            }
        }
    }

    public void HandleBaseSelection(Transform p_base)
    {
        if (!m_isActive || _fsm.CurrentState == _stateDeath || p_base == null || m_blockingInput)
        {
            return;
        }

        // The clicked collider may sit up to two levels below the base's Character component; the
        // outermost level that exists is tried first.
        Transform l_parent = p_base.transform.parent;
        Character l_enemy = (ComponentOf<Character>(l_parent != null ? l_parent.parent : null) ?? ComponentOf<Character>(l_parent)) ?? p_base.transform.GetComponent<Character>();

        // While the wall is up, only a MiniBaseEnemy can be selected from a base click; a click on
        // the enemy base itself is a click on the wall, handled below.
        if(GameController.Instance.WallIsUp && l_enemy != null && l_enemy.SelfCharacterName != CharacterName.MiniBaseEnemy && l_enemy.SelfCharacterName != CharacterName.BaseEnemy)
        {
            return;
        }

        if (l_enemy == null)
        {
            return;
        }

        if (!l_enemy.m_isEnemy)
        {
            return;
        }

        if (!IsValidTarget(l_enemy, false))
        {
            return;
        }

        //Actual click on the wall - Move to the adjacent
        if(GameController.Instance.WallIsUp && l_enemy.SelfCharacterName == CharacterName.BaseEnemy)
        {
            HandleMove(l_enemy.transform.position);
            return;
        }

        // From here it matches the tower path, except that base_selected plays only when the base
        // has a Feedback.
        if (l_enemy != m_targetCharacter)
        {
            TargetCharacter = l_enemy;

            if (l_enemy.Feedback != null)
            {
                l_enemy.Feedback.Play("base_selected");
            }

            if (_fsm.CurrentState != _stateAttack || Vector3.Distance(l_enemy.transform.position, transform.position) > CurrentStats.Range)
            {
                HandleAttackMove(m_targetCharacter.transform.position);
            }
        }
        else
        {
            if (_fsm.CurrentState != _stateAttack)
            {
                HandleAttackMove(m_targetCharacter.transform.position);
            }
        }
    }

    private void HandleAttackMove(Vector3 p_movePosition)
    {
        if (!m_isActive || _fsm.CurrentState == _stateDeath || m_blockingInput)
        {
            return;
        }

        // Marks the approach as a forced attack, so UpdateAttackTarget keeps this target while it
        // is alive and not in a hidden path.
        m_forceAttack = true;

        // The destination is set in both cases, but the Move state is entered only when the hero
        // isn't already moving. A click during a walk therefore just retargets the walk.
        if (StateMove.IsMoving)
        {
            StateMove.SetDestination(p_movePosition);
        }
        else
        { 
            StateMove.SetDestination(p_movePosition);
            _fsm.SetNextState(StateMove);
            _fsm.ChangeState();
        }
    }

    public void HandleMove(Vector3 p_movePosition)
    {
        if (!m_isActive || _fsm.CurrentState == _stateDeath || m_blockingInput)
        {
            return;
        }

        // A plain move drops the target and the forced attack, so UpdateAttackTarget goes back to
        // picking targets by itself through GetAttackTarget.
        m_forceAttack = false;
        TargetCharacter = null;

        if (StateMove.IsMoving)
        {
            StateMove.SetDestination(p_movePosition);
        }
        else
        {
            StateMove.SetDestination(p_movePosition);
            _fsm.SetNextState(StateMove);
            _fsm.ChangeState();
        }

        // Move events fire only in tutorial levels.
        if(GameController.Instance.IsTutorialLevel)
        {
            GameEventController.FireEvent(GameEventType.Move);
        }
    }

    public void HandleReturn()
    {
        if(!m_isActive || _fsm.CurrentState == _stateDeath || m_blockingInput)
        {
            return;
        }

        // The return ability is played through the Attack state, using the same
        // restart-through-Idle pattern as the specials. Target and forced attack are cleared first
        // so no earlier target survives.
        CurrentAttackData = ReturnToBaseAbility;
        m_forceAttack = false;
        TargetCharacter = null;


        if (_fsm.CurrentState != StateAttack)
        {
            _fsm.SetNextState(StateAttack);
            _fsm.ChangeState();
        }
        else
        {
            _fsm.SetNextState(StateIdle);
            _fsm.ChangeState();
            CurrentAttackData = ReturnToBaseAbility;
            _fsm.SetNextState(StateAttack);
        }

        // EnableHeroOnReturn is the method in this class that clears this block.
        m_blockingInput = true;
    }

    public float GetInvalidAttackAngle()
    {
        // Returns 20 for Tower and Base targets, and 0 for Minions, other types or no target. The
        // range test gives the same value on both branches.
        if (m_targetCharacter == null)
        {
            return 0.0f;
        }

        float l_angleIgnored = 0.0f;

        switch (m_targetCharacter.SelfCharacterType)
        {
            case CharacterType.Tower:

                if (CurrentStats.Range < 1.6)
                {
                    l_angleIgnored = 20.0f;
                }
                else
                {
                    l_angleIgnored = 20.0f;
                }
                break;

            case CharacterType.Base:

                if(CurrentStats.Range < 1.6)
                {
                    l_angleIgnored = 20.0f;
                }
                else
                {
                    l_angleIgnored = 20.0f;
                }
                break;

            case CharacterType.Minion:

                if (CurrentStats.Range < 1.6)
                {
                    l_angleIgnored = 0.0f;
                }
                else
                {
                    l_angleIgnored = 0.0f;
                }
                break;

            default:

                l_angleIgnored = 0.0f;
                break;
        }

        return l_angleIgnored;
    }

    //Overriding to account for Force Attack cases.
    public override void UpdateAttackTarget()
    {
        //If we're forcing the Attack State, we will keep our target, unless it's an invalid one.
        if (m_forceAttack && TargetCharacter != null && TargetCharacter.CurrentStats.Health > 0 && !TargetCharacter.IsInHiddenPath)
        {
            return;
        }

        //If we have no target or if the target is no longer valid, we search for a new attack target.
        if (m_targetCharacter == null || !IsValidTarget(m_targetCharacter))
        {
            // The checks run in order: a forced target is kept first, then a missing or invalid
            // target is replaced. The replacement may be null when nothing is in range.
            TargetCharacter = GetAttackTarget();
            return;
        }

        //If we don't have a targeter and our target does not have the current character as a targeter,
        //We check to see if we can get a better target.

        //If our targeted enemy already has a target, we will reassign ourselves to him
        if (!m_forceAttack && m_targetCharacter.TargetCharacter != this)
        {
            // Only an unforced hero switches, and only to a candidate that already targets this
            // hero. Since GetAttackTarget favours attackers of the hero at equal priority, this
            // lets the hero answer whoever is hitting it.
            Character l_attackTarget = GetAttackTarget();

            if (l_attackTarget != null && l_attackTarget.TargetCharacter == this)
            {
                TargetCharacter = l_attackTarget;
            }
        }
    }

    //We override character target acquisition to prioritize Bases and Towers (though we never really use Towers as a priority), and to ignore
    //attacks from Hotdog if we're not a base.
    protected override Character GetAttackTarget()
    {
        // A lower priority index wins. l_currentPriority starts at the list length, so any listed
        // type (index 0..Count-1) is accepted at first; with no list, every candidate evaluates to
        // 0.
        Character l_attackTarget = null;

        float l_distanceToAttackTarget = float.PositiveInfinity;
        bool l_usePriority = AttackPriorityList != null && AttackPriorityList.Count > 0;
        int l_currentPriority = l_usePriority ? AttackPriorityList.Count : 0;
        int l_evaluatedPriority = l_currentPriority;


        // Refreshes _charactersInRange, which is the only source of candidates.
        UpdateCharactersInRange();

        //Get all valid enemies.
        for (int i = 0; i < _charactersInRange.Count; i++)
        {
            Character l_consideredCharacter = _charactersInRange[i];

            //We will allow the use of the DefaultPriority for the Hero since we will use the Hotdog as a target
            //only if we are outside of our default priority list.
            l_evaluatedPriority = l_usePriority ? GetAttackPriorityIndex(l_consideredCharacter.SelfCharacterType) : 0;


            //If we have a null target, or if the target type is not in our priority list, continue.
            if (l_evaluatedPriority < 0 || l_evaluatedPriority > l_currentPriority || l_consideredCharacter == null)
            {
                // A negative index means the type isn't in the list. An index worse than the best
                // found so far is skipped.
                continue;
            }

            //If the character is the HotDog and we are a Tower, we will continue
            if (SelfCharacterType == CharacterType.Tower && l_consideredCharacter.SelfCharacterName == CharacterName.EnemyHotDog)
            {
                continue;
            }

            //If the character is the Hotdog and we are the Hero but our priority is not the dog
            //(In our list, the Reinheart logic will cause the CurrentPriority to be of index 0)
            //we continue.
            if (_baseHeroIgnoreHotdog && SelfCharacterName == CharacterName.BaseHero && l_consideredCharacter.SelfCharacterName == CharacterName.EnemyHotDog)
            {
                continue;
            }

            float l_consideredDistance = float.MaxValue;

            if(l_consideredCharacter.SelfCharacterType == CharacterType.Base)
            {
                // Bases are measured with GetDistanceFromCollider and all other characters centre
                // to centre. The same rule fills l_distanceToAttackTarget below.
                l_consideredDistance = GetDistanceFromCollider(l_consideredCharacter, gameObject.transform.position);
            }
            else
            {
                l_consideredDistance = Vector3.Distance(l_consideredCharacter.transform.position, this.transform.position);
            }

            //If we have a new higher priority check the actual distances.
            if (l_evaluatedPriority < l_currentPriority)
            {
                // A strictly better priority wins regardless of distance or whom the candidate
                // targets. For example, with list length 3 a minion at index 2 is taken first,
                // then a base at index 0 replaces it.
                l_currentPriority = l_evaluatedPriority;
                l_attackTarget = l_consideredCharacter;

                if (l_consideredCharacter.SelfCharacterType == CharacterType.Base)
                {
                    l_distanceToAttackTarget = GetDistanceFromCollider(l_consideredCharacter, gameObject.transform.position);
                }
                else
                {
                    l_distanceToAttackTarget = Vector3.Distance(l_consideredCharacter.transform.position, this.transform.position);
                }

                continue;
            }

            //If we don't have a current target, set it now.
            if (l_attackTarget == null)
            {
                // From here on the priorities are equal, and the first candidate is taken as it
                // is. Without a priority list, this is how the first candidate gets chosen.
                l_currentPriority = l_evaluatedPriority;
                l_attackTarget = l_consideredCharacter;
                l_distanceToAttackTarget = l_consideredDistance;
            }
            else if (l_consideredCharacter.TargetCharacter == this)
            {
                //Again, if we have equal priority, we check first to see if we don't have a current target.
                //We will always prioritize characters targeting us - we don't want anyone running our mercenaries!

                if(l_attackTarget.TargetCharacter != this)
                {
                    // A candidate that targets the hero replaces a pick that doesn't. Between two
                    // that both target the hero, the first one found stays.
                    l_currentPriority = l_evaluatedPriority;
                    l_attackTarget = l_consideredCharacter;
                    l_distanceToAttackTarget = l_consideredDistance;
                }
            }
            else if (l_attackTarget.TargetCharacter != this && l_consideredDistance < l_distanceToAttackTarget)
            {
                //Finally, if we have the same priority as the current target, we check the distance and update if necessary.

                l_currentPriority = l_evaluatedPriority;
                // Distance only decides when the current pick isn't targeting the hero, so an
                // attacker of the hero is never traded for a nearer enemy that isn't attacking.
                l_attackTarget = l_consideredCharacter;
                l_distanceToAttackTarget = l_consideredDistance;
            }
        }


        // Returns null when nothing in range passes the filters.
        return l_attackTarget;
    }

    public void ReturnToBase()
    {
        // Runs only during Play and only while the hero is alive.
        if(GameController.Instance.CurrentState != GameController.States.Play)
        {
            return;
        }

        if (IsDead())
        {
            return;
        }

        IsActive = false;
        // The agent is disabled before the teleport so MoveHeroToSpawn can set the position
        // directly, and MoveHeroToSpawn re-enables it.
        CurrentNavMeshAgent.enabled = false;

        exSprite l_sprite = GetComponentInChildren<exSprite>();
        if (l_sprite)
        {
            l_sprite.enabled = false;
        }

        // Only the first RangeController and the first LifeBar found, counting inactive ones, are
        // hidden. EnableHeroOnReturn shows the same first matches again.
        RangeController[] l_rangeControllers = GetComponentsInChildren<RangeController>(true);

        if (l_rangeControllers.Length > 0)
        {
            l_rangeControllers[0].gameObject.SetActive(false);
        }

        LifeBar[] l_lifebar = GetComponentsInChildren<LifeBar>(true);

        if (l_lifebar.Length > 0)
        {
            l_lifebar[0].gameObject.SetActive(false);
        }

        float l_returnToBaseTime = GameController.Instance.ReturnToBaseDuration;


        if (Feedback != null)
        {
            Feedback.Play("teleport_start");
        }

        // Invoke calls methods by name, so these three strings must match the methods below. With
        // a 2-second duration, the move happens at 0.8 s, the particles at 1.6 s and the restore
        // at 2 s.
        Invoke("MoveHeroToSpawn", 0.4f * l_returnToBaseTime);
        Invoke("PlayReturnParticles", 0.8f * l_returnToBaseTime);
        Invoke("EnableHeroOnReturn", l_returnToBaseTime);

        // The return cooldown restarts when the teleport begins, not when it ends.
        GameController.Instance.ResetReturnCooldown();
    }

    void MoveHeroToSpawn()
    {
        // Runs while the hero is still inactive and its sprite hidden, and the agent comes back on
        // at the new spot.
        transform.position = GameController.Instance.HeroSpawnPoint.position;
        CurrentNavMeshAgent.enabled = true;
    }

    void PlayReturnParticles()
    {
		if (Feedback != null)
		{
            Feedback.Play("teleport_end");
		}
    }

    void EnableHeroOnReturn()
    {
        // Clears the block set by HandleReturn and undoes ReturnToBase's changes, except the
        // NavMeshAgent, which MoveHeroToSpawn has already re-enabled.
        m_blockingInput = false;
        IsActive = true;

        exSprite l_sprite = GetComponentInChildren<exSprite>();
        if (l_sprite)
        {
            l_sprite.enabled = true;
        }

        RangeController[] l_rangeControllers = GetComponentsInChildren<RangeController>(true);

        if (l_rangeControllers.Length > 0)
        {
            l_rangeControllers[0].gameObject.SetActive(true);
        }

        LifeBar[] l_lifebar = GetComponentsInChildren<LifeBar>(true);

        if (l_lifebar.Length > 0)
        {
            l_lifebar[0].gameObject.SetActive(true);
        }

        GameEventController.FireEvent(GameEventType.Teleport);
    }

    public void PlaySwapAudio()
    {
        if (Feedback != null)
        {
            Feedback.Play("swap_audio");
        }
    }

    public void SpawnHero()
    {
        // Places the hero at the HeroBase position without touching the NavMeshAgent.
        Character l_base = GameController.Instance.HeroBase;
        transform.position = l_base.transform.position;
    }


    public void CheckLevelUp()
    {
        //If we have a level greater than our imposed max level, we return.
        if (CurrentLevel < 0 || CurrentLevel >= Stats.m_LevelUpStats.Length)
        {
            // The hero levels only while CurrentLevel indexes the table, so a hero at the table's
            // length stops levelling.
            return;
        }

        // Runs every frame, and the thresholds are cumulative: XP isn't reset, only clamped to the
        // threshold, so any surplus is lost. For example, threshold 100 with 130 XP leaves 100 XP
        // at level 1, and the next level waits for the level-1 entry's XP.
        if (CurrentStats.Xp >= GetRequiredXpByLevel(CurrentLevel))
        {
            CurrentStats.Xp = GetRequiredXpByLevel(CurrentLevel);
            LevelUp();
        }
    }

    public void LevelUp()
    {
        // Entry CurrentLevel holds the stats for the next level; they are copied before the
        // increment, so leaving level 0 applies entry 0. Health is overwritten with the table
        // value.
        if (CurrentLevel <= Stats.m_LevelUpStats.Length - 1)
        {
            CurrentStats.Health = Stats.m_LevelUpStats[CurrentLevel].Health;
            CurrentStats.Defense = Stats.m_LevelUpStats[CurrentLevel].Defense;
            CurrentStats.Speed = Stats.m_LevelUpStats[CurrentLevel].Speed;
            CurrentStats.AttackSpeed = Stats.m_LevelUpStats[CurrentLevel].AttackSpeed;
            CurrentStats.Range = Stats.m_LevelUpStats[CurrentLevel].Range;

            CurrentLevel++;
        }

        // The LevelUp event and the level_up feedback fire even when the level didn't change.
        GameEventController.FireEvent(GameEventType.LevelUp, CurrentLevel, this);

        FeedbackDispatcher l_dispatcher = GetComponent<FeedbackDispatcher>();

        if (l_dispatcher != null)
        {
            l_dispatcher.Play("level_up");
        }
    }

    public void SetRestoreState(int p_restore)
    {
        // Only queues the Restore state; unlike the input handlers, it makes no ChangeState call
        // here.
        StateRestore.RegenPerSecond = p_restore;
        _fsm.SetNextState(StateRestore);
    }

    public void InterruptState()
    {
        // Queues Idle without calling ChangeState.
        _fsm.SetNextState(StateIdle);
    }

    public int GetRequiredXpByLevel(int p_level)
    {
        if (p_level < 0) {
            // Negative levels give -1, and levels past the table reuse the last entry's XP. For
            // example, with three entries, level 5 returns entry 2's XP.
            return -1;
        } 
        
        if (p_level < m_stats.m_LevelUpStats.Length) { 
            return Stats.m_LevelUpStats[p_level].Xp; }
        if (p_level >= m_stats.m_LevelUpStats.Length)
        {
            return Stats.m_LevelUpStats[Stats.m_LevelUpStats.Length - 1].Xp; 
        }
        
        return -1;
    }

    public float GetXpPercentToNextLevel()
    {
        float percent = 0.0f;

        if (CurrentLevel >= MaxLevel)
        {
            percent = 1.0f;
        }
        else if (CurrentLevel > 0)
        {
            // Computes progress within the current level band. For example, thresholds 100 and 250
            // at level 1 with 175 XP give (175-100)/(250-100) = 0.5, capped at 1.
            float l_currentLevelXpRequired = GetRequiredXpByLevel(CurrentLevel - 1);
            float l_deltaXpLevelUp = GetRequiredXpByLevel(CurrentLevel);
            percent = Mathf.Min((CurrentStats.Xp - l_currentLevelXpRequired) / (l_deltaXpLevelUp - l_currentLevelXpRequired), 1.0f);
        }
        else if (CurrentLevel <= 0)
        {
            // At level 0 there is no previous threshold, so progress is XP divided by the first
            // threshold.
            float l_deltaXpLevelUp = GetRequiredXpByLevel(CurrentLevel);
            percent = Mathf.Min(CurrentStats.Xp / l_deltaXpLevelUp, 1.0f);
        }

        return percent;
    }

    void EventSomethingKilled(object[] p_params)
    {
        // Reached by name through RegisterForEvent in Init, so this method's name must stay in
        // step with that string. It expects the event type in p_params[0] and the killed Character
        // in p_params[1].
        if(p_params == null || p_params.Length < 2 || !(p_params[0] is GameEventType))
        {
            return;
        }

        // Only the active hero collects XP, so each kill rewards one hero.
        if(this != GameController.Instance.ActiveHero)
        {
            return;
        }

        GameEventType l_eventType = (GameEventType)p_params[0];
        Character l_character = p_params[1] as Character;

        if (l_character == null || !l_character.IsEnemy)
        {
            return;
        }

        //Rudimentary state Machine
        switch(l_eventType)
        {
            // Only minion kills and destroyed towers give XP, each worth the killed character's
            // RewardXp. CheckLevelUp applies the new total on the next Update.
            case GameEventType.MinionKilled:
            case GameEventType.TowerDestroyed:
                this.CurrentStats.Xp += l_character.CurrentStats.RewardXp;
                break;

            default:
                break;
        }
    }
}
