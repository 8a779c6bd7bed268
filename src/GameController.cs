using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the level together: the two heroes (one active, one on standby off the field), the
/// bases, the level's state, the switch and return cooldowns, and the result.
/// </summary>
public class GameController : MonoBehaviour
{
    public enum States
    {
        Intro, Start, Play, Win, Lose
    }

    private static GameController m_instance;

    public HeroController HeroController;
    [SerializeField]
    private Transform m_heroSpawnPoint;
    [SerializeField]
    private Character m_heroBase;
    [SerializeField]
    private Character m_enemyBase;
    [SerializeField]
    private GameObject m_towersRoot;
    [SerializeField]
    private CameraController m_cameraController;
    [SerializeField]
    private Spawner m_spawnerController;
    [SerializeField]
    private bool m_isTutorialLevel;
    public float SwitchHeroCooldown = 10f;
    public float ReturnCooldownTime = 30f;
    public float ReturnDuration = 5f;
    public int StandbyRegenPerSecond = 5;

    private Hero m_activeHero;
    private Hero m_standbyHero;
    private States m_state = States.Start;
    private int m_startFrame;
    private float m_switchCooldown;
    private float m_returnCooldown;
    private bool m_wallIsUp = true;
    private float m_timeElapsed;
    private int m_highScore;
    private LevelName m_level;
    private EventTracker m_eventTracker = new EventTracker();
    private HeroHudController m_hudController;
    private bool m_standbyResting;
    private int m_winFrame;
    private bool m_resultSaved;

    public static GameController Instance
    {
        get { return m_instance; }
    }

    public States CurrentState
    {
        get { return m_state; }
        set
        {
            m_state = value;
            m_startFrame = Time.frameCount;
        }
    }

    public Hero ActiveHero
    {
        get { return m_activeHero; }
    }

    public Hero StandbyHero
    {
        get { return m_standbyHero; }
    }

    public Character HeroBase
    {
        get { return m_heroBase; }
    }

    public Character EnemyBase
    {
        get { return m_enemyBase; }
    }

    public Transform HeroSpawnPoint
    {
        get { return m_heroSpawnPoint; }
    }

    public GameObject TowersRoot
    {
        get { return m_towersRoot; }
    }

    public CameraController CameraController
    {
        get { return m_cameraController; }
    }

    public Spawner SpawnerController
    {
        get { return m_spawnerController; }
    }

    public EventTracker EventTracker
    {
        get { return m_eventTracker; }
    }

    public HeroHudController HudController
    {
        set { m_hudController = value; }
    }

    /// <summary>
    /// The remaining part of the switch cooldown, 0 when a switch is possible.
    /// </summary>
    public float HeroCooldownPercent
    {
        get { return SwitchHeroCooldown <= 0 ? 0 : Mathf.Clamp01(m_switchCooldown / SwitchHeroCooldown); }
    }

    /// <summary>
    /// Seconds until the heroes may return to base again.
    /// </summary>
    public float ReturnCooldown
    {
        get { return m_returnCooldown; }
    }

    public float ReturnToBaseCooldown
    {
        get { return ReturnCooldownTime; }
    }

    public float ReturnToBaseDuration
    {
        get { return ReturnDuration; }
    }

    public int CurrentHighScore
    {
        get { return m_highScore; }
    }

    public bool IsTutorialLevel
    {
        get { return m_isTutorialLevel; }
    }

    /// <summary>
    /// True until the enemy wall falls.
    /// </summary>
    public bool WallIsUp
    {
        get { return m_wallIsUp; }
        set { m_wallIsUp = value; }
    }

    void Awake()
    {
        m_instance = this;

        HeroController.InstantiateHeroes(transform.parent, m_heroSpawnPoint.position);
        m_activeHero = HeroController.PrimaryHeroInstance.GetComponent<Hero>();
        m_standbyHero = HeroController.SecondaryHeroInstance.GetComponent<Hero>();
        SetOnField(m_standbyHero, false);

        m_level = LevelNamesExtensions.GetLevelName(Application.loadedLevelName);
        LevelScoreController.Instance.Clear();
        LevelScoreController.Instance.SetCurrentLevel(m_level);
        if (GameProfileController.Instance != null)
        {
            m_highScore = GameProfileController.Instance.Data.Scores[(int)m_level];
        }

        GameEventController.RegisterForEvent(gameObject, GameEventType.All, "TrackEvent");
    }

