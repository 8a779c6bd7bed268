/*
 * Switches between the level map, the briefing and hero selection, which are three GameObjects in
 * one scene. Each move records CurrentScreen, activates the screen being entered and sends OnClick
 * to the matching UIButtonPlayAnimation to run the transition, and the Disable methods deactivate
 * a screen. Update maps the Escape key onto these moves, so CurrentScreen must stay in step with
 * what is shown.
 */
using UnityEngine;

public class ScreensController : MonoBehaviour
{
	public GameObject LevelSelection;
	
	public GameObject Briefing;
	
	public GameObject Heroes;
	
	private enum WhatScreen
	{
		NONE,
		LEVEL_SELECTION,
		BRIEFING,
		HERO_SELECTION
	}
	
	/// <summary>
	/// Read only by Update, to decide where Escape goes.
	/// </summary>
	private WhatScreen CurrentScreen;
	
	[SerializeField]
	private UIButtonPlayAnimation m_level_to_briefing;
	[SerializeField]
	private UIButtonPlayAnimation m_briefing_to_level;
	[SerializeField]
	private UIButtonPlayAnimation m_briefing_to_heroes;
	[SerializeField]
	private UIButtonPlayAnimation m_heroes_to_briefing;
	
	public void ReturnToLevelSelection()
	{
		CurrentScreen = WhatScreen.LEVEL_SELECTION;
		LevelSelection.SetActive(true);
		
		m_briefing_to_level.SendMessage("OnClick");

		LevelSelectionScreen levelSelection = LevelSelection.GetComponent<LevelSelectionScreen>();
		// Restarts the season particles that LevelSelectionScreen stopped when a level was chosen.
		levelSelection.RestartParticles();
	}
	
	public void GoToBriefing()
	{
		CurrentScreen = WhatScreen.BRIEFING;
		Briefing.SetActive(true);
		
		m_level_to_briefing.SendMessage("OnClick");
	}
	
	public void ReturnToBriefing()
	{
		CurrentScreen = WhatScreen.BRIEFING;
		Briefing.SetActive(true);
		
		m_heroes_to_briefing.SendMessage("OnClick");
	}
	
	public void GoToHeroes()
	{
		CurrentScreen = WhatScreen.HERO_SELECTION;
		Heroes.SetActive(true);
		
		m_briefing_to_heroes.SendMessage("OnClick");
	}
	
	public void DisableLevelSelection()
	{
		LevelSelection.SetActive(false);
	}
	
	public void DisableBriefing()
	{
		Briefing.SetActive(false);
	}
	
	public void DisableHeroes()
	{
		Heroes.SetActive(false);
	}
	
	private void GoHomeConfirmation()
	{
		// The popup calls GoHome or CloseConfirmation on this object by name.
		PopupManager.Instance.ShowConfirmation(Localization.Localize("pop_up_back_title"),"GoHome","CloseConfirmation",this.gameObject);
	}
			
	private void GoHome()
	{
		LoadLevelController.LoadLevel("title_screen");
	}
	
	private void CloseConfirmation()
	{
		PopupManager.Instance.ClosePopup(false);
	}
	
	// Use this for initialization
	private void Start ()
	{
		CurrentScreen = WhatScreen.LEVEL_SELECTION;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Escape is handled in priority order: it is ignored while hero stats are visible, then it
		// closes an open window, and otherwise it steps back one screen.
		if ( Input.GetKeyDown( KeyCode.Escape ) )
		{
			// if system is doing something important, don't mess it up
			HeroSelection heroSelection = Heroes.GetComponent<HeroSelection>();
			if (heroSelection != null && heroSelection.HeroStats.gameObject.activeInHierarchy)
			{
				return;
			}

			// if there are windows, close them
			if ( WindowsManager.Instance.ListWindows.Count > 0 )
			{
				// Closes a popup instead of changing screens whenever WindowsManager lists any
				// window.
				PopupManager.Instance.ClosePopup( false );
				return;
			}
			
			// From the map, Escape asks before leaving; from the briefing it returns to the map;
			// from heroes it returns to the briefing; NONE does nothing.
			switch ( CurrentScreen )
			{
			case WhatScreen.LEVEL_SELECTION:
				GoHomeConfirmation();
				break;
			case WhatScreen.BRIEFING:
				ReturnToLevelSelection();
				break;
			case WhatScreen.HERO_SELECTION:
				ReturnToBriefing();
				break;
			}
		}
	}
}
