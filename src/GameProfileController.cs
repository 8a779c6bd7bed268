/*
 * Keeps one persistent controller that owns the player's GameProfile. It loads the profile from
 * PlayerPrefs in Awake and autosaves it every AutosaveTime seconds, adding the elapsed time to
 * PlayTime. It also applies the Music and Sound settings to MasterAudio. Data is shared through a
 * static field, so every caller sees the same profile.
 */
using UnityEngine;

public class GameProfileController : MonoBehaviour
{
	static GameProfileController m_instance;
	/// <summary>
	/// Filled by the Data getter on first read; it then points at the serialized m_data asset.
	/// </summary>
	static GameProfile m_staticData;
	
	public static GameProfileController Instance 
	{ 
		get
		{
			return m_instance;
		}
	}

	[SerializeField]
	private GameProfile m_data;
	public GameProfile Data
	{
		get
		{ 
			if(m_staticData == null)
				m_staticData = m_data;

			return m_staticData;
		}
		// Assigning does not swap objects: the new profile's values are copied into m_data, which
		// stays the instance every caller holds.
		set
		{
			if(m_data != null)
				m_data.UpdateProfile(value);

			m_staticData = m_data;
		}
	}
	
	float m_timer = 0;
	public float AutosaveTime = 30;

	public bool Music {
		get{ return Data.Music; }
		set{ Data.Music = value; SaveProfile(); SetupMusic();}
	}

	public bool Sound {
		get { return Data.Sound; }
		set { Data.Sound = value; SaveProfile(); SetupSfx(); }
	}

	void Awake()
	{
		// A second controller removes only its own component, leaving its GameObject in the scene.
		if (m_instance != null ) {
			Destroy(this);
			return;
		}

		DontDestroyOnLoad(gameObject);
		m_instance = this;
		m_timer = 0;

		LoadProfileLocal();
	}

	void Start()
	{
		SetupMusic();
		SetupSfx();
	}
	
	void Update ()
	{
		// The check runs before this frame's time is added. With AutosaveTime 30, a save happens
		// on the first frame after m_timer passes 30, and the whole accumulated m_timer, for
		// example 30.02, goes into PlayTime.
		if (m_timer > AutosaveTime)
		{
			if(Data == null)
			{
				Debug.Log("GameProfileController.Data is null. Could not autosave.");
				return;
			}
			// The seconds since the last autosave add to the loaded total.
			Data.PlayTime += m_timer;
			m_timer = 0;
			SaveProfile();
		}

		m_timer += Time.deltaTime;
	}

	public void SaveProfile()
	{
		SaveProfileLocal();
		// Once the web profile is loaded, saves reach it too.
		if (CNProfileController.ProfileLoaded)
			CNProfileController.Instance.SaveUserInformation(false);
	}

	public void SaveProfileLocal()
	{
		string json = LitJson.JsonMapper.ToJson(Data);
		PlayerPrefs.SetString(KEY, json);
		PlayerPrefs.Save();
	}

	void LoadProfileLocal()
	{
		// With no stored JSON, Data keeps the serialized asset's values as they are.
		if (!PlayerPrefs.HasKey(KEY))
		{
			Debug.Log("Profile not found. Creating empty profile.");
			return;
		}

		Debug.Log("Loading profile.");
		
		string json = PlayerPrefs.GetString(KEY);

		try{
			Data = LitJson.JsonMapper.ToObject<GameProfile>(json);
		}catch(System.ArgumentException e){
			Debug.LogWarning("JsonMapper has thrown an ArgumentException, message follows:\n" + e.Message);
			Debug.Log("Data that caused exception:\n" + json);
			Data.Reset();
			SaveProfileLocal();
		}catch(LitJson.JsonException e){
			Debug.LogWarning("JsonMapper has thrown an JsonException, message follows:\n" + e.Message);
			Debug.Log("Data that caused exception:\n" + json);
			Data.Reset();
			SaveProfileLocal();
		}catch(System.Exception e){
			Debug.LogWarning("JsonMapper has thrown an Exception, message follows:\n" + e.Message);
			Debug.Log("Data that caused exception:\n" + json);
			Data.Reset();
			SaveProfileLocal();
		}
		Debug.Log("Profile loaded.");
		Debug.Log(json);
	}
	
	void SetupMusic()
	{
		// Does nothing until the profile asset and MasterAudio exist; Start and the Music setter
		// both call it.
		if (m_data == null) return;
		if (MasterAudio.Instance == null) return;
		
		if (Music) 
			MasterAudio.UnmuteAllPlaylists();
		else
			MasterAudio.MuteAllPlaylists();
	}


	void SetupSfx()
	{
		if (m_data == null) return;
		if (MasterAudio.Instance == null) return;
		
		if (Sound) 
			MasterAudio.MixerMuted = false;
		else
			MasterAudio.MixerMuted = true;
	}

	public const string KEY = "GameProfile";
}
