/*
 * This keeps one scene instance as a static singleton and shows one logo prefab for the chosen
 * language, parented under LogoRoot. Each call replaces the logo shown before. Start applies the
 * current language from Localization. The static Localize overloads take either a Language value
 * or a language name, which StringToLanguage converts first.
 */
using UnityEngine;

public class LogoLocalizator : MonoBehaviour {

	public enum Language
	{
		None,
		Chinese,		
		English,
		French,
		Italian,
		Japanese,
		Korean,
		Portuguese,
		Russian,
		Spanish,
		Turkish
	}
	
	private static LogoLocalizator m_instance;	

	public Transform LogoRoot;
	
	public GameObject[] LocalizedLogos;
	
	private GameObject m_currentLogo;
	
	// Use this for initialization
	void Awake () {
		// A later copy removes only this component, so the first instance stays the one that the
		// static methods use.
		if(m_instance != null)
		{
			Destroy(this);
		}
		else
		{
			m_instance = this;
		}
	}

	// Use this for initialization
	void Start () {
		
		Localize(Localization.instance.currentLanguage);
	}
	
	void OnDestroy()
	{
		if(m_instance == this)
		{
			m_instance = null;
		}
	}
	
	public static void Localize (string p_languageString) {

		Localize(StringToLanguage(p_languageString));
	}
	
	public static void Localize (Language p_language) {
				
		// If no instance has woken yet, the call only logs and changes nothing.
		if(m_instance == null)
		{
			Debug.Log("LogoLocalizator instance is null!");
			return;
		}
		
		// The old logo is destroyed before the None check, so Localize(None) clears the logo and
		// shows nothing.
		if(m_instance.m_currentLogo != null)
		{
			Destroy(m_instance.m_currentLogo);
		}			
		
		if(p_language == Language.None)
		{
			return;
		}
	
		// The index is the enum value minus one because None (0) has no prefab. Chinese (1) uses
		// LocalizedLogos[0] and Turkish (10) uses [9], so the array needs ten prefabs in enum
		// order.
		m_instance.m_currentLogo = Instantiate(m_instance.LocalizedLogos[(int)p_language-1]) as GameObject;
		
		m_instance.m_currentLogo.transform.parent = m_instance.LogoRoot;
		
		// Setting the parent keeps the world pose. These three lines then turn the prefab's own
		// world position, rotation and scale into offsets relative to LogoRoot.
		m_instance.m_currentLogo.transform.localPosition = m_instance.m_currentLogo.transform.position;
		
		m_instance.m_currentLogo.transform.localRotation = m_instance.m_currentLogo.transform.rotation;
		
		m_instance.m_currentLogo.transform.localScale = m_instance.m_currentLogo.transform.lossyScale;
		
		m_instance.m_currentLogo.SetActive(true);
	}
	
	public static Language StringToLanguage(string p_languageString)
	{
		// Any name not listed, null included, falls back to English.
		switch (p_languageString) {
			case "Chinese":
				return Language.Chinese;
			case "English":
				return Language.English;
			case "French":
				return Language.French;
			case "Italian":
				return Language.Italian;
			case "Japanese":
				return Language.Japanese;
			case "Korean":
				return Language.Korean;
			case "Portuguese":
				return Language.Portuguese;
			case "Russian":
				return Language.Russian;
			case "Spanish":
				return Language.Spanish;
			case "Turkish":
				return Language.Turkish;
			default:
				return Language.English;
		}
	}
}
