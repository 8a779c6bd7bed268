/*
 * Tracks one main goal and a list of sub goals, shows each change in a popup, and builds the
 * localized text the popup and other screens use. Every frame, Update compares each goal's live
 * completion flag and step flag with the last state it recorded, and queues any goal that changed.
 * Queued goals are shown one at a time: Show dequeues a goal, fills the labels and slider, and
 * plays the tween forward. When that tween finishes, Hide is scheduled five seconds later, and the
 * next goal can only appear after the backward tween has finished. Queuing a completed main goal
 * also makes the enemy wall fall, and each time a completed sub goal is queued it is reported to
 * the level score controller.
 */
using UnityEngine;
using System;
using System.Collections;



public class GoalController : MonoBehaviour 
{


	/// <summary>
	/// Set on the main goal and every sub goal in InitializeGoals. Its Fall is called whenever the
	/// main goal is queued while completed.
	/// </summary>
	public EnemyWall EnemyWall;

	/// <summary>
	/// Played forward to slide the popup in and backward to slide it out. InitializeGoals routes
	/// its finish callback to TweenPositionFinished.
	/// </summary>
	public TweenPosition m_tween;
	public UILabel[] GoalLabels;

	/// <summary>
	/// Root object of the popup. Its FeedbackDispatcher is fetched in Start, and the label and
	/// slider children are found under it by path in InitializeGoals.
	/// </summary>
	public GameObject GoalUpdate;
	private UILabel m_goalDescription;
	private UILabel m_goalProgression;
	private UISprite m_goalSlider;

	/// <summary>
	/// Tracked at index 0 of m_goalCompleted.
	/// </summary>
	public VictoryCondition MainGoal;

	/// <summary>
	/// Sub goal i is tracked at m_goalCompleted[i + 1]. Index 0 is treated as sub goal A and index
	/// 1 as sub goal B.
	/// </summary>
	public VictoryCondition[] SubGoals;
	FeedbackDispatcher m_goalUpdateFeedbacks;

	MissionLocalization m_missionLocalization;
	/// <summary>
	/// Last completion state recorded for each goal, main goal first. Update compares it with the
	/// live flags to find goals that changed.
	/// </summary>
	private System.Collections.Generic.List<bool> m_goalCompleted;

	/// <summary>
	/// Starts true so the first queued goal can show. Hide sets it false, and it becomes true again
	/// only when the backward tween finishes.
	/// </summary>
	private bool isHideTweenCompleted = true;

	UISprite m_mainGoalCheck;
	UISprite m_subGoalACheck;
	UISprite m_subGoalBCheck;

	/// <summary>
	/// Goals waiting to be shown. The same goal can be queued several times, for example once for
	/// each step it advances.
	/// </summary>
	System.Collections.Generic.Queue<VictoryCondition> m_goalsUpdated;
	/// <summary>
	/// True from Show until Hide, which covers the forward tween and the five-second wait.
	/// </summary>
	bool isDisplaying = false;

	private static GoalController m_instance;
	
