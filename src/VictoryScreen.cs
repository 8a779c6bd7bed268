/*
 * Victory screen that counts up a level's results in stages. Start takes a one-time snapshot of
 * time, kills, score, star thresholds and goal progress, hides the labels and stars, and sets each
 * goal label to "0/total". Update then runs the stages in a fixed order: the three goals one after
 * another, then time, then minion kills, then score with its stars. Each stage moves m_lerpHelper
 * from 0 to 1, resets it when done, and sets m_waitTime to hold the next stage. A mouse button
 * release skips straight to the final values. The button handlers reset Time.timeScale and load a
 * scene; after a season's last level, GoToNextLevel loads that season's comic.
 */
using System;
using UnityEngine;

public class VictoryScreen : MonoBehaviour {

	public string EndLevelWebVersion = "winter_2.4";
	/// <summary>
	/// In the scene with this name, the replay button is hidden.
	/// </summary>
	public string EndLevelMobileVersion ="summer_4.4";
	
	/// <summary>
	/// Each season pairs its last level with a comic scene that GoToNextLevel loads instead of
	/// level selection.
	/// </summary>
	public string FallLastLevel = "fall_1.4";
	public string FallComic = "comic_end_1_fall";
	public string WinterLastLevel = "winter_2.4";
	public string WinterComic = "comic_end_2_winter";
	public string SpringLastLevel = "spring_3.4";
	public string SpringComic = "comic_end_3_spring";
	public string SummerLastLevel = "summer_4.4";
	public string SummerComic = "comic_end_4_summer";
	
	public UILabel GameTime;
	public UILabel MinionKills;
	public UILabel GameScore;
	public GameObject FirstStar;
	public GameObject SecondStar;
	public GameObject ThirdStar;
	public GameObject ReplayButton;
	
	public UILabel MainGoal;
	public UILabel SubGoalA;
	public UILabel SubGoalB;
	
	public UILabel MainGoalProgression;
	public UILabel SubGoalAProgression;
	public UILabel SubGoalBProgression;
	
	public GameObject MainGoalCheck;
	public GameObject SubGoalACheck;
	public GameObject SubGoalBCheck;
	
	public GameObject NewRecord;
	
	public exSpriteAnimation PopsSpriteAnimation;
	public string PopsMagicAnimation = "pops_magic";
	public string PopsIdleAnimation = "pops_idle";
	/// <summary>
	/// Pause after each star, in seconds. Starts at 1.1 s and is replaced in Start by the magic
	/// clip's length when that clip exists.
	/// </summary>
	private float m_popsAnimationLength = 1.1f;
	
	/// <summary>
	/// Seconds per stage; the mission time is split evenly over three goals, so 3 s gives 1 s each.
	/// </summary>
	public float MissionAnimationDuration = 3f;
	public float TimeAnimationDuration = 1.5f;
	public float MinionAnimationDuration = 1f;
	public float ScoreAnimationDuration = 3f;
	public float WaitTimeBetweenAnimations = 0.3f;
	
	private GameController m_gameController;
	
	private float m_gameDuration;
	private int m_minionsKilled;
	private int m_finalScore;
	private int m_twoStarScore;
	private int m_threeStarScore;
	
	private bool m_finishedAllMissions;
	
	/// <summary>
	/// Copied from the public durations once in Start; the stages read only these copies.
	/// </summary>
	private float m_animMissionDuration;
	private float m_animTimeDuration;
	private float m_animMinionDuration;
	private float m_animScoreDuration;
	private float m_waitTimeBetweenAnims;
	
	/// <summary>
	/// One flag per stage; Update does nothing once all four are true.
	/// </summary>
	private bool m_animMissionFinished;
	private bool m_animTimeFinished;
	private bool m_animMinionFinished;
	private bool m_animScoreFinished;
	
	/// <summary>
	/// Progress of the running stage, from 0 to 1, reset to 0 at each stage's end.
	/// </summary>
	private float m_lerpHelper;
	/// <summary>
	/// Countdown that holds the stages; a stage advances only while it is at or below zero.
	/// </summary>
	private float m_waitTime;
	
	/// <summary>
	/// Goal being counted: 0 main, 1 sub goal A, 2 sub goal B, 3 all done.
	/// </summary>
	private int m_countMissions;
	
	private FeedbackDispatcher m_feedbackDispatcher;
		
