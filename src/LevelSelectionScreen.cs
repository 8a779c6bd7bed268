/*
 * Drives the level map. On start it replays the current season's intro, then walks Levels against
 * the saved profile to show star ribbons and to decide which pins can be tapped. Selecting a level
 * records it, hands it to the briefing's BattleLog and moves ScreensController to the briefing,
 * and BattleStart later loads that level if the chosen heroes are unlocked. Seasons are pages of
 * the map: NextSeason and PrevSeason play one season's outro and its neighbour's intro, and
 * m_changingSeason blocks further moves until FixDepth clears it.
 */
using UnityEngine;

public class LevelSelectionScreen : MonoBehaviour
{
	[System.Serializable]
	public class LevelInfo
	{
		public LevelName Level;
		public GameObject Button;
		public GameObject StarsRibbon;
	}

	/// <summary>
	/// Order matters here: entry i is read against profile Scores[i] and CompletedAllMissions[i],
	/// and the SelectedLevelN handlers index this array directly.
	/// </summary>
	public LevelInfo[] Levels;

	/// <summary>
	/// Set by HandleSelectedLevel and read by BattleStart; it keeps the enum default until a level
	/// is selected.
	/// </summary>
	private LevelName m_levelNameSelected;

	public ScreensController ScreensController;
	
	public enum Seasons
	{
		Fall = 0,
		Winter,
		Spring,
		Summer
	}

	[System.Serializable]
	public class SeasonData
	{
		public Seasons Season;
		public PlayAnimation Intro;
		public PlayAnimation Outro;
		public GameObject SeasonObject;
		public ParticleSystem SeasonParticle;
	}

	/// <summary>
	/// Always indexed by (int)CurrentSeason, so entries must be in enum order, with Fall first and
	/// Summer last.
	/// </summary>
	public SeasonData[] SeasonsList;
	/// <summary>
	/// Static, so it outlives this screen; LoadLevel sets it back to Fall when a new game starts.
	/// </summary>
	public static Seasons CurrentSeason = Seasons.Fall;

	[SerializeField]
	private UIImageButton m_nextSeason;
	[SerializeField]
	private UIImageButton m_prevSeason;

	/// <summary>
	/// True from the moment a season change starts until FixDepth runs; while it is set, NextSeason
	/// and PrevSeason do nothing.
	/// </summary>
	private bool m_changingSeason;

	private void Start()
	{
		Invoke("TriggerTutorial", 2.0f);

		// Plays the outro of a season other than the current one (index 1 when Fall is current,
		// otherwise index 0) before the current season's intro. For example, with Winter current,
		// Fall's outro and Winter's intro run.
		SeasonsList[(CurrentSeason == Seasons.Fall) ? 1 : 0].Outro.SendMessage("OnClick");
		SeasonsList[(int)CurrentSeason].Intro.SendMessage("OnClick");
		// At start the old and new season are the same, so this stops and replays the same
		// particle system and sets the arrow states.
		UpdateNavigation((int)CurrentSeason);

		// Only the first level with no stars becomes playable, and every later starless level is
		// locked.
		bool oneUnlocked = true;

		for (int i = 0; i < Levels.Length; i++)
		{
			// sync with profile
			int score = GameProfileController.Instance.Data.Scores[i];
			bool completedAll = GameProfileController.Instance.Data.CompletedAllMissions[i];

			// Stars come from LevelScoreController, using the score and whether all missions were
			// completed; Error is handled the same as Zero.
			NumberStars stars = LevelScoreController.Instance.GetNumberStars(Levels[i].Level, score, completedAll);

			UISprite pin = Levels[i].Button.transform.FindChild("pin").GetComponent<UISprite>();
			GameObject starRibbon = Levels[i].StarsRibbon;
			GameObject button = Levels[i].Button;
			
			switch (stars)
			{
				case NumberStars.Error:
				case NumberStars.Zero:
					starRibbon.SetActive(false);

					// Example: stars [Three, One, Zero, Zero] show ribbons on levels 0 and 1, make
					// level 2 the highlighted next level, and lock level 3 with a disabled pin and
					// collider.
					if (oneUnlocked)
					{
						pin.spriteName = "map_pin";
						oneUnlocked = false;
						button.collider.enabled = true;

						Transform highlight = pin.transform.FindChild("pin_highlight");
						// Activates the highlight only if the pin has that child and it is not
						// already active.
						if (highlight != null && !highlight.gameObject.activeInHierarchy)
						{
							highlight.gameObject.SetActive(true);
						}
					}
					else
					{
						pin.spriteName = "map_pin_disabled";
						button.collider.enabled = false;
					}
					break;
				case NumberStars.One:
				case NumberStars.Two:
				case NumberStars.Three:
					starRibbon.SetActive(true);
					pin.spriteName = "map_pin";
					GameObject starOne = starRibbon.transform.FindChild("star_01").gameObject;
					GameObject starTwo = starRibbon.transform.FindChild("star_02").gameObject;
					GameObject starThree = starRibbon.transform.FindChild("star_03").gameObject;
					starOne.SetActive(true);
					// Stars fill in order: One shows star_01, Two adds star_02 and Three adds
					// star_03, and lower counts hide the rest explicitly.
					if (stars == NumberStars.Two || stars == NumberStars.Three)
					{
						starTwo.SetActive(true);
					}
					else
					{
						starTwo.SetActive(false);
					}

					if ( stars == NumberStars.Three)
					{
						starThree.SetActive(true);
					}
					else
					{
						starThree.SetActive(false);
					}
					break;
			}
		}
	}

