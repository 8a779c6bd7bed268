/*
 * Runs the level's opening sequence. It freezes gameplay, pans the minimap camera along an intro
 * path, reveals the hero base with its intro animation, then chains popups and a countdown before
 * handing control to the player. Start gathers references from the GameController singleton and
 * calls StartIntro. Update then advances one timer, _time, which drives the camera, the car
 * animation, the background noise and the start label. After the car animation, Invoke calls pass
 * control through ShowInitialPopup or CheckPopupDescription, then any description popups, then
 * StartCountDown. When the countdown runs out, Update calls EndIntro, which restores spawning,
 * input and the hero base and sets _gameStartEnded so Update stops.
 */
using System;
using UnityEngine;
using Branevia.RegularShow;

public class GameStartController : MonoBehaviour
{
    public GameObject CountdownPrefab;
    public GameObject GameStartLabelPrefab;
    public InputController _inputController;
    public GameObject HudAnchor;
    public Path CameraPathIntro;

    public string GameStartLabel = "gameDay1";
    public string HeroBaseIntro = "hero_base_intro";
    public string HeroBaseBackgroundSoundName = "hero_base_pre_intro";
    public string GameStartAlert = "gameStart";

    public Character.CharacterName[] PopupDescriptions;
    public string InitialPopupText;
    public string InitialAudioName;
    public float VOFadeOut = 3f;

    private GameController _gameController;
    private Spawner _spawnerController;
    private CameraController _cameraController;
    private Character _heroBase;
    private CharacterAnimationController _heroBaseAnimationController;
    /// <summary>
    /// Default idle animation name. PlayCarAnimation overwrites it with the controller's current
    /// idle before swapping in the intro clip, so EndIntro can restore that idle afterwards.
    /// </summary>
    private string _heroBaseIdle = "hero_base_idle";

    private bool _playedCarAnimation;

    public float DelayBossIntro = 3;
    public float Duration = 8f;
    /// <summary>
    /// A percentage of the reversed camera progress. With 1, the car animation fires once progress
    /// falls to 0.01; for a Duration of 8 that is when _time reaches 7.92.
    /// </summary>
    [Range(1, 100)]
    public float CarTimeSpawn = 1;
    public float CarBackgroundSoundStart = 2f;
    public float IntervalCar = 0.5f;
    private Vector3 _carPosition = Vector3.zero;
    public float CountdownDuration = 3;
    public float IntroTextAppears = 2;
    public float IntroTextDuration = 6;
    private bool _gameStartEnded = false;

    private bool _countdown = false;

    private bool _displayedGameStartLabel = false;
    private float _time;
    /// <summary>
    /// Starts at -1 so the first ShowDescriptionPopup increments it to index 0.
    /// </summary>
    private int _currentPopup = -1;
    private UILabel _countdownLabel;
    private bool _hasDelay;

    /// <summary>
    /// StartCountDown overwrites this with CountdownDuration before setting _countdown, and Update
    /// only reads it while _countdown is set.
    /// </summary>
    private float _timeCountdown = 3f;    

    private bool m_startedNoise;

    private PlaySoundResult m_audio;

    private ProjectileBossIntro[] m_bossIntroProjectiles;

    void Start()
    {
        _gameController = GameController.Instance;
        _spawnerController = GameController.Instance.SpawnerController;
        _cameraController = GameController.Instance.CameraController;
        _heroBase = GameController.Instance.HeroBase;

        if (GameController.Instance.HeroBase.AnimationController != null)
        {
            _heroBaseAnimationController = GameController.Instance.HeroBase.AnimationController;
        }
        else
        {
            _heroBaseAnimationController = GameController.Instance.HeroBase.GetComponent<CharacterAnimationController>();
        }

        // Collected once here; the coroutine started in EndIntro enables them one at a time.
        m_bossIntroProjectiles = FindObjectsOfType(typeof(ProjectileBossIntro)) as ProjectileBossIntro[];

        StartIntro();
    }

