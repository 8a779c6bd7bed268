/*
 * Button handlers for a menu. Some open popups through PopupManager, some open the configured
 * links, and some request content by placement key. Awake deactivates each object listed in
 * AndroidIgnoredButtons.
 */
using UnityEngine;

public class PopupCNMenu : MonoBehaviour
{
	public string PrivacyPolicyUrl;
	public string TermsOfUseUrl;
	
	public string AndroidStoreGameLink;
	public string AppleStoreGameLink;
	public string AmazonStoreGameLink;
	public string AmazonMoreGamesLink;
	public GameObject[] AndroidIgnoredButtons;
	
	void Awake() 
	{
		for (int i = 0; i < AndroidIgnoredButtons.Length; i++) 
		{
			AndroidIgnoredButtons[i].SetActive(false);
		}
	}	

	//---------------------------------------------------------
	// BUTTON METHODS
	//---------------------------------------------------------

	void HandleHelpButton()
	{
		PopupManager.Instance.ShowPopup( PopupManager.PopupType.HELP, true );
	}
	
	void HandleSettingsButton()
	{
		// The settings popup's first button calls ShowCredits on this object by name, and
		// ShowCredits closes the popup.
		PopupInfo popupInfo = new PopupInfo();
		popupInfo.Type = PopupManager.PopupType.SETTINGS;
		popupInfo.ButtonOneTarget = this.gameObject;
		popupInfo.ButtonOneFunctionToInvoke = "ShowCredits";
		PopupManager.Instance.ShowPopup( popupInfo, true );
	}

	public void ShowCredits()
	{
		PopupManager.Instance.ClosePopup();
	}

	void HandleRateThisGameButton()
	{
		// Opens AndroidStoreGameLink.
		UrlButtonComponent.OpenURL( AndroidStoreGameLink );
	}
	
	void HandleMoreGamesButton()
	{
		PlayHavenManagerWrapper.Instance.RequestContent("game_moregames");
	}

	void HandleLeaderboardsButton()
	{
		// Leaderboards and achievements request the same placement key.
		PlayHavenManagerWrapper.Instance.RequestContent("game_gamecenter");
	}

	void HandleAchievementsButton()
	{
		PlayHavenManagerWrapper.Instance.RequestContent("game_gamecenter");
	}

	void HandleCreditsButton()
	{
		PopupManager.Instance.ShowPopup( PopupManager.PopupType.CREDITS, true );
	}
	
	void HandlePrivacyPolicyButton()
	{
		UrlButtonComponent.OpenURL( PrivacyPolicyUrl );
	}
	
	void HandleTermsOfUseButton()
	{
		UrlButtonComponent.OpenURL( TermsOfUseUrl );
	}
}
