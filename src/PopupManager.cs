/*
 * This singleton maps each PopupType to a prefab through PopupConfigs and shows popups as windows
 * through WindowsManager. ShowPopup(PopupInfo) finds the config, creates and activates the window,
 * sets the background, and passes the info to the window's PopupControl. Buttons wired by name
 * send PopupConfirmed, PopupNotConfirmed or ClosePopup back to this object, which raise the
 * matching Action events. The Show helpers only build a PopupInfo for one type and call ShowPopup.
 */
using UnityEngine;

using System;

public class PopupManager : MonoBehaviour {
	
	public enum PopupType
	{
		
		CONFIRMATION,
		ALERT,
		ERROR,
		CUSTOM,
		LOADING,
		VICTORY,
		DEFEAT,
		PAUSE,
		BATTLE_LOG,
		INTEL,
		TUTORIAL,
		SETTINGS,
		CN_MENU,
		CREDITS,
		HELP
	}
	
	public PopupConfig[] PopupConfigs = new PopupConfig[0];
	
	private static PopupManager m_Instance;
	
	public Action EventPopupConfirmed;
	
	public Action EventPopupNotConfirmed;
	
	public Action EventClosePopup;
	
	private GameObject _currentPopup;

	public GameObject CurrentPopup
	{
		get
		{
			return _currentPopup;
		}
	}
	
	public static PopupManager Instance
	{
		get
		{
			// The first access finds a PopupManager in the scene. If there is none, it creates one
			// that survives scene loads, and that one's PopupConfigs array is empty.
			if(m_Instance == null)
			{
				m_Instance = FindObjectOfType(typeof(PopupManager)) as PopupManager;
				if(m_Instance == null)
				{
					GameObject obj = new GameObject("PopupManager");
					DontDestroyOnLoad(obj);
					m_Instance = obj.AddComponent<PopupManager>();
				}
			}
			
			return m_Instance;
		}
	}
	
	void Start()
	{
		LoadPopups();		
	}

	public void ClosePopup(bool p_immediately = false)
	{
		// This closes whatever window WindowsManager holds as current, not only popups, and then
		// raises EventClosePopup.
		WindowsManager.Instance.Close(p_immediately);		
		
		if(EventClosePopup != null)
		{
			EventClosePopup();
		}
	}
	
	
	/// <summary>
	/// A prefab is loaded from Resources only when none is assigned. After UnloadPopups clears the
	/// references, the next LoadPopups loads them again from Path. Start calls this, so configs
	/// given only a Path are ready after Start.
	/// </summary>
	public void LoadPopups()
	{
		foreach (PopupConfig config in PopupConfigs) {
			if(config.Prefab == null)
			{
				config.Prefab = Resources.Load(config.Path) as GameObject;
			}
		}
	}
	
	public void UnloadPopups()
	{
		foreach (PopupConfig config in PopupConfigs) {
			config.Prefab = null;
		}
	}
	
	/// <summary>
	/// This is reached by name through UIButtonMessage. It raises the confirmed event before
	/// closing, while PopupNotConfirmed closes first and raises its event after.
	/// </summary>
	void PopupConfirmed()
	{
		if(EventPopupConfirmed != null)
		{
			EventPopupConfirmed();
		}
		
		Debug.Log("Teste Confirmed");
		
		ClosePopup();
	}
	
	void PopupNotConfirmed()
	{
		ClosePopup();
		
		Debug.Log("Teste Not Confirmed");
		
		if(EventPopupNotConfirmed != null)
		{
			EventPopupNotConfirmed();
		}
	}
	
	public void ShowPopup(PopupInfo popupInfo, bool p_isBackgroundVisible = true)
	{
		ShowPopup(popupInfo.Type, p_isBackgroundVisible);
		
		// This reads the PopupControl on the window that ShowPopup(type) just made current.
		PopupControl popup = _currentPopup != null ? _currentPopup.GetComponent<PopupControl>() : null;
		
		if(popup)
		{
			popup.SetInfo(popupInfo);
		}
	}
	
	public void ShowPopup(PopupType p_type, bool p_isBackgroundVisible = true)
	{
		PopupConfig conf = null;
		
		// The first config whose Type matches wins, so later duplicates are never used.
		foreach (PopupConfig config in PopupConfigs) {
			
			if(config.Type == p_type)
			{
				conf = config;
				break;
			}
		}
		
		if(conf != null)
		{			
			// The new window is pushed on top of WindowsManager's stack and becomes its current
			// window.
			_currentPopup = WindowsManager.Instance.CreateWindow(conf.Prefab);			
			
			_currentPopup.SetActive(true);
			
			WindowsManager.Instance.ShowBackground(p_isBackgroundVisible);
		}
		else
		{
			Debug.LogWarning("PopupType " + p_type.ToString() + " could not be found!");
		}
	}
	
	public void ShowConfirmation(string p_message, string p_title)
	{
		PopupInfo parametersPopup = new PopupInfo(PopupManager.PopupType.CONFIRMATION, p_title, p_message);
		
		ShowPopup(parametersPopup, true);
	}
	
	public void ShowConfirmation(string p_message, string p_confirmedMethod, string p_notConfirmedMethod, GameObject p_target)
	{
		// The title is empty, and both answer buttons send their method names to p_target. The
		// close button keeps the constructor's ClosePopup wiring to this manager.
		PopupInfo parametersPopup = new PopupInfo(PopupManager.PopupType.CONFIRMATION, string.Empty, p_message);
		
		parametersPopup.ButtonOneTarget = p_target;
		parametersPopup.ButtonOneFunctionToInvoke = p_confirmedMethod;
		
		parametersPopup.ButtonTwoTarget = p_target;
		parametersPopup.ButtonTwoFunctionToInvoke = p_notConfirmedMethod;
		
		ShowPopup(parametersPopup, true);
	}
	
	public void ShowAlert(string p_message, string p_title)
	{
		PopupInfo parametersPopup = new PopupInfo(PopupManager.PopupType.ALERT, p_title, p_message);
		
		ShowPopup(parametersPopup, true);
	}
	
	public void ShowError(string p_message, string p_title)
	{
		PopupInfo parametersPopup = new PopupInfo(PopupManager.PopupType.ERROR, p_title, p_message);
		
		ShowPopup(parametersPopup, true);
	}
	
	public void ShowGenericPopup(string p_title, string p_message)
	{
		// The parameterless constructor leaves the buttons unset, so PopupControl's fallbacks wire
		// them.
		PopupInfo parameters = new PopupInfo();
		
		parameters.Type = PopupType.CUSTOM;
		
		parameters.Title = p_title;
		
		parameters.Message = p_message;
		
		ShowPopup(parameters.Type, true);
		
		if(_currentPopup != null)
		{
			PopupControl popup = _currentPopup.GetComponent<PopupControl>();
			if(popup)
			{
				popup.SetInfo(parameters);
			}
		}
	}
	
	public void ShowTutorial(string p_message, string p_title)
	{
		PopupInfo parametersPopup = new PopupInfo(PopupManager.PopupType.TUTORIAL, p_title, p_message);
		
		ShowPopup(parametersPopup, true);
	}
	
	/// <summary>
	/// Serializable lets the PopupConfigs array be edited in the inspector.
	/// </summary>
	[Serializable]
	public class PopupConfig
	{
		public string Name;
		
		public PopupType Type;
		
		public string Path;
		
		public GameObject Prefab;
	}
}