	// Use this for initialization
	void Start () 
	{
		m_gameController = GameController.Instance;
		
		m_gameDuration = LevelScoreController.Instance.GetTimeElapsed();
		m_minionsKilled = m_gameController.EventTracker.MinionsKilled;
		m_finalScore = LevelScoreController.Instance.GetFinalScore();
		m_twoStarScore = LevelScoreController.Instance.GetTwoStarsScore();
		m_threeStarScore = LevelScoreController.Instance.GetThreeStarsScore();
		
		m_finishedAllMissions = GoalController.Instance.CompletedAllMissions();
		
		m_animMissionFinished = false;
		m_animTimeFinished = false;
		m_animMinionFinished = false;
		m_animScoreFinished = false;
		
		m_animMissionDuration = MissionAnimationDuration;
		m_animTimeDuration = TimeAnimationDuration;
		m_animMinionDuration = MinionAnimationDuration;
		m_animScoreDuration = ScoreAnimationDuration;
		
		m_waitTimeBetweenAnims = WaitTimeBetweenAnimations;
		
		if(PopsSpriteAnimation && PopsSpriteAnimation.GetAnimation(PopsMagicAnimation) != null)
		{
			m_popsAnimationLength = PopsSpriteAnimation.GetAnimation(PopsMagicAnimation).length;
			// For example, a 1.0 s clip gives (1.0 + 0.2) * 3 = 3.6 s, replacing
			// ScoreAnimationDuration.
			m_animScoreDuration = (m_popsAnimationLength + 0.2f) * 3; // because he makes magic 3 times
		}
		
		m_lerpHelper = 0f;
		m_waitTime = m_waitTimeBetweenAnims;
		
		GameTime.enabled = false;
		MinionKills.enabled = false;
		GameScore.enabled = false;
		
		FirstStar.SetActive(false);
		SecondStar.SetActive(false);
		ThirdStar.SetActive(false);
		
		this.gameObject.SetActive(true);
	
		MainGoal.text = GoalController.Instance.GetMainGoalDescription().ToUpper();
		SubGoalA.text = GoalController.Instance.GetSubGoalADescription().ToUpper();
		SubGoalB.text = GoalController.Instance.GetSubGoalBDescription().ToUpper();

		m_countMissions = 0;
		
		// Each progression string must hold "current/total"; digits[1] is the total, so "7/10"
		// starts the label as "0/10".
		string progression = GoalController.Instance.GetMainGoalProgression().ToUpper();
		
		string[] digits = progression.Split('/');
		
		MainGoalProgression.text = string.Format("0/{0}",digits[1]);
		
		progression = GoalController.Instance.GetSubGoalAProgression().ToUpper();
		
		digits = progression.Split('/');
		
		SubGoalAProgression.text = string.Format("0/{0}",digits[1]);
		
		progression = GoalController.Instance.GetSubGoalBProgression().ToUpper();
		
		digits = progression.Split('/');
		
		SubGoalBProgression.text = string.Format("0/{0}",digits[1]);
		
		if(Application.loadedLevelName.Equals(EndLevelMobileVersion))
		{
			ReplayButton.SetActive(false);
		}
		
		PlayHavenManagerWrapper.Instance.RequestContent("level_complete");
	}
	
