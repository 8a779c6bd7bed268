/*
 * Fills the pause screen on Start. The missions tab gets the main goal and two subgoals, each with
 * its description, progress and a checkbox sprite chosen by its completion flag. The heroes tab
 * gets the level, experience and summed stats of the primary and secondary hero. The music and
 * sound switches are set from the saved profile. The press handlers flip local flags, write them
 * back to the profile and fire SettingsChanged. The two tab methods play a single animation
 * forward or backward, and a flag keeps repeated presses from replaying it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PauseScreen : MonoBehaviour 
{
	public UILabel MainGoalDescription;
	public UILabel MainGoalProgress;
	public UISprite MainGoalCheckbox;
	
	public UILabel SubgoalDescriptionA;
	public UILabel SubgoalProgressA;
	public UISprite SubgoalCheckboxA;
	
	public UILabel SubgoalDescriptionB;
	public UILabel SubgoalProgressB;
	public UISprite SubgoalCheckboxB;

	public TweenPosition MusicButton;
	public UILabel MusicStatusLabel;
	public UISprite MusicButtonSprite;
	
	public TweenPosition SfxButton;
	public UILabel SfxStatusLabel;
	public UISprite SfxButtonSprite;

    public Animation ChangePortraitAnimation;

    public UISprite[] PrimaryHeroSprites;

    public UILabel PrimaryHeroName;
    public UILabel PrimaryLevelLabel;
    public UISprite PrimaryExperienceSprite;
    public UILabel PrimaryStrengthLabel;
    public UILabel PrimaryDefenseLabel;
    public UILabel PrimarySpeedLabel;
    public UILabel PrimaryRangeLabel;
    public UILabel PrimaryHealthLabel;

    public UISprite[] SecondaryHeroSprites;

    public UILabel SecondaryHeroName;
    public UILabel SecondaryLevelLabel;
    public UISprite SecondaryExperienceSprite;
    public UILabel SecondaryStrengthLabel;
    public UILabel SecondaryDefenseLabel;
    public UILabel SecondarySpeedLabel;
    public UILabel SecondaryRangeLabel;
    public UILabel SecondaryHealthLabel;

    // Private members
    private bool m_missionsTab;

    private Hero m_primaryHero;
    private Hero m_secondaryHero;

    /// <summary>
    /// These two mirror the profile's sound and music settings. They are read once in Start and
    /// flipped by the press handlers.
    /// </summary>
    private bool m_playingSfx;
	private bool m_playingMusic;

    /// <summary>
    /// Maps a goal's completion flag to a checkbox sprite name. Start fills both keys before any
    /// lookup, so lookups cannot miss.
    /// </summary>
    private Dictionary<bool, string> m_completedMapper;
	
	// Start
	private void Start ()
	{
        m_completedMapper = new Dictionary<bool, string>();
        m_completedMapper[true] = "mission_complete";
        m_completedMapper[false] = "mission_incomplete";

        m_missionsTab = true;

        // GetComponent can return null here, which is why UpdateHeroesPage checks each hero before
        // filling its column.
        m_primaryHero = HeroController.Instance.PrimaryHeroInstance.GetComponent<Hero>();
        m_secondaryHero = HeroController.Instance.SecondaryHeroInstance.GetComponent<Hero>();

        MainGoalDescription.text = GoalController.Instance.GetMainGoalDescription().ToUpper();
		MainGoalProgress.text = GoalController.Instance.GetMainGoalProgression().ToUpper();
		MainGoalCheckbox.spriteName = m_completedMapper[GoalController.Instance.MainGoal.GoalCompleted];

		SubgoalDescriptionA.text = GoalController.Instance.GetSubGoalADescription().ToUpper();
		SubgoalProgressA.text = GoalController.Instance.GetSubGoalAProgression().ToUpper();
		// The subgoals are read by index 0 and 1 directly, so the goal controller must hold at
		// least two.
		SubgoalCheckboxA.spriteName = m_completedMapper[GoalController.Instance.SubGoals[0].GoalCompleted];

		SubgoalDescriptionB.text = GoalController.Instance.GetSubGoalBDescription().ToUpper();
		SubgoalProgressB.text = GoalController.Instance.GetSubGoalBProgression().ToUpper();
		SubgoalCheckboxB.spriteName = m_completedMapper[GoalController.Instance.SubGoals[1].GoalCompleted];

        UpdateHeroesPage();

        // Only the off state is applied below. When a setting is on, its switch keeps the state
        // the scene started with.
        m_playingSfx = GameProfileController.Instance.Data.Sound;
        m_playingMusic = GameProfileController.Instance.Data.Music;

        if(m_playingMusic == false)
        {
            // Playing the tween forward is the same direction OnPressMusic uses when it turns
            // music off, so the switch matches the saved setting.
            MusicButton.Play(true);
            MusicButtonSprite.spriteName = "switch_btn_off";
            MusicStatusLabel.text = Localization.Localize("settings_off").ToUpper();
        }

        if(m_playingSfx == false)
        {
            SfxButton.Play(true);
            SfxButtonSprite.spriteName = "switch_btn_off";
            SfxStatusLabel.text = Localization.Localize("settings_off").ToUpper();
        }
    }

    // UpdateHeroesPage
    private void UpdateHeroesPage()
    {
        // Each column starts from the hero's base stats and adds one level-up entry for each level
        // reached, using entries 0 to CurrentLevel-1. For example, base Strength 10 at level 2
        // with entries Strength+3 and Health+20 gives Strength 13 and adds 20 to Health.
        // LevelUpStats therefore needs at least CurrentLevel entries.
        int strength = 0;
        int defense = 0;
        // speed and range are given no starting value. They are only read inside the blocks that
        // assign them, which the compiler accepts.
        float speed;
        float range;
        float health = 0.0f;

        if (m_primaryHero != null)
        {
            strength = m_primaryHero.FakeStats.Strength;
            defense = m_primaryHero.FakeStats.Defense;
            speed = m_primaryHero.FakeStats.Speed;
            range = m_primaryHero.FakeStats.Range;
            health = m_primaryHero.FakeStats.Health;

            for (int i = 0; i < m_primaryHero.CurrentLevel; i++ )
            {
                // An entry whose stat matches none of the cases adds nothing.
                switch(m_primaryHero.FakeStats.LevelUpStats[i].Stat)
                {
                    case StatName.Strength:
                        strength += m_primaryHero.FakeStats.LevelUpStats[i].Value;
                    break;

                    case StatName.Defense:
                        defense += m_primaryHero.FakeStats.LevelUpStats[i].Value;
                    break;

                    case StatName.Speed:
                        speed += m_primaryHero.FakeStats.LevelUpStats[i].Value;
                    break;

                    case StatName.Range:
                        range += m_primaryHero.FakeStats.LevelUpStats[i].Value;
                    break;

                    case StatName.Health:
                        health += m_primaryHero.FakeStats.LevelUpStats[i].Value;
                    break;
                }
            }

            ShowSprite(PrimaryHeroSprites, m_primaryHero.SelfCharacterName);
            // The name key comes from a lookup by character name, so each shown hero needs an
            // entry in GameStrings.For.
            PrimaryHeroName.text = Localization.Localize(GameStrings.For[m_primaryHero.SelfCharacterName].HeroName).ToUpper();
            PrimaryLevelLabel.text = m_primaryHero.CurrentLevel.ToString();
            // fillAmount takes a 0 to 1 fraction, which is what the experience bar reads as
            // progress to the next level.
            PrimaryExperienceSprite.fillAmount = m_primaryHero.GetXpPercentToNextLevel();
            PrimaryStrengthLabel.text = strength.ToString();
            PrimaryDefenseLabel.text = defense.ToString();
            PrimarySpeedLabel.text = speed.ToString();
            PrimaryRangeLabel.text = range.ToString();
            PrimaryHealthLabel.text = health.ToString();
        }
        
        if(m_secondaryHero != null)
        {
            // The secondary hero's totals are reset to its own base values, so none of the primary
            // hero's bonuses carry over.
            strength = m_secondaryHero.FakeStats.Strength;
            defense = m_secondaryHero.FakeStats.Defense;
            speed = m_secondaryHero.FakeStats.Speed;
            range = m_secondaryHero.FakeStats.Range;
            health = m_secondaryHero.FakeStats.Health;

            for (int i = 0; i < m_secondaryHero.CurrentLevel; i++)
            {
                switch (m_secondaryHero.FakeStats.LevelUpStats[i].Stat)
                {
                    case StatName.Strength:
                        strength += m_secondaryHero.FakeStats.LevelUpStats[i].Value;
                        break;

                    case StatName.Defense:
                        defense += m_secondaryHero.FakeStats.LevelUpStats[i].Value;
                        break;

                    case StatName.Speed:
                        speed += m_secondaryHero.FakeStats.LevelUpStats[i].Value;
                        break;

                    case StatName.Range:
                        range += m_secondaryHero.FakeStats.LevelUpStats[i].Value;
                        break;

                    case StatName.Health:
                        health += m_secondaryHero.FakeStats.LevelUpStats[i].Value;
                        break;
                }
            }

            ShowSprite(SecondaryHeroSprites, m_secondaryHero.SelfCharacterName);
            SecondaryHeroName.text = Localization.Localize(GameStrings.For[m_secondaryHero.SelfCharacterName].HeroName).ToUpper();
            SecondaryLevelLabel.text = m_secondaryHero.CurrentLevel.ToString();
            SecondaryExperienceSprite.fillAmount = m_secondaryHero.GetXpPercentToNextLevel();
            SecondaryStrengthLabel.text = strength.ToString();
            SecondaryDefenseLabel.text = defense.ToString();
            SecondarySpeedLabel.text = speed.ToString();
            SecondaryRangeLabel.text = range.ToString();
            SecondaryHealthLabel.text = health.ToString();
        }
    }
	
	// OnPressMusic
	public void OnPressMusic()
	{
		// The event fires before the flag and the profile change.
		GameEventController.FireEvent(GameEventType.SettingsChanged);

        // The old value is passed before the flip. Turning music off plays the tween forward, and
        // turning it on plays it backward, matching Start.
        MusicButton.Play(m_playingMusic);
		m_playingMusic = !m_playingMusic;
		// This writes through the controller's Music member, while Start reads Data.Music.
		GameProfileController.Instance.Music = m_playingMusic;

		if(m_playingMusic == true)
		{
			MusicStatusLabel.text = Localization.Localize("settings_on").ToUpper();
			MusicButtonSprite.spriteName = "switch_btn_on";
		}
		else
		{
			MusicStatusLabel.text = Localization.Localize("settings_off").ToUpper();
			MusicButtonSprite.spriteName = "switch_btn_off";
		}
	}

	// OnPressSfx
	public void OnPressSfx()
	{
        GameEventController.FireEvent(GameEventType.SettingsChanged);

		// Same pattern as music: the old flag sets the tween direction, then the flag flips and is
		// saved to the profile.
		SfxButton.Play(m_playingSfx);
		m_playingSfx = !m_playingSfx;
		GameProfileController.Instance.Sound = m_playingSfx;

		if(m_playingSfx == true)
		{
			SfxStatusLabel.text = Localization.Localize("settings_on").ToUpper();
			SfxButtonSprite.spriteName = "switch_btn_on";
		}
		else
		{
			SfxStatusLabel.text = Localization.Localize("settings_off").ToUpper();
			SfxButtonSprite.spriteName = "switch_btn_off";
		}
	}

    // SwitchToHeroesTab
    public void SwitchToHeroesTab()
    {
        if(m_missionsTab == false)
        {
            return;
        }

        m_missionsTab = false;

        // A speed of -1, starting from the clip's full length, plays the clip backward from end to
        // start. The missions tab plays the same clip forward from zero.
        ChangePortraitAnimation["change_folder_pause"].speed = -1.0f;
        ChangePortraitAnimation["change_folder_pause"].time = ChangePortraitAnimation["change_folder_pause"].length;

        ChangePortraitAnimation.Play("change_folder_pause");       
    }

    // SwitchToMissionTab
    public void SwitchToMissionTab()
    {
        if(m_missionsTab == true)
        {
            return;
        }

        m_missionsTab = true;

        ChangePortraitAnimation["change_folder_pause"].speed = 1.0f;
        // Setting the time back to zero makes the forward play run in full, even after a reverse
        // play.
        ChangePortraitAnimation["change_folder_pause"].time = 0.0f;

        ChangePortraitAnimation.Play("change_folder_pause");
    }

    // ShowSprite
    private void ShowSprite(UISprite[] p_spriteArray, Character.CharacterName p_heroName)
    {
        // All sprites are hidden first. The four handled characters then map to fixed indices 0 to
        // 3 in case order, and any other name leaves every sprite hidden.
        for (int i = 0; i < p_spriteArray.Length; i++ )
        {
            p_spriteArray[i].gameObject.SetActive(false);
        }

        switch(p_heroName)
        {
            case Character.CharacterName.Mordecai:
                p_spriteArray[0].gameObject.SetActive(true);
            break;

            case Character.CharacterName.Rigby:
                p_spriteArray[1].gameObject.SetActive(true);
            break;

            case Character.CharacterName.Skips:
                p_spriteArray[2].gameObject.SetActive(true);
            break;

            case Character.CharacterName.MuscleMan:
                p_spriteArray[3].gameObject.SetActive(true);
            break;
        }
    }


}