    private void Update()
    {
        if (_gameStartEnded)
        {
            return;
        }

        // When a boss is present, the camera is held at the end of the path (percentage 1) for
        // DelayBossIntro seconds. _time is then reset to 0, so the rest of the timeline counts
        // from the end of the delay.
        if (_hasDelay)
        {
            if (_time >= DelayBossIntro)
            {
                _hasDelay = false;
                _time = 0;
            }
            else
            {
                _time += Time.deltaTime;
                MoveCamera(1f);
            }

            return;
        }

        // The background noise depends only on _time, not on whether the car animation has played,
        // and starts at most once.
        if (!m_startedNoise && _time > CarBackgroundSoundStart)
        {
            PlayCarBackgroundNoise();
            m_startedNoise = true;
        }

        // A long frame can jump past Duration before the car window; the car then plays at once.
        if (_time <= Duration || !_playedCarAnimation)
        {
            // Progress is reversed so the camera travels from the end of StartSection toward its
            // start. For example, Duration 8 and _time 2 give 0.25, which becomes 0.75.
            float _percentage = Mathf.Clamp(_time / Duration, 0, 1f);
            _percentage = 1f - _percentage;
            MoveCamera(_percentage);

            if (_percentage <= CarTimeSpawn / 100f && !_playedCarAnimation)
            {
                PlayCarAnimation();
            }            
        }

        if (_countdown)
        {
            if (_timeCountdown <= 0)
            {
                _countdownLabel.text = Localization.Localize(GameStartAlert);
                EndIntro();
                _countdown = false;
            }
            else
            {
                // Shows the remaining time plus one, floored; for example, 2.4 seconds left
                // displays "3". When the value reaches zero or below, the alert text is shown,
                // EndIntro runs, and clearing _countdown keeps it from running again.
                _countdownLabel.text = Mathf.Floor((_timeCountdown + 1)).ToString();
                _timeCountdown -= Time.deltaTime;
            }
        }

        if (_time > IntroTextAppears && !_displayedGameStartLabel)
        {
            CreateGameStartLabel();
            _displayedGameStartLabel = true;
            // Only in the Fall_1_1 scene does the missions event fire together with the start
            // label.
            if (Application.loadedLevelName.Equals(LevelNamesExtensions.GetSceneName(LevelName.Fall_1_1)))
            {
                GameEventController.FireEvent(GameEventType.ShowMissions);
            }
        }

        // _time advances after all the checks, so every check in a frame sees the value from
        // before this frame's delta.
        _time += Time.deltaTime;
    }

    private void PlayCarBackgroundNoise()
    {
        GameController.Instance.HeroBase.Feedback.Play(HeroBaseBackgroundSoundName);
    }

    /// <summary>
    /// Toggles every child Animation and SkinnedMeshRenderer. This hides and freezes the base
    /// visually while its GameObject stays active.
    /// </summary>
    private void SetHeroBase(bool p_active)
    {
        foreach (Animation _anim in _heroBase.GetComponentsInChildren<Animation>())
        {
            _anim.enabled = p_active;
        }
        foreach (SkinnedMeshRenderer _render in _heroBase.GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            _render.enabled = p_active;
        }
    }

    /// <summary>
    /// Hides the active hero and every HUD child, and disables spawning, input and base updates
    /// until EndIntro restores them.
    /// </summary>
    public void StartIntro()
    {
        _gameController.CurrentState = GameController.States.Intro;

        _gameController.ActiveHero.gameObject.SetActive(false);

        _spawnerController.EnableSpawner = false;
        _inputController.DisableInput();
        _carPosition = _heroBase.transform.position;
       

        _heroBase.CanUpdate = false;
        SetHeroBase(false);

        for (int _i = 0; _i < HudAnchor.transform.childCount; _i++)
        {
            HudAnchor.transform.GetChild(_i).gameObject.SetActive(false);
        }

        // HasBoss decides whether Update begins with the boss delay phase.
        _hasDelay = _gameController.CameraController.HasBoss;

        MoveCamera(1f);
    }