	/// <summary>
	/// Run by the Invoke in Start, two seconds after the screen opens.
	/// </summary>
	void TriggerTutorial()
	{
		GameEventController.FireEvent(GameEventType.LevelSelection);
	}

	/// <summary>
	/// Shared by the SelectedLevelN handlers; p_level is an index into Levels, not a LevelName. It
	/// stops the season particles as the briefing opens, and RestartParticles brings them back.
	/// </summary>
	private void HandleSelectedLevel(int p_level)
	{	
		m_levelNameSelected = Levels[p_level].Level;
		GameEventController.FireEvent(GameEventType.LevelSelected);
		ScreensController.Briefing.GetComponent<BattleLog>().SetLevel(Levels[p_level].Level);
		ScreensController.GoToBriefing();
		
		// hide particle
		SeasonsList[(int)CurrentSeason].SeasonParticle.Stop(true);
	}

	/// <summary>
	/// Called by ScreensController.ReturnToLevelSelection when the map is shown again.
	/// </summary>
	public void RestartParticles()
	{
		// restart particle
		SeasonsList[(int)CurrentSeason].SeasonParticle.Play(true);
	}

	/// <summary>
	/// The settings popup's first button calls ShowCredits on this object by name.
	/// </summary>
	public void ShowSettings()
	{
		PopupInfo popupInfo = new PopupInfo();
		popupInfo.Type = PopupManager.PopupType.SETTINGS;
		popupInfo.ButtonOneTarget = this.gameObject;
		popupInfo.ButtonOneFunctionToInvoke = "ShowCredits";
		PopupManager.Instance.ShowPopup( popupInfo, true );
	}

	/// <summary>
	/// Only closes the open popup.
	/// </summary>
	public void ShowCredits()
	{
		PopupManager.Instance.ClosePopup();
	}
	
	private void GoHomeConfirmation()
	{
		// The popup calls GoHome on confirm and CloseConfirmation on cancel by name, so those
		// method names must not change.
		PopupManager.Instance.ShowConfirmation(Localization.Localize("pop_up_back_title"), "GoHome", "CloseConfirmation", this.gameObject);
	}
			
	private void GoHome()
	{
		LoadLevelController.LoadLevel("title_screen");
	}
	
	private void CloseConfirmation()
	{
		PopupManager.Instance.ClosePopup(false);
	}

	private void StartTutorialConfirmation() 
	{
		PopupManager.Instance.ShowConfirmation("Play tutorial again?", "StartTutorial", "CloseConfirmation", this.gameObject);
	}

	private void StartTutorial() 
	{
		LoadLevelController.LoadLevel("tutorial");
	}

	/// <summary>
	/// Parameterless handlers, one per Levels slot from 0 to 15, so a caller can pick a level by
	/// method name alone.
	/// </summary>
	void SelectedLevel0() { HandleSelectedLevel( 0 ); }
	void SelectedLevel1() { HandleSelectedLevel( 1 ); }
	void SelectedLevel2() { HandleSelectedLevel( 2 ); }
	void SelectedLevel3() { HandleSelectedLevel( 3 ); }
	void SelectedLevel4() { HandleSelectedLevel( 4 ); }
	void SelectedLevel5() { HandleSelectedLevel( 5 ); }
	void SelectedLevel6() { HandleSelectedLevel( 6 ); }
	void SelectedLevel7() { HandleSelectedLevel( 7 ); }
	void SelectedLevel8() { HandleSelectedLevel( 8 ); }
	void SelectedLevel9() { HandleSelectedLevel( 9 ); }
	void SelectedLevel10() { HandleSelectedLevel( 10 ); }
	void SelectedLevel11() { HandleSelectedLevel( 11 ); }
	void SelectedLevel12() { HandleSelectedLevel( 12 ); }
	void SelectedLevel13() { HandleSelectedLevel( 13 ); }
	void SelectedLevel14() { HandleSelectedLevel( 14 ); }
	void SelectedLevel15() { HandleSelectedLevel( 15 ); }
	