	/// <summary>
	/// Looks up FeedbackDispatcher once, then reuses the cached reference.
	/// </summary>
	public FeedbackDispatcher Feedback
	{
		get
		{
			if(m_feedbackDispatcher == null)
				m_feedbackDispatcher = GetComponent<FeedbackDispatcher>();
			
			return m_feedbackDispatcher;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_animMissionFinished && m_animScoreFinished && m_animMinionFinished && m_animTimeFinished)
			return;
		
		// A click release ends every stage at once and writes the exact final values. Time here
		// shows total minutes, so 3725 s becomes "62:05".
		if(Input.GetMouseButtonUp(0))
		{
			m_animMissionFinished = true;
			m_animScoreFinished = true;
			m_animMinionFinished = true;
			m_animTimeFinished = true;
			
			GameTime.enabled = true;
			MinionKills.enabled = true;
			GameScore.enabled = true;
		
			TimeSpan ts = TimeSpan.FromSeconds(m_gameDuration);
			GameTime.text = string.Format("{0:D2}:{1:D2}", (ts.Hours*60)+ts.Minutes, ts.Seconds);
			
			MinionKills.text = m_minionsKilled.ToString();
			GameScore.text = m_finalScore.ToString();
			
			if(!FirstStar.activeInHierarchy)
				FirstStar.SetActive(true);
			if(!SecondStar.activeInHierarchy)
			{
				// The second star needs the two-star score or all missions finished. The third
				// star needs the three-star score or all missions finished.
				if(m_finalScore >= m_twoStarScore || m_finishedAllMissions)
					SecondStar.SetActive(true);
			}
			// The Score3Stars event fires only if the third star was not already shown, so
			// skipping after the score stage gave it does not fire again.
			if(!ThirdStar.activeInHierarchy && (m_finalScore >= m_threeStarScore || m_finishedAllMissions))
			{
				ThirdStar.SetActive(true);
				GameEventController.FireEvent(GameEventType.Score3Stars, LevelNamesExtensions.GetLevelName(Application.loadedLevelName));
			}
			
			MainGoalProgression.text = GoalController.Instance.GetMainGoalProgression().ToUpper();
			SubGoalAProgression.text = GoalController.Instance.GetSubGoalAProgression().ToUpper();
			SubGoalBProgression.text = GoalController.Instance.GetSubGoalBProgression().ToUpper();
			
			if(GoalController.Instance.MainGoal.GoalCompleted)
				MainGoalCheck.SetActive(true);
			
			if(GoalController.Instance.SubGoals[0].GoalCompleted)
				SubGoalACheck.SetActive(true);
			
			if(GoalController.Instance.SubGoals[1].GoalCompleted)
				SubGoalBCheck.SetActive(true);
			
			// A new record needs a strictly higher score than CurrentHighScore.
			if(m_finalScore > GameController.Instance.CurrentHighScore)
				NewRecord.SetActive(true);
			
			return;
		}
		
		// Each Update call subtracts Time.fixedDeltaTime; with a 0.02 step, a 0.3 s gap lasts 15
		// calls.
		m_waitTime -= Time.fixedDeltaTime;
		// The else-if chain advances only the first unfinished stage, and only once the countdown
		// has run out.
		if(!m_animMissionFinished && m_waitTime <= 0)
		{
			float missionDuration = m_animMissionDuration/3f;
			
			string progression = string.Empty;
			string[] digits;
			string texto;
			// These three checks are not chained, so when one goal finishes, the next goal starts
			// in the same call.
			if(m_countMissions == 0)
			{
				progression = GoalController.Instance.GetMainGoalProgression().ToUpper();
				digits = progression.Split('/');
				
				float numerador;
				// If parsing fails, numerador stays 0 and the label stays at "0/total".
				float.TryParse(digits[0], out numerador);
				
				m_lerpHelper += Time.fixedDeltaTime/missionDuration;
				// Mathf.Lerp clamps t to [0,1] and the cast truncates: numerador 7 at t 0.5 gives
				// 3.5, shown as "3/10".
				float animMainGoalProgression = Mathf.Lerp(0,numerador,m_lerpHelper);
				texto = string.Format("{0}/{1}",(int)animMainGoalProgression,digits[1]);
			
				// The tick sound plays only when the shown text changes, once per whole step.
				if(MainGoalProgression.text != texto)
					Feedback.Play("missions");
				
				MainGoalProgression.text = texto;
				
				if(m_lerpHelper > 1)
				{
					m_countMissions++;
					m_lerpHelper = 0f;
					
					if(GoalController.Instance.MainGoal.GoalCompleted)
						MainGoalCheck.SetActive(true);
				}
			}
			if(m_countMissions == 1)
			{
				progression = GoalController.Instance.GetSubGoalAProgression().ToUpper();
					
				digits = progression.Split('/');
				
				float numerador;
				float.TryParse(digits[0], out numerador);
				
				m_lerpHelper += Time.fixedDeltaTime/missionDuration;
				
				float animSubGoalAProgression = Mathf.Lerp(0,numerador,m_lerpHelper);
				
				texto = string.Format("{0}/{1}",(int)animSubGoalAProgression,digits[1]);
				
				if(SubGoalAProgression.text != texto)
					Feedback.Play("missions");
				
				SubGoalAProgression.text = texto;
				
				if(m_lerpHelper >= 1f)
				{
					m_countMissions++;
					m_lerpHelper = 0f;
					
					if(GoalController.Instance.SubGoals[0].GoalCompleted)
						SubGoalACheck.SetActive(true);
				}
				
			}
			if(m_countMissions == 2)
			{
				progression = GoalController.Instance.GetSubGoalBProgression().ToUpper();
				
				digits = progression.Split('/');
				
				float numerador;
				float.TryParse(digits[0], out numerador);
				
				m_lerpHelper += Time.fixedDeltaTime/missionDuration;
				float animSubGoalBProgression = Mathf.Lerp(0,numerador,m_lerpHelper);
				
				texto = string.Format("{0}/{1}",(int)animSubGoalBProgression,digits[1]);
				
				if(SubGoalBProgression.text != texto)
					Feedback.Play("missions");
				
				SubGoalBProgression.text = texto;
				
				if(m_lerpHelper >= 1f)
				{
					m_countMissions++;
					m_lerpHelper = 0f;
					
					if(GoalController.Instance.SubGoals[1].GoalCompleted)
						SubGoalBCheck.SetActive(true);
				}
			}
			// After sub goal B, resets progress, starts the gap and closes the mission stage.
			if(m_countMissions == 3)
			{
				m_waitTime = m_waitTimeBetweenAnims;
				m_lerpHelper = 0f;
				m_animMissionFinished = true;
			}
			
		}
		else if(!m_animTimeFinished && m_waitTime <= 0)
		{	
			if(!GameTime.enabled)
				GameTime.enabled = true;
			
			// Under an hour the time shows as MM:SS, for example 95 s gives "01:35"; otherwise as
			// HH:MM:SS.
			float animTime = Mathf.Lerp(0,m_gameDuration,m_lerpHelper);
			
			TimeSpan ts = TimeSpan.FromSeconds(animTime);
			
			string texto;
			if(ts.Hours == 0) 
			{
				texto = string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
			}
			else
			{	
				texto = string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
			}
			
			if(GameTime.text != texto)
				Feedback.Play("durations");
			
			GameTime.text = texto;
			
			// Progress grows after the text is drawn, so the first call shows "00:00".
			m_lerpHelper += Time.fixedDeltaTime/m_animTimeDuration;
			if(m_lerpHelper >= 1f)
			{
				m_animTimeFinished = true;
				m_lerpHelper = 0f;
				m_waitTime = m_waitTimeBetweenAnims;
				
				// Truncated steps may never show the total, so the exact duration is written at
				// the end.
				ts = TimeSpan.FromSeconds(m_gameDuration);
				if(ts.Hours == 0) 
				{
					GameTime.text = string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
				}
				else
				{	
					GameTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
				}
			}
		}
		else if(!m_animMinionFinished && m_waitTime <= 0)
		{
			if(!MinionKills.enabled)
				MinionKills.enabled = true;
			
			// Minion kills count up the same way, truncating toward the real total.
			float minionAnim = Mathf.Lerp(0,m_minionsKilled,m_lerpHelper);
			
			if(MinionKills.text != ((int)minionAnim).ToString())
				Feedback.Play("durations");
			
			MinionKills.text = ((int)minionAnim).ToString();
			
			m_lerpHelper += Time.fixedDeltaTime/m_animMinionDuration;
			if(m_lerpHelper >= 1f)
			{
				m_animMinionFinished = true;
				m_lerpHelper = 0f;
				m_waitTime = m_waitTimeBetweenAnims;
				
				MinionKills.text = m_minionsKilled.ToString();
			}
		}
		else if(!m_animScoreFinished && m_waitTime <= 0)
		{
			if(!GameScore.enabled)
				GameScore.enabled = true;
				
			float animPoints = Mathf.Lerp(0,m_finalScore,m_lerpHelper);
		
			// The first star is always given when the score stage begins. The stage then pauses
			// for the magic clip and returns before any counting.
			if(!FirstStar.activeInHierarchy)
			{
				FirstStar.SetActive(true);
				m_waitTime = m_popsAnimationLength;
				PopsSpriteAnimation.Play(PopsMagicAnimation);
				return;
			}
			else if(!SecondStar.activeInHierarchy)
			{
				// The second star appears when the running score reaches the two-star threshold or
				// all missions are done. Without missions, the text snaps to the threshold: 512
				// against 500 shows "500".
				if((int)animPoints >= m_twoStarScore || m_finishedAllMissions)
				{
					SecondStar.SetActive(true);
					m_waitTime = m_popsAnimationLength;
					PopsSpriteAnimation.Play(PopsMagicAnimation);
					
					if(!m_finishedAllMissions)
						GameScore.text = m_twoStarScore.ToString();
					
					// Returning here holds the count until the countdown, now the clip length,
					// runs out.
					return;
				}
			}
			// The third star is given when the running score reaches the three-star threshold or
			// all missions are complete, and it is shown before the count-up goes on.
			if(!ThirdStar.activeInHierarchy && ((int)animPoints >= m_threeStarScore || m_finishedAllMissions))
			{
				ThirdStar.SetActive(true);
				GameEventController.FireEvent(GameEventType.Score3Stars, LevelNamesExtensions.GetLevelName(Application.loadedLevelName));
				m_waitTime = m_popsAnimationLength;
				PopsSpriteAnimation.Play(PopsMagicAnimation);
				return;
			}
			
			// Plays the score tick only when the shown whole number changes.
			if(GameScore.text != ((int)animPoints).ToString())
				Feedback.Play("score");
			
			GameScore.text = ((int)animPoints).ToString();
			
			// Progress grows after drawing, so the score stage lasts about m_animScoreDuration of
			// steps plus the star pauses.
			m_lerpHelper += Time.fixedDeltaTime/m_animScoreDuration;
			if(m_lerpHelper >= 1f)
			{
				m_animScoreFinished = true;
				m_lerpHelper = 0f;
				m_waitTime = m_waitTimeBetweenAnims;
				// At the end, the exact score is written, the record is checked, and any star the
				// count-up missed is given from the final score.
				GameScore.text = m_finalScore.ToString();
				
				if(m_finalScore > GameController.Instance.CurrentHighScore)
					NewRecord.SetActive(true);
				
				if(!SecondStar.activeInHierarchy)
				{
					if(m_finalScore >= m_twoStarScore || m_finishedAllMissions)
					{
						SecondStar.SetActive(true);
						m_waitTime = m_popsAnimationLength;
						PopsSpriteAnimation.Play(PopsMagicAnimation);
					}
				}
				if(!ThirdStar.activeInHierarchy && (m_finalScore >= m_threeStarScore || m_finishedAllMissions))
				{
					ThirdStar.SetActive(true);
					GameEventController.FireEvent(GameEventType.Score3Stars, LevelNamesExtensions.GetLevelName(Application.loadedLevelName));
					m_waitTime = m_popsAnimationLength;
					PopsSpriteAnimation.Play(PopsMagicAnimation);
				}
				
				if(PopsSpriteAnimation != null)
				{
					// Switches Pops back to idle after one magic clip.
					Invoke("ReturnToPopsIdleAnimation",m_popsAnimationLength);	
				}
			}
		}
	}
	