    /// <summary>
    /// Restores the idle name saved in PlayCarAnimation before forcing idle, so the base leaves the
    /// intro clip.
    /// </summary>
    public void EndIntro()
    {
        _gameController.CurrentState = GameController.States.Start;

        _spawnerController.EnableSpawner = true;
        SpawnerManager.Instance.StartSpawners();

        _inputController.EnableInput();
        _heroBase.CanUpdate = true;
        _heroBaseAnimationController.SetAnimationName(CharacterAnimation.CharacterAnimationState.IDLE, _heroBaseIdle);
        _heroBase.ForceIdleState();

        Boss _boss = GameController.Instance.EnemyBase as Boss;
        if (_boss != null)
        {
            _boss.StartBoss();
        }

        // Setting this flag makes Update return at once from now on.
        _gameStartEnded = true;

        PlayHavenManagerWrapper.Instance.RequestContent("game_play");

        Invoke("InvokeTutorialTapToMove", 1.25f);

        // Each intro projectile found in Start has its ProjectileBossIntro and Projectile
        // components enabled in turn by this coroutine.
        if (m_bossIntroProjectiles != null)
        {
            StartCoroutine(ProjectilesCR());
        }
    }

    /// <summary>
    /// Waits 0.2 seconds between projectiles. For example, three projectiles are enabled at 0, 0.2
    /// and 0.4 seconds after EndIntro.
    /// </summary>
    private System.Collections.IEnumerator ProjectilesCR()
    {
        for (int _i = 0; _i < m_bossIntroProjectiles.Length; ++_i)
        {
            ProjectileBossIntro _currentIntro = m_bossIntroProjectiles[_i];
            Projectile _currentProjectile = _currentIntro.gameObject.GetComponent<Projectile>();

            _currentIntro.enabled = true;
            _currentProjectile.enabled = true;

            yield return new WaitForSeconds(0.2f);
        }
    }

    private void InvokeTutorialTapToMove()
    {
        GameEventController.FireEvent(GameEventType.LoadFirstStage);
    }

    private void PlayCarAnimation()
    {
        SetHeroBase(true);

        _heroBase.CanUpdate = true;
        // Saves the current idle name, then maps idle to the intro clip so that ForceIdleState
        // plays the intro.
        _heroBaseIdle = _heroBaseAnimationController.GetAnimationState(CharacterAnimation.CharacterAnimationState.IDLE);
        _heroBaseAnimationController.SetAnimationName(CharacterAnimation.CharacterAnimationState.IDLE, HeroBaseIntro);
        _heroBaseAnimationController.PlayAnimation(HeroBaseIntro);
        _heroBase.ForceIdleState();

        _playedCarAnimation = true;

        // The next step of the popup chain is delayed by the intro clip's length, so it begins
        // when the clip ends.
        float _introLength = _heroBaseAnimationController.GetAnimationLength(HeroBaseIntro);

        if (!String.IsNullOrEmpty(InitialPopupText))
        {
            Invoke("ShowInitialPopup", _introLength);
        }
        else
        {
            Invoke("CheckPopupDescription", _introLength);
        }
    }

    private void ShowInitialPopup()
    {
        PopupInfo _info = new PopupInfo();
        _info.Type = PopupManager.PopupType.HELP;
        _info.Message = Localization.Localize(InitialPopupText);
        _info.ButtonCloseTarget = gameObject;
        _info.ButtonCloseFunctionToInvoke = "CloseInitialPopup";
        PopupManager.Instance.ShowPopup(_info);

        // The voice-over plays only when the current language is exactly "English".
        if (!String.IsNullOrEmpty(InitialAudioName) && Localization.instance.currentLanguage == "English")
        {
            m_audio = MasterAudio.PlaySound(InitialAudioName);
        }
    }

    private void CloseInitialPopup()
    {
        // Resets the time scale and closes the popup. It then fades any voice-over started in
        // ShowInitialPopup over VOFadeOut seconds before moving on to the description popups.
        Time.timeScale = 1f;
        PopupManager.Instance.ClosePopup();

        if (m_audio != null && m_audio.ActingVariation != null)
        {
            m_audio.ActingVariation.FadeOutNow(VOFadeOut);
        }

        CheckPopupDescription();
    }

    private void CheckPopupDescription()
    {
        // Shows again the hero hidden in StartIntro. Either branch waits IntervalCar seconds
        // before the next step.
        _gameController.ActiveHero.gameObject.SetActive(true);

        if (PopupDescriptions != null && PopupDescriptions.Length > 0)
        {
            Invoke("ShowDescriptionPopup", IntervalCar);
        }
        else
        {
            Invoke("StartCountDown", IntervalCar);
        }
    }

