/*
 * Plays a sequence of comic slides and then loads the next scene. Start shows the first slide, and
 * Update moves on once that slide's Duration has passed, timed with real time so the time scale
 * has no effect. Each slide swaps the atlas and sprite, localizes its subtitle and restarts the
 * fade and move tweens. After the last slide the flare turns on, and a delayed call stores the
 * season and loads the scene.
 */
using System;
using UnityEngine;

public class ComicController : MonoBehaviour 
{
    #region Internal Classes

    [Serializable]
    public class ComicSlide
    {
        public UIAtlas ComicAtlas;
        public string ComicSprite;
        public string Subtitle;
        public float Duration;
    }

    #endregion


    [SerializeField]
    private UISprite m_slide;

    [SerializeField]
    private UILabel m_subtitle;

    [SerializeField]
    private GameObject m_comicFlare;

    public string NextScene;
    public LevelSelectionScreen.Seasons NextSeason;
    public float LoadLevelTime = 2.0f;

    public ComicSlide[] Slides;

    private int m_currentSlide;
    private float m_startTime;
    private float m_waitTime;

    private FeedbackDispatcher m_feedback;

    // Use this for initialization
    void Start () 
    {
        m_feedback = GetComponent<FeedbackDispatcher>();
        // Starts at -1 so that the first ChangeSlide lands on index 0.
        m_currentSlide = -1;
        m_waitTime = 5.0f;
        ChangeSlide();
    }

    // LoadLevelDelay
    private void LoadLevelDelay()
    {
        LevelSelectionScreen.CurrentSeason = NextSeason;

        LoadLevelController.LoadLevel(NextScene);
    }

    //ChangeSlide
    private void ChangeSlide()
    {
        // Once the end is reached, the start time is no longer reset, so Update calls this on
        // every frame. This guard stops the index from growing and stops the load from being
        // scheduled again.
        if (m_currentSlide >= Slides.Length) 
            return;

        m_currentSlide++;

        if (m_currentSlide >= Slides.Length) 
        {
            if (m_comicFlare != null)
                m_comicFlare.SetActive(true);

            // With Durations of 3 and 4 and a LoadLevelTime of 2, slide 1 appears at 3 s, the end
            // comes at 7 s and the load starts at 9 s.
            Invoke("LoadLevelDelay", LoadLevelTime);
            return;
        }

        ComicSlide data = Slides[m_currentSlide];

        TweenAlpha tAlpha = m_slide.GetComponent<TweenAlpha>();
        tAlpha.Reset();
        tAlpha.Play(true);

        TweenPosition tPos = m_slide.GetComponent<TweenPosition>();
        tPos.Reset();
        tPos.Play(true);

        m_slide.atlas = data.ComicAtlas;
        m_slide.spriteName = data.ComicSprite;

        m_subtitle.text = Localization.Localize(data.Subtitle);

        //Also make the subtitle fade
        tAlpha = m_subtitle.GetComponent<TweenAlpha>();
        tAlpha.Reset();
        tAlpha.Play(true);

        m_waitTime = data.Duration;
        m_startTime = Time.realtimeSinceStartup;
    }
    
    // Update
    void Update () 
    {
        if(Time.realtimeSinceStartup - m_startTime >= m_waitTime)
        {
            ChangeSlide();
        }
    }
}