	/// <summary>
	/// Loads the selected level only if the profile controller exists and neither hero slot holds a
	/// locked Skips or MuscleMan. Any failed check returns without loading.
	/// </summary>
	private void BattleStart()
	{
		if(GameProfileController.Instance != null)
		{
			bool[] unlockedHeroes = GameProfileController.Instance.Data.UnlockedHeroes;
			if( HeroController.PrimaryHero == Character.CharacterName.Skips  || HeroController.SecondaryHero == Character.CharacterName.Skips)
			{
				if(!unlockedHeroes[GameProfile.HeroSkipsIndex]) 
				{
					return;
				}
			}
			if( HeroController.PrimaryHero == Character.CharacterName.MuscleMan  || HeroController.SecondaryHero == Character.CharacterName.MuscleMan)
			{
				if(!unlockedHeroes[GameProfile.HeroMusclemanIndex]) return;
			}
		}
		else
		{
			return;
		}

		LoadLevelController.LoadLevel(m_levelNameSelected);
	}
	
	void CloseBattleLog()
	{
		// Removes itself from EventClosePopup, so it runs at most once per subscription.
		PopupManager.Instance.EventClosePopup -= CloseBattleLog;
	}

	void NextSeason()
	{
		if (m_changingSeason) return;

		// Moves one season forward by enum value; UpdateNavigation disables this arrow on Summer.
		int currentSeason = (int)CurrentSeason;
		int nextSeason = currentSeason + 1;
		m_changingSeason = true;
		SeasonsList[currentSeason].Outro.SendMessage("OnClick");
		SeasonsList[nextSeason].Intro.SendMessage("OnClick");
		UpdateNavigation(nextSeason);
	}

	void PrevSeason()
	{
		if (m_changingSeason) return;

		// Moves one season back; UpdateNavigation disables this arrow on Fall.
		int currentSeason = (int)CurrentSeason;
		int prevSeason = currentSeason - 1;
		m_changingSeason = true;
		SeasonsList[currentSeason].Outro.SendMessage("OnClick");
		SeasonsList[prevSeason].Intro.SendMessage("OnClick");
		UpdateNavigation(prevSeason);
	}

	private void UpdateNavigation(int p_season)
	{
		// Must run before CurrentSeason is reassigned below, because it stops the particles of the
		// season being left.
		SeasonsList[(int)CurrentSeason].SeasonParticle.Stop(true);
		SeasonsList[p_season].SeasonParticle.Play(true);
		CurrentSeason = SeasonsList[p_season].Season;

		// One-time flag, set and saved the first time the profile has a score for Fall_1_4.
		if (!GameProfileController.Instance.Data.AskedForReview && GameProfileController.Instance.Data.Scores[(int)LevelName.Fall_1_4] != 0)
		{
			GameProfileController.Instance.Data.AskedForReview = true;
			GameProfileController.Instance.SaveProfile();
		}

		// Both arrows are re-enabled first, then the one pointing past an end is turned off:
		// Summer has no next season and Fall has no previous one.
		m_nextSeason.isEnabled = true;
		m_prevSeason.isEnabled = true;

		if (CurrentSeason == Seasons.Summer)
		{
			m_nextSeason.isEnabled = false;
		}
		
		if (CurrentSeason == Seasons.Fall)
		{
			m_prevSeason.isEnabled = false;
		}

		MasterAudio.PlaySound("sfx_ui_tutorial_message");
	}

	/// <summary>
	/// Hides every season object except the current one and ends the season change, so the arrows
	/// work again.
	/// </summary>
	void FixDepth()
	{
		foreach (SeasonData sData in SeasonsList)
		{
			if (sData.Season != CurrentSeason)
			{
				sData.SeasonObject.SetActive(false);				
			}
		}

		m_changingSeason = false;
	}
}