	/// <summary>
	/// Returns the first GoalController found in the scene. If none exists, it creates a persistent
	/// GameObject and adds a new component to it, then caches the result.
	/// </summary>
	public static GoalController Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = FindObjectOfType(typeof(GoalController)) as GoalController;
				if (m_instance == null)
				{
					GameObject item = new GameObject("_GoalController");
					DontDestroyOnLoad(item);
					m_instance = item.AddComponent<GoalController>();
				}
			}
			return m_instance;
		}
	}
				
	// Use this for initialization
	void Start () 
	{
		// Runs before the first Update, so m_goalCompleted exists by the time Update loops over
		// it.
		InitializeGoals();
		m_goalUpdateFeedbacks = GoalUpdate.GetComponent<FeedbackDispatcher>();
	}

	/// <summary>
	/// Rebuilds the tracking list and the queue, so calling it again drops any goals still waiting
	/// to be shown. Every goal starts recorded as not completed, so the first Update queues any
	/// goal that is already completed.
	/// </summary>
	public void InitializeGoals()
	{

		m_goalCompleted = new System.Collections.Generic.List<bool>();
		m_goalsUpdated = new System.Collections.Generic.Queue<VictoryCondition>();


		MainGoal.m_wall = EnemyWall;
		m_goalCompleted.Add(false);
		ShowGoalCompleted(MainGoal, 0);

		int n = 1;
		foreach(VictoryCondition condition in SubGoals)
		{

			condition.m_wall = EnemyWall;

			ShowGoalCompleted(condition, n);

			m_goalCompleted.Add(false);
			n++;
		}
		// UITweener calls the method named here on this object when the tween finishes. Renaming
		// TweenPositionFinished breaks the show and hide cycle.
		m_tween.eventReceiver = gameObject;
		m_tween.callWhenFinished = "TweenPositionFinished";

		// These child paths must exist under GoalUpdate. If one is missing, FindChild returns null
		// and GetComponent throws.
		m_goalDescription = GoalUpdate.transform.FindChild("texts/mission_description").GetComponent<UILabel>();
		m_goalProgression = GoalUpdate.transform.FindChild("texts/mission_steps").GetComponent<UILabel>();
		m_goalSlider = GoalUpdate.transform.FindChild("misison_progress/fill").GetComponent<UISprite>();

		m_missionLocalization = GetComponent<MissionLocalization>();


		if (m_missionLocalization)
		{
		}
	}
		
	// Update is called once per frame
	void Update () 
	{
		// A goal is queued when its completion flag flips in either direction, or when it reports
		// an advanced step. AdvancedStep is then cleared, so each step is queued once. Example: i
		// = 2 checks SubGoals[1], which is not sub goal A.
		for (int i = 0; i < m_goalCompleted.Count; i++)
		{
			if (i == 0)
			{
				if (m_goalCompleted[i] != MainGoal.GoalCompleted || MainGoal.AdvancedStep)
				{
					AddGoalToQueue(MainGoal);
					if(m_goalCompleted[i] != MainGoal.GoalCompleted)
					{
						m_goalCompleted[i] = MainGoal.GoalCompleted;
					}


					MainGoal.AdvancedStep = false;
				}
			}
			else
			{
				if (m_goalCompleted[i] != SubGoals[i -1].GoalCompleted || SubGoals[i-1].AdvancedStep)
				{
					AddGoalToQueue(SubGoals[i-1]);
					if(m_goalCompleted[i] != SubGoals[i-1].GoalCompleted)
					{
					m_goalCompleted[i] = SubGoals[i-1].GoalCompleted;
					}

					bool isSubGoalA = (i-1 == 0);
					SubGoals[i-1].AdvancedStep = false;

					// Fires whenever a completed sub goal is queued, including when a step is
					// reported after completion, so the score controller can be told more than
					// once.
					if (m_goalCompleted[i])
					{
						LevelScoreController.Instance.SubGoalCompleted(isSubGoalA);
					}
				}
			}
		}

		// Together these flags let only one popup cycle run at a time. Each call to Show takes
		// exactly one goal off the queue.
		if (m_goalsUpdated != null && m_goalsUpdated.Count > 0 && !isDisplaying && isHideTweenCompleted)
		{
			Show();
		}
	}

	/// <summary>
	/// Besides queuing, a completed main goal drops the wall on every enqueue, not only the first.
	/// </summary>
	public void AddGoalToQueue (VictoryCondition p_condition)
	{
		m_goalsUpdated.Enqueue(p_condition);

		// Check the goal completion for me main goal in order to fall the wall
		if (p_condition == MainGoal && EnemyWall != null && p_condition.GoalCompleted)
		{
			EnemyWall.Fall();
		}
	}

	public void ShowGoalCompleted(VictoryCondition p_condition, int p_index = 0)
	{ }

	/// <summary>
	/// Builds the localized mission text followed by a progress suffix, matching on the exact
	/// runtime type, so subclasses of these goal types produce empty text. An unrecognized type
	/// also returns empty. p_condition and m_missionLocalization are dereferenced without checks.
	/// Example: ConqueredTowers with 3 of 5 gives the localized text followed by " (3/5)".
	/// </summary>
	public string GetDescription(VictoryCondition p_condition)
	{
		string text = string.Empty;
		MissionLocalization.Mission mission;
		if (p_condition.GetType() == typeof(ConqueredTowers))
		{
			ConqueredTowers towers = p_condition as ConqueredTowers;
			mission = m_missionLocalization.GetMission(MissionLocalization.MissionName.ConqueredTowers);
			if (towers)
			{
				if (towers.ConquerAllTowers)
				{
					text = Localization.Localize(mission.LocalizationID[1]) + " (" + towers.TowersConquered + "/" + towers.TowersToConquer + ")";
				}
				else
				{
					text = Localization.Localize(mission.LocalizationID[0]) + " (" + towers.TowersConquered + "/" + towers.TowersToConquer + ")";
					// The format is applied after the suffix is appended, so {0} in the localized
					// template is filled with the tower target.
					text = String.Format(text, towers.TowersToConquer);
				}
			}

		}

		if (p_condition.GetType() == typeof(LevelUpUntilLevel))
		{
			LevelUpUntilLevel levelUp = p_condition as LevelUpUntilLevel;
			mission = m_missionLocalization.GetMission(MissionLocalization.MissionName.LevelUpUntilLevel);
			if (levelUp)
			{
				// With a single character, the template receives that character's name and the
				// target level. Otherwise it receives only the target level.
				if (levelUp.CharactersToLevelUp.Count == 1)
				{
					text = Localization.Localize(mission.LocalizationID[0]);
					text = String.Format(text, levelUp.CharactersToLevelUp[0].ToString(), levelUp.TargetLevel);
				}
				else
				{
					text = Localization.Localize(mission.LocalizationID[1]);
					text = String.Format(text, levelUp.TargetLevel);
				}

				text += " (" + levelUp.CharactersLeveled + "/" + levelUp.CharactersToLevelUp.Count + ")";
			}
		}

		if (p_condition.GetType() == typeof(DestroyedMinions))
		{
			mission = m_missionLocalization.GetMission(MissionLocalization.MissionName.DestroyedMinions);
			DestroyedMinions minions = p_condition as DestroyedMinions;
			if (minions)
			{
				text = Localization.Localize(mission.LocalizationID[0]);
				text = String.Format(text, minions.MinionsToDestroy);
				text += " (" + minions.MinionsKilled + "/" + minions.MinionsToDestroy + ")";
			}
		}

		if (p_condition.GetType() == typeof(BossKill))
		{
			mission = m_missionLocalization.GetMission(MissionLocalization.MissionName.BossKill);

			BossKill boss = p_condition as BossKill;
			if (boss)
			{
				// Each of the four bosses selects its own localization entry, 0 to 3. Any other
				// boss name leaves the text empty.
				if (boss.BossName == Character.CharacterName.BossFall)
				{
					text = Localization.Localize(mission.LocalizationID[0]);
				}
				if (boss.BossName == Character.CharacterName.BossWinter)
				{
					text = Localization.Localize(mission.LocalizationID[1]);
				}
				if (boss.BossName == Character.CharacterName.BossSpring)
				{
					text = Localization.Localize(mission.LocalizationID[2]);
				}
				if (boss.BossName == Character.CharacterName.BossSummer)
				{
					text = Localization.Localize(mission.LocalizationID[3]);
				}

			}
		}

		if (p_condition.GetType() == typeof(DestroyedMiniBases))
		{
			mission = m_missionLocalization.GetMission(MissionLocalization.MissionName.DestroyedMinibases);
			DestroyedMiniBases minibases = p_condition as DestroyedMiniBases;
			if (minibases)
			{
				text = Localization.Localize(mission.LocalizationID[0]);
				text = String.Format(text, minibases.MiniBasesToDestroy);
				text += " (" + minibases.MinibasesDestroyed + "/" + minibases.MiniBasesToDestroy + ")";
			}
		}

		if (p_condition.GetType() == typeof(LevelTimeFinish))
		{
			mission = m_missionLocalization.GetMission(MissionLocalization.MissionName.LevelTimeFinish);
			LevelTimeFinish time = p_condition as LevelTimeFinish;
			if (time)
			{
				string progress = " (0/1)";

				if (time.GoalCompleted)
				{
					progress = " (1/1)";
				}

				// Hours are folded into minutes. Example: 3725 seconds gives Hours 1, Minutes 2,
				// Seconds 5, which formats as "62:05".
				TimeSpan t = TimeSpan.FromSeconds(time.SecondsToFinish);

				string formattedTime = string.Format("{0:D2}:{1:D2}", 
				                                     t.Hours * 60 + t.Minutes, 
				                                     t.Seconds);

				text = Localization.Localize(mission.LocalizationID[0]);
				text = String.Format(text, formattedTime);
				text += progress;
			}

		}

		if (p_condition.GetType() == typeof(HeroNoDeaths))
		{
			mission = m_missionLocalization.GetMission(MissionLocalization.MissionName.HeroNoDeaths);
			HeroNoDeaths death = p_condition as HeroNoDeaths;
			if (death)
			{
				string progress = " (0/1)";
				if (death.GoalCompleted)
				{
					progress = " (1/1)";
				}
				string hero = string.Empty;
				// With both heroes, entry 1 is used with no arguments. Otherwise entry 0 receives
				// the name of the primary or secondary hero.
				if (death.BothHeroes)
				{
					text = Localization.Localize(mission.LocalizationID[1]);
					
				}
				else
				{
					if (death.IsPrimaryHero)
					{
						hero = GetHeroName (HeroController.PrimaryHero);
					}
					else
					{
						hero = GetHeroName(HeroController.SecondaryHero);
					}
					text = Localization.Localize(mission.LocalizationID[0]);
					text = String.Format(text, hero);
				}

				text += progress;
			}
		}

		if (p_condition.GetType() == typeof(ReturnToBase))
		{
			mission = m_missionLocalization.GetMission(MissionLocalization.MissionName.ReturnToBase);
			 
			ReturnToBase returntoBase = p_condition as ReturnToBase;
			if (returntoBase)
			{
				string progress = " (0/1)";
				if (returntoBase.GoalCompleted)
				{
					progress = " (1/1)";
				}
				string hero = string.Empty;
				if (returntoBase.BothHeroes)
				{
					text = Localization.Localize(mission.LocalizationID[1]);
					// Both-heroes template receives the return count as {0}. The single-hero
					// template also receives the hero name as {1}.
					text = String.Format(text, returntoBase.NumberOfReturns);
				}
				else
				{
					if (returntoBase.IsPrimaryHero)
					{
						hero = GetHeroName (HeroController.PrimaryHero);
					}
					else
					{
						hero = GetHeroName(HeroController.SecondaryHero);
					}
					text = Localization.Localize(mission.LocalizationID[0]);
					text = String.Format(text, returntoBase.NumberOfReturns, hero);
				}

				text += progress;
			}
		}

		if (p_condition.GetType() == typeof(UseSpecialAttacks))
		{
			mission = m_missionLocalization.GetMission(MissionLocalization.MissionName.UseSpecialAttacks);
			UseSpecialAttacks attack = p_condition as UseSpecialAttacks;

			if (attack)
			{
				string progress = " (0/1)";
				if (attack.GoalCompleted)
				{
					progress = " (1/1)";
				}
				string hero = string.Empty;
				// These literal English words are passed into the localized template as {0},
				// followed by the count and, for one hero, the hero name.
				string number = attack.IsSpecialAttackOne ? "first" : "second";
				if (attack.BothHeroes)
				{
					text = Localization.Localize(mission.LocalizationID[1]);
					text = String.Format(text, number, attack.NumberOfSpecials);
				}
				else
				{
					if (attack.IsPrimaryHero)
					{
						hero = GetHeroName (HeroController.PrimaryHero);
					}
					else
					{
						hero = GetHeroName(HeroController.SecondaryHero);
					}
					text = Localization.Localize(mission.LocalizationID[0]);
					text = String.Format(text, number, attack.NumberOfSpecials, hero);
				}

				text += progress;
			}
		}

		if (p_condition.GetType() == typeof(RepairedTowers))
		{
			mission = m_missionLocalization.GetMission(MissionLocalization.MissionName.RepairedTowers);
			RepairedTowers towers = p_condition as RepairedTowers;
			if (towers)
			{
				text = Localization.Localize(mission.LocalizationID[0]);
				text = String.Format(text, towers.TowersToRepair);
				text += " (" + towers.CurrentTowersRepaired + "/" + towers.TowersToRepair + ")";
			}

		}

		return text;
	}


	/// <summary>
	/// Returns "done/target" for counted goals and "0/1" or "1/1" for pass-or-fail goals, using the
	/// same exact type matching as GetDescription. Null input or an unmatched type returns empty.
	/// </summary>
	public string GetProgression(VictoryCondition p_condition)
	{
		string progression = string.Empty;

		if (p_condition == null)
			return progression;
		if (p_condition.GetType() == typeof(ConqueredTowers))
		{
			ConqueredTowers towers = p_condition as ConqueredTowers;
			if (towers)
			{
				progression = towers.TowersConquered + "/" + towers.TowersToConquer;
			}
		}

		if (p_condition.GetType() == typeof(LevelUpUntilLevel))
		{
			LevelUpUntilLevel levelUp = p_condition as LevelUpUntilLevel;
			if (levelUp)
			{
				progression = levelUp.CharactersLeveled + "/" + levelUp.CharactersToLevelUp.Count;
			}
		}

		if (p_condition.GetType() == typeof(DestroyedMinions))
		{
			DestroyedMinions minions = p_condition as DestroyedMinions;
			if (minions)
			{
				progression = minions.MinionsKilled + "/" + minions.MinionsToDestroy;
			}
		}
		if (p_condition.GetType() == typeof(BossKill))
		{
			BossKill boss = p_condition as BossKill;
			// The cast cannot fail here, because the exact type was just matched. Boss progress is
			// read from Killed rather than GoalCompleted.
			if (boss.Killed)
			{
				progression = "1/1";
			}
			else
			{
				progression = "0/1";
			}
		}

		if (p_condition.GetType() == typeof(DestroyedMiniBases))
		{
			DestroyedMiniBases minibases = p_condition as DestroyedMiniBases;
			if (minibases)
			{
				progression = minibases.MinibasesDestroyed + "/" + minibases.MiniBasesToDestroy;
			}
		}

		if (p_condition.GetType() == typeof(LevelTimeFinish))
		{
			LevelTimeFinish time = p_condition as LevelTimeFinish;
			if (time)
			{
				progression = "0/1";
				if (time.GoalCompleted)
				{
					progression = "1/1";
				}
			}

		}

		if (p_condition.GetType() == typeof(HeroNoDeaths))
		{
			HeroNoDeaths death = p_condition as HeroNoDeaths;
			if (death)
			{		
				progression = "0/1";
				if (death.GoalCompleted)
				{
					progression = "1/1";
				}
				
			}
		}

		if (p_condition.GetType() == typeof(ReturnToBase))
		{
			ReturnToBase returntoBase = p_condition as ReturnToBase;
			if (returntoBase)
			{	

				progression = "0/1";
				if (returntoBase.GoalCompleted)
				{
					progression = "1/1";
				}

			}
		}

		if (p_condition.GetType() == typeof(UseSpecialAttacks))
		{
			UseSpecialAttacks attack = p_condition as UseSpecialAttacks;
			if (attack)
			{
				progression = "0/1";
				
				if (attack.GoalCompleted)
				{
					progression = "1/1";
				}

			}
		}

		if (p_condition.GetType() == typeof(RepairedTowers))
		{
			RepairedTowers towers = p_condition as RepairedTowers;
			if (towers)
			{
				progression = towers.CurrentTowersRepaired + "/" + towers.TowersToRepair;
			}
		}

		return progression;
	}

	/// <summary>
	/// Turns a goal's progress into a fill amount for the slider. Counted goals divide done by
	/// target; pass-or-fail goals give 0 or 1.
	/// </summary>
	public float GetProgressionPercentage(VictoryCondition p_condition)
	{
		float percentage = 0f;

		if (p_condition == null)
			return percentage;

		if (p_condition.GetType() == typeof(ConqueredTowers))
		{
			ConqueredTowers towers = p_condition as ConqueredTowers;
			if (towers)
			{
				// Float division, so a zero target with some progress yields infinity, which the
				// final clamp turns into 1.
				percentage = ((float)towers.TowersConquered)/towers.TowersToConquer;
			}
		}
		
		if (p_condition.GetType() == typeof(LevelUpUntilLevel))
		{
			LevelUpUntilLevel levelUp = p_condition as LevelUpUntilLevel;
			if (levelUp)
			{
				percentage = ((float)levelUp.CharactersLeveled)/levelUp.CharactersToLevelUp.Count;
			}
		}
		
		if (p_condition.GetType() == typeof(DestroyedMinions))
		{
			DestroyedMinions minions = p_condition as DestroyedMinions;
			if (minions)
			{
				percentage = ((float)minions.MinionsKilled)/minions.MinionsToDestroy;
			}
		}
		if (p_condition.GetType() == typeof(BossKill))
		{
			BossKill boss = p_condition as BossKill;
			if (boss.Killed)
			{
				percentage = 1f;
			}
			else
			{
				percentage = 0f;
			}
		}
		
		if (p_condition.GetType() == typeof(DestroyedMiniBases))
		{
			DestroyedMiniBases minibases = p_condition as DestroyedMiniBases;
			if (minibases)
			{
				percentage = ((float)minibases.MinibasesDestroyed)/minibases.MiniBasesToDestroy;
			}
		}
		
		if (p_condition.GetType() == typeof(LevelTimeFinish))
		{
			LevelTimeFinish time = p_condition as LevelTimeFinish;
			if (time)
			{
				percentage = 0f;
				if (time.GoalCompleted)
				{
					percentage = 1f;
				}
			}
			
		}
		
		if (p_condition.GetType() == typeof(HeroNoDeaths))
		{
			HeroNoDeaths death = p_condition as HeroNoDeaths;
			if (death)
			{
				percentage = 0f;
				if (death.GoalCompleted)
				{
					percentage = 1f;
				}
				
			}
		}
		
		if (p_condition.GetType() == typeof(ReturnToBase))
		{
			ReturnToBase returntoBase = p_condition as ReturnToBase;
			if (returntoBase)
			{	
				
				percentage = 0f;
				if (returntoBase.GoalCompleted)
				{
					percentage = 1f;
				}
				
			}
		}
		
		if (p_condition.GetType() == typeof(UseSpecialAttacks))
		{
			UseSpecialAttacks attack = p_condition as UseSpecialAttacks;
			if (attack)
			{
				percentage = 0f;
				
				if (attack.GoalCompleted)
				{
					percentage = 1f;
				}
				
			}
		}
		
		if (p_condition.GetType() == typeof(RepairedTowers))
		{
			RepairedTowers towers = p_condition as RepairedTowers;
			if (towers)
			{
				percentage = ((float)towers.CurrentTowersRepaired)/towers.TowersToRepair;
			}
		}
		
		// Keeps the slider fill within 0 to 1. Example: 3 of 4 gives 0.75, while 6 of 5 gives 1.2,
		// which clamps to 1.
		percentage = Mathf.Clamp(percentage, 0, 1);

		return percentage;
	}

	/// <summary>
	/// Same localized text as GetDescription without the progress suffix, and it returns empty for
	/// null input. Show uses it for the popup label, and the main and sub goal accessors use it as
	/// well.
	/// </summary>
	public string GetOnlyDescription(VictoryCondition p_condition)
	{
		string text = string.Empty;

		if (p_condition == null)
			return text;

		MissionLocalization.Mission mission;
		if (p_condition.GetType() == typeof(ConqueredTowers))
		{
			ConqueredTowers towers = p_condition as ConqueredTowers;
			mission = m_missionLocalization.GetMission(MissionLocalization.MissionName.ConqueredTowers);
			if (towers)
			{
				if (towers.ConquerAllTowers)
				{
					text = Localization.Localize(mission.LocalizationID[1]);
				}
				else
				{
					text = Localization.Localize(mission.LocalizationID[0]);
					text = String.Format(text, towers.TowersToConquer);
				}
			}
			
		}
		
		if (p_condition.GetType() == typeof(LevelUpUntilLevel))
		{
			LevelUpUntilLevel levelUp = p_condition as LevelUpUntilLevel;
			mission = m_missionLocalization.GetMission(MissionLocalization.MissionName.LevelUpUntilLevel);
			if (levelUp)
			{
				if (levelUp.CharactersToLevelUp.Count == 1)
				{
					text = Localization.Localize(mission.LocalizationID[0]);
					text = String.Format(text, levelUp.CharactersToLevelUp[0].ToString(), levelUp.TargetLevel);
				}
				else
				{
					text = Localization.Localize(mission.LocalizationID[1]);
					text = String.Format(text, levelUp.TargetLevel);
				}
			}
		}
		
		if (p_condition.GetType() == typeof(DestroyedMinions))
		{
			mission = m_missionLocalization.GetMission(MissionLocalization.MissionName.DestroyedMinions);
			DestroyedMinions minions = p_condition as DestroyedMinions;
			if (minions)
			{
				text = Localization.Localize(mission.LocalizationID[0]);
				text = String.Format(text, minions.MinionsToDestroy);
			}
		}
		
		if (p_condition.GetType() == typeof(BossKill))
		{
			mission = m_missionLocalization.GetMission(MissionLocalization.MissionName.BossKill);
			
			BossKill boss = p_condition as BossKill;
			if (boss)
			{
				if (boss.BossName == Character.CharacterName.BossFall)
				{
					text = Localization.Localize(mission.LocalizationID[0]);
				}
				if (boss.BossName == Character.CharacterName.BossWinter)
				{
					text = Localization.Localize(mission.LocalizationID[1]);
				}
				if (boss.BossName == Character.CharacterName.BossSpring)
				{
					text = Localization.Localize(mission.LocalizationID[2]);
				}
				if (boss.BossName == Character.CharacterName.BossSummer)
				{
					text = Localization.Localize(mission.LocalizationID[3]);
				}
				
			}
		}
		
		if (p_condition.GetType() == typeof(DestroyedMiniBases))
		{
			mission = m_missionLocalization.GetMission(MissionLocalization.MissionName.DestroyedMinibases);
			DestroyedMiniBases minibases = p_condition as DestroyedMiniBases;
			if (minibases)
			{
				text = Localization.Localize(mission.LocalizationID[0]);
				text = String.Format(text, minibases.MiniBasesToDestroy);
			}
		}
		
		if (p_condition.GetType() == typeof(LevelTimeFinish))
		{
			mission = m_missionLocalization.GetMission(MissionLocalization.MissionName.LevelTimeFinish);
			LevelTimeFinish time = p_condition as LevelTimeFinish;
			if (time)
			{
				TimeSpan t = TimeSpan.FromSeconds(time.SecondsToFinish);
				
				string formattedTime = string.Format("{0:D2}:{1:D2}", 
				                                     t.Hours * 60 + t.Minutes, 
				                                     t.Seconds);
				
				text = Localization.Localize(mission.LocalizationID[0]);
				text = String.Format(text, formattedTime);
			}
			
		}
		
		if (p_condition.GetType() == typeof(HeroNoDeaths))
		{
			mission = m_missionLocalization.GetMission(MissionLocalization.MissionName.HeroNoDeaths);
			HeroNoDeaths death = p_condition as HeroNoDeaths;
			if (death)
			{
				string hero = string.Empty;
				if (death.BothHeroes)
				{
					text = Localization.Localize(mission.LocalizationID[1]);
					
				}
				else
				{
					if (death.IsPrimaryHero)
					{
						hero = GetHeroName (HeroController.PrimaryHero);
					}
					else
					{
						hero = GetHeroName(HeroController.SecondaryHero);
					}
					text = Localization.Localize(mission.LocalizationID[0]);
					text = String.Format(text, hero);
				}
				
			}
		}
		
		if (p_condition.GetType() == typeof(ReturnToBase))
		{
			mission = m_missionLocalization.GetMission(MissionLocalization.MissionName.ReturnToBase);
			
			ReturnToBase returntoBase = p_condition as ReturnToBase;
			if (returntoBase)
			{
				string hero = string.Empty;
				if (returntoBase.BothHeroes)
				{
					text = Localization.Localize(mission.LocalizationID[1]);
					text = String.Format(text, returntoBase.NumberOfReturns);
				}
				else
				{
					if (returntoBase.IsPrimaryHero)
					{
						hero = GetHeroName (HeroController.PrimaryHero);
					}
					else
					{
						hero = GetHeroName(HeroController.SecondaryHero);
					}
					text = Localization.Localize(mission.LocalizationID[0]);
					text = String.Format(text, returntoBase.NumberOfReturns, hero);
				}
				
			}
		}
		
		if (p_condition.GetType() == typeof(UseSpecialAttacks))
		{
			mission = m_missionLocalization.GetMission(MissionLocalization.MissionName.UseSpecialAttacks);
			UseSpecialAttacks attack = p_condition as UseSpecialAttacks;
			
			if (attack)
			{
				string hero = string.Empty;
				string number = attack.IsSpecialAttackOne ? "first" : "second";
				if (attack.BothHeroes)
				{
					text = Localization.Localize(mission.LocalizationID[1]);
					text = String.Format(text, number, attack.NumberOfSpecials);
				}
				else
				{
					if (attack.IsPrimaryHero)
					{
						hero = GetHeroName (HeroController.PrimaryHero);
					}
					else
					{
						hero = GetHeroName(HeroController.SecondaryHero);
					}
					text = Localization.Localize(mission.LocalizationID[0]);
					text = String.Format(text, number, attack.NumberOfSpecials, hero);
				}
				
			}
		}
		
		if (p_condition.GetType() == typeof(RepairedTowers))
		{
			mission = m_missionLocalization.GetMission(MissionLocalization.MissionName.RepairedTowers);
			RepairedTowers towers = p_condition as RepairedTowers;
			if (towers)
			{
				text = Localization.Localize(mission.LocalizationID[0]);
				text = String.Format(text, towers.TowersToRepair);
			}
			
		}
		
		return text;
	}

	public string GetMainGoalDescription()
	{
		return GetOnlyDescription(MainGoal);
	}

	/// <summary>
	/// ContextMenu lets this method be run from the component's context menu in the editor. The
	/// returned string is discarded there.
	/// </summary>
	[ContextMenu("SubGoalA")]
	public string GetSubGoalADescription()
	{
		string description = string.Empty;

		// Returns empty rather than throwing when no sub goals are configured.
		if (SubGoals.Length > 0)
		{
			description = GetOnlyDescription(SubGoals[0]);
		}

		return description;
	}

	[ContextMenu("SubGoalB")]
	public string GetSubGoalBDescription()
	{
		string description = string.Empty;
		
		if (SubGoals.Length > 1)
		{
			description = GetOnlyDescription(SubGoals[1]);
		}
		
		return description;
	}

	public string GetMainGoalProgression()
	{
		return GetProgression(MainGoal);
	}
	[ContextMenu("SubGoalA Progression")]
	public string GetSubGoalAProgression()
	{
		string progression = string.Empty;
		
		if (SubGoals.Length > 0)
		{
			progression = GetProgression(SubGoals[0]);
		}
		
		return progression;
	}
	[ContextMenu("SubGoalB Progression")]
	public string GetSubGoalBProgression()
	{
		string progression = string.Empty;
		
		if (SubGoals.Length > 1)
		{
			progression = GetProgression(SubGoals[1]);
		}
		
		return progression;
	}

	/// <summary>
	/// Called when the tween finishes in either direction. If it was showing, Hide is rescheduled
	/// five seconds out, cancelling any earlier pending Hide. If it was hiding, the next queued
	/// goal is allowed to show.
	/// </summary>
	void TweenPositionFinished()
	{
		if(isDisplaying)
		{
			CancelInvoke("Hide");
			Invoke("Hide", 5f);
		}
		else
		{
			isHideTweenCompleted = true;
		}
	}

	/// <summary>
	/// Precondition: the queue is not empty, because Dequeue throws otherwise. Update checks this
	/// before calling. When the object is inactive, nothing is dequeued and isDisplaying stays
	/// false, so Update retries on every frame.
	/// </summary>
	public void Show()
	{
		if (!gameObject.activeInHierarchy) 
			return;


		VictoryCondition goal = m_goalsUpdated.Dequeue();

		m_goalDescription.text = GetOnlyDescription(goal);
		m_goalProgression.text = GetProgression(goal);
		m_goalSlider.fillAmount = GetProgressionPercentage(goal);

		// Completed goals and goals that only advanced a step play different feedback sequences.
		if (goal.GoalCompleted)
		{
			m_goalUpdateFeedbacks.Play("goal_complete_show");
		}
		else
		{
			m_goalUpdateFeedbacks.Play("goal_update_show");
		}

		isDisplaying = true;

		m_tween.Play(true);

	}

	/// <summary>
	/// Clears isDisplaying before the backward tween starts, so TweenPositionFinished treats the
	/// next finish as the end of a hide.
	/// </summary>
	public void Hide()
	{
		if (!gameObject.activeInHierarchy) 
			return;
		isDisplaying = false;
		isHideTweenCompleted = false;

		m_tween.Play(false);
	}

	/// <summary>
	/// Only hides the popup root. Goal tracking and queuing in Update continue.
	/// </summary>
	public void Disable()
	{
		GoalUpdate.SetActive(false);
	}

	/// <summary>
	/// Counts the recorded flags, not the live goals, so a change shows up only after Update has
	/// synced it. Example: main goal done and two sub goals open gives "1/3". Returns "0/0" before
	/// InitializeGoals has run.
	/// </summary>
	public string TrackGoalsCompleted()
	{
		if (m_goalCompleted == null)
			return "0/0";

		int completed = 0;
		foreach (var item in m_goalCompleted)
		{
			if (item)
			{
				completed++;
			}
		}
		
		return (completed + "/" + m_goalCompleted.Count);
	}

	/// <summary>
	/// Maps four characters to fixed display names. Any other character gives an empty string.
	/// </summary>
	private string GetHeroName (Character.CharacterName p_characterName)
	{
		string heroName = string.Empty;

		switch (p_characterName)
		{
		case Character.CharacterName.Mordecai:
			heroName = "Mordecai";
			break;
		case Character.CharacterName.Rigby:
			heroName = "Rigby";
			break;
		case Character.CharacterName.Skips:
			heroName = "Skips";
			break;
		case Character.CharacterName.MuscleMan:
			heroName = "Muscle man";
			break;
		}

		return heroName;
	}

	/// <summary>
	/// Reads the live completion flags. The loop stops at the first incomplete sub goal, and with
	/// no sub goals only the main goal decides.
	/// </summary>
	public bool CompletedAllMissions ()
	{
		bool completed = MainGoal.GoalCompleted;

		for (int i = 0; i < SubGoals.Length && completed; i++) 
		{
			completed = completed && SubGoals[i].GoalCompleted;
		}

		return completed;
	}
	
	/// <summary>
	/// Sets the live flags only. The next Update sees the changes and queues each goal, which drops
	/// the wall and reports the completed sub goals to the score controller.
	/// </summary>
	public void ForceGoalsCompleted() 
	{ 
		MainGoal.GoalCompleted = true;
		
		foreach(VictoryCondition condition in SubGoals) 
		{ 
			condition.GoalCompleted = true; 
		} 
	}
}
