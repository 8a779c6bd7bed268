/*
 * Forwards the pause request to the game controller, and switches between fullscreen and windowed
 * mode while changing the icon sprite.
 */
using UnityEngine;

public class MenuController : MonoBehaviour 
{
	public GameObject PauseMenu;
    public UISprite fullscreenIcon;
	
	// PauseGame
	private void PauseGame()
	{
		GameController.Instance.PauseGame();
	}

    private void ToggleFullscreen()
    {
        // In both branches the resolution is set to the current screen width and height, so only
        // the mode changes.
        if (Screen.fullScreen)
        {
            Screen.fullScreen = false;
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, false);
            fullscreenIcon.spriteName = "icon_fullscreen_on";
        }
        else
        {
            Screen.fullScreen = true;
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
            fullscreenIcon.spriteName = "icon_fullscreen_off";
        }
    }
}
