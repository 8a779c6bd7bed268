/*
 * Settings popup that toggles sound effects and music and cycles the UI language. Start reads both
 * flags from the profile and finds the current language's index in the supported list. Each toggle
 * flips its local flag, writes it back through GameProfileController, fires SettingsChanged and
 * then updates the switch tween, sprite and label. The arrow handlers step the language index with
 * wraparound and apply the result to Localization and the logo.
 */
using UnityEngine;

public class PopupSettings : MonoBehaviour 
{
	bool _soundEffects;
	bool _music;
	
	public TweenPosition SFXAnimation;
	public TweenPosition MusicAnimation;
	public UISprite SFXButton;
	public UISprite MusicButton;
	public UILabel SFXState;
	public UILabel MusicState;
	
	//------------
	// localization
	//------------
	public UILabel LocalizationLanguageLabel;
	/// <summary>
	/// Filled in Start; the arrow handlers index into it.
	/// </summary>
	private BetterList<string> m_languageList;
	/// <summary>
	/// Index of the active language in m_languageList, or -1 if Start did not find it.
	/// </summary>
	private int m_languageIndex;
	
	// Use this for initialization
	private void Start () 
	{
		_soundEffects = GameProfileController.Instance.Data.Sound;
		_music = GameProfileController.Instance.Data.Music;
		// Only the off state is applied at start; the on state is left as the scene sets it.
		if(!_soundEffects)
		{
			// The tween runs forward for off and in reverse for on.
			SFXAnimation.Play(!_soundEffects);
			SFXButton.spriteName = "switch_btn_off";
			SFXState.text = Localization.Localize("settings_off").ToUpper();
		}
		if(!_music)
		{
			MusicAnimation.Play(!_music);
			MusicButton.spriteName = "switch_btn_off";
			MusicState.text = Localization.Localize("settings_off").ToUpper();
		}
		
		m_languageList = Localization.instance.GetSupportedLanguages();
		// Starts at -1, so the loop condition stops as soon as a match is found.
		m_languageIndex = -1;
		
		string currentLanguage = Localization.instance.currentLanguage;
		// loop the list until find the index
		for(int i = 0; m_languageIndex < 0 && i < m_languageList.size; i++)
		{
			// compare the searched string with the val in languages
			if( string.Compare(m_languageList[i], currentLanguage) == 0 )
			{
				m_languageIndex = i;
				break;
			}
		}

		LocalizationLanguageLabel.text = Localization.Localize("language_name");
	}
	
	private void OnPressSFX()
	{
		// The local flag is flipped first, so the profile write and SwitchSFX both see the new
		// value.
		_soundEffects = !_soundEffects;
		GameProfileController.Instance.Sound = _soundEffects;
		GameEventController.FireEvent(GameEventType.SettingsChanged);
		SwitchSFX();	// put in order so we can do true/false business down there
	}
	
	private void OnPressMusic()
	{
		_music = !_music;
		GameProfileController.Instance.Music = _music;
		GameEventController.FireEvent(GameEventType.SettingsChanged);

		SwitchMusic();	// put in order so we can do true/false business down there
	}
	
	private void SwitchSFX()
	{
		SFXAnimation.Play(!_soundEffects);
		if(!_soundEffects)
		{
			SFXButton.spriteName = "switch_btn_off";
			SFXState.text = Localization.Localize("settings_off").ToUpper();
		}
		else
		{
			SFXButton.spriteName = "switch_btn_on";
			SFXState.text = Localization.Localize("settings_on").ToUpper();
		}
	}

	private void SwitchMusic()
	{
		MusicAnimation.Play(!_music);
		if(!_music)
		{
			MusicButton.spriteName = "switch_btn_off";
			MusicState.text = Localization.Localize("settings_off").ToUpper();
		}
		else
		{
			MusicButton.spriteName = "switch_btn_on";
			MusicState.text = Localization.Localize("settings_on").ToUpper();
		}
	}

	private void HandleLocalizationLeftArrow()
	{
		// Wraps from the first language to the last. From -1, when the current language was not
		// found, the first step gives -2, which also wraps to the last.
		m_languageIndex--;
		if(m_languageIndex < 0 ) 
		{
			m_languageIndex = m_languageList.size-1;
		}
		
		string currentLanguage = m_languageList[m_languageIndex];
		Localization.instance.currentLanguage = currentLanguage;
		// Switches the logo to the new language, and the label below is re-read in that language.
		LogoLocalizator.Localize(currentLanguage);
		LocalizationLanguageLabel.text = Localization.Localize("language_name");
	}
	
	private void HandleLocalizationRightArrow()
	{
		// Wraps past the last language back to 0; from -1 it lands on 0.
		m_languageIndex++;
		if(m_languageIndex >= m_languageList.size ) 
		{
			m_languageIndex = 0;
		}
		
		string currentLanguage = m_languageList[m_languageIndex];
		Localization.instance.currentLanguage = currentLanguage;
		LogoLocalizator.Localize(currentLanguage);
		LocalizationLanguageLabel.text = Localization.Localize("language_name");
	}

	void OpenCredits()
	{
		PopupManager.Instance.ShowPopup( PopupManager.PopupType.CREDITS, true );
	}
}
