/*
 * This holds title-screen button handlers. They open the settings and CN menu popups through
 * PopupManager, toggle fullscreen while swapping the icon sprite, open the privacy policy URL and
 * request PlayHaven content by placement name. In Update, Escape closes the topmost window if any
 * is open and quits otherwise.
 */
using UnityEngine;

public class TitleScreen : MonoBehaviour {
	
	public UISprite FullScreenIcon;
	public string AmazonMoreGamesLink;
	public string PrivacyPolicyUrl;

	
	// Use this for initialization
	void Start () {
	}
	
	public void ShowSettings()
	{
		PopupInfo info = new PopupInfo();
		info.Type = PopupManager.PopupType.SETTINGS;
		// The settings popup's button one sends ShowCredits to this object, and ShowCredits only
		// closes the current popup.
		info.ButtonOneTarget = gameObject;
		info.ButtonOneFunctionToInvoke = "ShowCredits";
		
		PopupManager.Instance.ShowPopup(info, true);
		
		// The popup is shown first, then content is requested for the "game_menu" placement.
		PlayHavenManagerWrapper.Instance.RequestContent("game_menu");
	}

	public void ShowCNMenu()
	{
		PopupInfo info = new PopupInfo();
		
		info.Type = PopupManager.PopupType.CN_MENU;
		
		PopupManager.Instance.ShowPopup(info, true);
	}
	
	public void ShowCredits()
	{
		PopupManager.Instance.ClosePopup();
	}

	public void SetFullScreen()
	{
		// Each call inverts the mode and re-applies the current resolution with the new fullscreen
		// flag. The icon name is set to match the mode just entered.
		if(Screen.fullScreen)
		{
			Screen.fullScreen = false;
			Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, false);

			FullScreenIcon.spriteName = "fullscreen_icon";
		}
		else
		{
			Screen.fullScreen = true;
			Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
			FullScreenIcon.spriteName = "fullscreen_off_icon";
		}
	}
	
	void HandlePrivacyPolicyButton()
	{
		UrlButtonComponent.OpenURL(PrivacyPolicyUrl);
	}
	
	void HandleMoreGamesButton()
	{
		PlayHavenManagerWrapper.Instance.RequestContent("game_moregames");
	}
	
	// Update is called once per frame
	void Update () {
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Open windows are closed one per key press; only when none remain does Escape quit.
			if(WindowsManager.Instance.ListWindows.Count > 0)
			{
				PopupManager.Instance.ClosePopup();
			}
			else
			{
				Application.Quit();
			}
		}
	}
}
