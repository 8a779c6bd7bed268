/*
 * Defeat screen that requests "level_fail" content on start and, through confirmation popups,
 * either reloads the current scene or loads level selection, resetting Time.timeScale to 1 first.
 */
using UnityEngine;

public class DefeatScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {
		PlayHavenManagerWrapper.Instance.RequestContent("level_fail");
	}
	
	private void RestartLevelConfirmation()
	{
		// Passes this GameObject and method names as strings, which the popup uses to call
		// RestartLevel or CloseConfirmation back.
		PopupManager.Instance.ShowConfirmation(Localization.Localize("pop_up_restart"),"RestartLevel","CloseConfirmation",gameObject);
	}
	
	private void RestartLevel()
	{
		Time.timeScale = 1f;
		LoadLevelController.LoadLevel(Application.loadedLevelName);
	}
	
	private void CloseConfirmation()
	{
		PopupManager.Instance.ClosePopup(false);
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

}