    void Update()
    {
        // The standby hero regains health off the field; its state machine exists once it started.
        if (!m_standbyResting)
        {
            m_standbyResting = true;
            m_standbyHero.SetRestoreState(StandbyRegenPerSecond);
        }

        if (m_state == States.Start && Time.frameCount > m_startFrame)
        {
            m_state = States.Play;
            // From the start of play (after the intro, if any) the camera follows the active hero.
            if (m_cameraController != null)
            {
                m_cameraController.SetFollowTarget(m_activeHero, true);
            }
        }

        if (m_state != States.Play)
        {
            return;
        }

        m_timeElapsed += Time.deltaTime;
        LevelScoreController.Instance.SetTimeElapsed(m_timeElapsed);
        m_switchCooldown = Mathf.Max(0, m_switchCooldown - Time.deltaTime);
        m_returnCooldown = Mathf.Max(0, m_returnCooldown - Time.deltaTime);
    }

    /// <summary>
    /// Counts enemy minions killed, and ends the level when a base falls.
    /// </summary>
    void TrackEvent(object[] p_params)
    {
        if (p_params.Length < 2)
        {
            return;
        }

        GameEventType l_type = (GameEventType)p_params[0];
        Character l_character = p_params[1] as Character;
        if (l_character == null)
        {
            return;
        }

        if (l_type == GameEventType.MinionKilled && l_character.IsEnemy)
        {
            m_eventTracker.MinionsKilled++;
        }

        if (m_state == States.Win || m_state == States.Lose)
        {
            return;
        }

        if (l_character == m_enemyBase)
        {
            m_state = States.Win;
            m_winFrame = Time.frameCount;
        }
        else if (l_character == m_heroBase)
        {
            m_state = States.Lose;
        }
    }

    /// <summary>
    /// Two frames after the win the result goes into the profile for the level: the best score, all
    /// missions, the minions killed and the duration. Goals that complete on seeing the win may
    /// step on the next frame, and GoalController hands their points on by the frame after.
    /// </summary>
    void LateUpdate()
    {
        if (m_state != States.Win || m_resultSaved || Time.frameCount <= m_winFrame + 1 || GameProfileController.Instance == null)
        {
            return;
        }

        m_resultSaved = true;
        int l_index = (int)m_level;
        GameProfile l_profile = GameProfileController.Instance.Data;
        l_profile.Scores[l_index] = Mathf.Max(l_profile.Scores[l_index], LevelScoreController.Instance.GetFinalScore());
        GoalController l_goals = FindObjectOfType(typeof(GoalController)) as GoalController;
        l_profile.CompletedAllMissions[l_index] |= l_goals != null && l_goals.CompletedAllMissions();
        l_profile.MinionsKilled[l_index] = m_eventTracker.MinionsKilled;
        l_profile.LevelDuration[l_index].Value = m_timeElapsed;
        GameProfileController.Instance.SaveProfile();
    }

    /// <summary>
    /// The standby hero takes the active hero's place; the other goes off the field to regain
    /// health. Refused while the switch cooldown runs.
    /// </summary>
    public void SwitchHero()
    {
        if (m_switchCooldown > 0)
        {
            return;
        }

        Hero l_leaving = m_activeHero;
        Hero l_coming = m_standbyHero;
        l_coming.CurrentNavMeshAgent.Warp(l_leaving.transform.position);
        SetOnField(l_coming, true);
        l_coming.InterruptState();
        SetOnField(l_leaving, false);
        l_leaving.CurrentNavMeshAgent.Warp(m_heroSpawnPoint.position);
        l_leaving.SetRestoreState(StandbyRegenPerSecond);

        m_activeHero = l_coming;
        m_standbyHero = l_leaving;
        m_switchCooldown = SwitchHeroCooldown;
        l_coming.PlaySwapAudio();
        if (m_cameraController != null)
        {
            m_cameraController.SetFollowTarget(l_coming, true);
        }
        GameEventController.FireEvent(GameEventType.HeroSwap, l_coming, l_leaving);
    }

    private static void SetOnField(Hero p_hero, bool p_onField)
    {
        p_hero.IsActive = p_onField;
        p_hero.ForceAttack = false;
        p_hero.TargetCharacter = null;
        foreach (exSprite l_sprite in p_hero.GetComponentsInChildren<exSprite>(true))
        {
            l_sprite.enabled = p_onField;
        }
    }

    public void ResetReturnCooldown()
    {
        m_returnCooldown = ReturnCooldownTime;
    }

    /// <summary>
    /// Time stops and the pause popup opens; closing it resumes.
    /// </summary>
    public void PauseGame()
    {
        Time.timeScale = 0;
        PopupManager.Instance.ShowPopup(PopupManager.PopupType.PAUSE, true);
        PopupManager.Instance.EventClosePopup += Resume;
    }

    private void Resume()
    {
        PopupManager.Instance.EventClosePopup -= Resume;
        Time.timeScale = 1;
    }

    public IEnumerable<Character> GetAllCharacters()
    {
        return FindObjectsOfType(typeof(Character)).Cast<Character>().ToList();
    }
}