	void ReturnToPopsIdleAnimation()
	{
		PopsSpriteAnimation.Play(PopsIdleAnimation);
	}
	
	private void GoHomeConfirmation()
	{
		PopupManager.Instance.ShowConfirmation(Localization.Localize("pop_up_level_selection"),"GoHome","CloseConfirmation",gameObject);
	}
	
	private void GoHome()
	{
		Time.timeScale = 1f;
		LoadLevelController.LoadLevel("level_selection");
	}
	
	private void GoToNextLevel()
	{
		Time.timeScale = 1f;
		
		// Defaults to level selection; the checks below replace it only in a season's last level,
		// so "winter_2.4" leads to "comic_end_2_winter".
		string nextLevel = "level_selection";
		if(Application.loadedLevelName.Equals(FallLastLevel))
		{
			nextLevel = FallComic;
		}
		if(Application.loadedLevelName.Equals(WinterLastLevel))
		{
			nextLevel = WinterComic;
		}
		if(Application.loadedLevelName.Equals(SpringLastLevel))
		{
			nextLevel = SpringComic;
		}
		if(Application.loadedLevelName.Equals(SummerLastLevel))
		{
			nextLevel = SummerComic;
		}
		
		LoadLevelController.LoadLevel(nextLevel);
	}
	
	private void RestartLevelConfirmation()
	{
		PopupManager.Instance.ShowConfirmation(Localization.Localize("pop_up_restart"),"RestartLevel","CloseConfirmation",gameObject);
	}
	
	private void RestartLevel()
	{
		Time.timeScale = 1f;
		// Reloads the scene now open, starting the level again.
		LoadLevelController.LoadLevel(Application.loadedLevelName);
	}
	
	private void CloseConfirmation()
	{
		PopupManager.Instance.ClosePopup(false);
	}
}
