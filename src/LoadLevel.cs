/*
 * Scene-loading handlers for menu buttons. Each one loads PrimaryLevelToLoad or
 * SecondaryLevelToLoad, and the new-game paths clear saved progress first. Loads from ContinueGame
 * and from the new-game methods are delayed 0.25 seconds with Invoke.
 */
using UnityEngine;

public class LoadLevel : MonoBehaviour
{
	public string PrimaryLevelToLoad;
	public string SecondaryLevelToLoad;
	
	void Load()
	{
		LoadLevelController.LoadLevel( PrimaryLevelToLoad );
	}
	
	void ContinueGame()
	{
		Invoke("Load", 0.25F);
	}
	
	void LoadSecondary()
	{
		LoadLevelController.LoadLevel( SecondaryLevelToLoad );
	}
	
	void NewGame()
	{
		Debug.Log("New Game Reset");
		if(GameProfileController.Instance != null)
		{
			// The sound and music settings are read before ResetEverything and written back after
			// it, so a new game keeps them.
			bool musicOn = GameProfileController.Instance.Data.Music;
			bool soundOn = GameProfileController.Instance.Data.Sound;
			
			GameProfileController.Instance.Data.ResetEverything();
			GameProfileController.Instance.Music = musicOn;
			GameProfileController.Instance.Sound = soundOn;
		}	
		
		TutorialController.ResetTutorials();
		
		if( AchievementController.Instance != null ) AchievementController.Instance.Reset();

		HeroSelection.ResetChosenHeroes();
		// Puts the level map back on its first season.
		LevelSelectionScreen.CurrentSeason = LevelSelectionScreen.Seasons.Fall;
		Invoke("LoadSecondary", 0.25F);

	}
	
	void NewGameNoReset()
	{
		Debug.Log("New Game No Reset");
		if (GameProfileController.Instance != null)
		{
			// Unlike NewGame, this resets only tutorial state and counts, and the profile is saved
			// here.
			GameProfileController.Instance.Data.ResetTutorial();
			GameProfileController.Instance.Data.ResetCounts();			
			GameProfileController.Instance.SaveProfile();
		}
		
		TutorialController.ResetTutorials();

		HeroSelection.ResetChosenHeroes();
		LevelSelectionScreen.CurrentSeason = LevelSelectionScreen.Seasons.Fall;
		Invoke("LoadSecondary", 0.25F);

	}
	
	private void NewGameConfirmation()
	{
		// Confirming calls NewGame by name, and cancelling calls CloseConfirmation.
		PopupManager.Instance.ShowConfirmation(Localization.Localize("pop_up_new_game"),"NewGame","CloseConfirmation",this.gameObject);
	}
	
	private void CloseConfirmation()
	{
		PopupManager.Instance.ClosePopup(false);
	}
}