    private void ShowDescriptionPopup()
    {
        HudAnchor.SetActive(true);
        _currentPopup++;
        PopupInfo _info = new PopupInfo();
        _info.Type = PopupManager.PopupType.INTEL;
        _info.ButtonCloseTarget = gameObject;

        // Every entry except the last chains to CheckNextPopup; the last chains to
        // CloseDescriptionPopup, which starts the countdown. With three entries, indexes 0 and 1
        // chain onward and index 2 closes.
        _info.ButtonCloseFunctionToInvoke = _currentPopup < PopupDescriptions.Length - 1 ? "CheckNextPopup" : "CloseDescriptionPopup";
        PopupManager.Instance.ShowPopup(_info);
        // Relies on ShowPopup making the new popup CurrentPopup immediately.
        PopupDescription _descriptionPopup = PopupManager.Instance.CurrentPopup.GetComponent<PopupDescription>();
        _descriptionPopup.Show(PopupDescriptions[_currentPopup], _currentPopup < PopupDescriptions.Length - 1) ;
    }

    private void CheckNextPopup()
    {
        PopupManager.Instance.ClosePopup();
        Time.timeScale = 1f;
        if (_currentPopup < PopupDescriptions.Length - 1)
        {
            ShowDescriptionPopup();
        }
    }

    private void CloseDescriptionPopup()
    {
        Time.timeScale = 1f;
        PopupManager.Instance.ClosePopup();
        StartCountDown();
    }

    private void MoveCamera(float p_percentage)
    {
        if (CameraPathIntro != null)
        {
            // Scales StartSection's length into a distance along it: 1 gives its end and 0 its
            // start.
            float startSectionPath = CameraPathIntro.StartSection.Length * p_percentage;

            Vector3 position = CameraPathIntro.StartSection.GetAtPosition(startSectionPath);

            _cameraController.SetMinimapCameraPosition(position);
        }
    }

    private void StartCountDown()
    {
        // Reactivates the HUD children hidden in StartIntro, except any whose name contains the
        // WindowsManager background's name.
        for (int _i = 0; _i < HudAnchor.transform.childCount; _i++)
        {
            if (!HudAnchor.transform.GetChild(_i).name.Contains(WindowsManager.Instance.Background.name))
            {
                HudAnchor.transform.GetChild(_i).gameObject.SetActive(true);
            }
        }

        // Parented under the HUD at local z -15. Scale is reset to one so parenting does not
        // change its size; the label is looked up at the child path "numbers/count".
        GameObject _countdownObject = Instantiate(CountdownPrefab) as GameObject;
        _countdownObject.transform.parent = HudAnchor.transform;
        _countdownObject.transform.localPosition = new Vector3(0, 0, -15f);
        _countdownObject.transform.localScale = Vector3.one;
        _countdownLabel = _countdownObject.transform.FindChild("numbers/count").GetComponent<UILabel>();

        _timeCountdown = CountdownDuration;
        _countdown = true;
    }

    private void CreateGameStartLabel()
    {
        GameObject _messageLabel =  Instantiate(GameStartLabelPrefab) as GameObject;
        _messageLabel.transform.parent = HudAnchor.transform;
        _messageLabel.transform.localPosition = Vector3.zero;
        _messageLabel.transform.localScale = Vector3.one;

        // Uses at least 2 seconds. With IntroTextDuration 6, alpha tweens that already had a delay
        // start at 6 s, position tweens with a delay over 2 start at 5 s, and the label is
        // destroyed at 7 s. Tweens with no delay keep their timing.
        float _textDelay = Mathf.Max(IntroTextDuration, 2f);

        TweenAlpha[] _tweenAlpha = _messageLabel.GetComponents<TweenAlpha>();
        for (int i = 0; i < _tweenAlpha.Length; i++)
        {
            if (_tweenAlpha[i].delay > 0)
            {
                _tweenAlpha[i].delay = _textDelay;
            }
        }
       
        _messageLabel.GetComponent<AutoDestroy>().TimeToDestroy = IntroTextDuration + 1f;

        TweenPosition[] _tweenPosition = _messageLabel.transform.FindChild("goals/content").GetComponents<TweenPosition>();
        for (int i = 0; i < _tweenPosition.Length; i++)
        {
            if (_tweenPosition[i].delay > 2)
            {
                _tweenPosition[i].delay = _textDelay - 1f;
            }
        }
    }

}
