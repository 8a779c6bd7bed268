using System.Collections;
using System.Collections.Generic;
using System.Net.Security;
#if !UNITY_WEBPLAYER
using System.Security.Cryptography.X509Certificates;
#endif
using UnityEngine;
using k = GameProfile.Keys;
using LitJson;

public class CNProfileLoader : MonoBehaviour {
	private static CNProfileLoader m_profileLoader = null;
	public static int ProfileVersion = 0;
	
	public event System.Action<bool> OnProfileLoaded;
	
	public static CNProfileLoader Instance {
		get {
			if ( m_profileLoader == null ) {
				GameObject aGameObject = new GameObject( "CNProfileLoader" );
				m_profileLoader = aGameObject.AddComponent< CNProfileLoader >();
			}
			
			return m_profileLoader;
		}
	}
	
	private bool m_loading = false;
	private float m_lastLoad = -10;
	private const float RELOAD_INTERVAL = 5f;

	private void DebugLog( string p_text ) {
		Debug.Log (p_text);
	}

	public void LoadProfile() {
		if (m_loading || m_lastLoad > 0 && Time.time - m_lastLoad < RELOAD_INTERVAL ) {
			return;
		}
		m_loading = true;
		m_lastLoad = Time.time;
		CNProfileController.Instance.onCheckLogin += CheckLogin;
		CNProfileController.Instance.CheckUserLogin();
	}
	
	protected void CheckLogin( bool p_valid ) {
		CNProfileController.Instance.onCheckLogin -= CheckLogin;
		DebugLog ("CheckLogin");
		if (p_valid) {
			CNProfileController.Instance.onCheckAuthorization += CheckAuthorization;
			CNProfileController.Instance.CheckAuthorization();
		} else {
			ProfileLoaded( false );
		}
	}
	
	protected void CheckAuthorization( bool p_valid ) {
		CNProfileController.Instance.onCheckAuthorization -= CheckAuthorization;
		DebugLog ("CheckAuthorization");
		if (p_valid) {
			CNProfileController.Instance.onTEGIdReceived += TEGIdReceived;
			CNProfileController.Instance.RequestTEGId();
		} else {
			ProfileLoaded( false );
		}
	}
		
	protected void TEGIdReceived( string p_data ) {
		CNProfileController.Instance.onTEGIdReceived -= TEGIdReceived;
		CNProfileController.Instance.onAuthIdReceived += AuthIdReceived;
		CNProfileController.Instance.RequestAuthId();
	}	
	
	protected void AuthIdReceived( string p_data ) {
		CNProfileController.Instance.onAuthIdReceived -= AuthIdReceived;
		CNProfileController.Instance.onAuthPassReceived += AuthPassReceived;
		CNProfileController.Instance.RequestAuthPass();
	}
	
	protected void AuthPassReceived( string p_data ) {
		CNProfileController.Instance.onAuthPassReceived -= AuthPassReceived;
		if (!string.IsNullOrEmpty(CNProfileController.TEGid) && !string.IsNullOrEmpty(CNProfileController.AUTHid)) {
			StartCoroutine( LoadPlayerProfile() );
		} else {
			ProfileLoaded (false);
		}		
	}
	
	private IEnumerator LoadPlayerProfile() {
		string url = Singleton<GameConfiguration>.Instance.ServiceUrl;
		WWW con = null;
		if (!string.IsNullOrEmpty (url)) {
			con = new WWW(url);
			yield return con;
		}

		yield return null;
		bool profileLoaded = false;

		if (con != null) {
			if (con.isDone) {
				if (string.IsNullOrEmpty (con.error)) {
					string response = con.text;
					DebugLog ("LoadPlayerProfile Response: " + response);
					try {
						if (response.Contains("version")) {
							JsonData data = JsonMapper.ToObject(response);
							if (data != null) {
								if (data ["version"] != null) {
									ProfileVersion = (int)data ["version"];
								} else {
									Debug.LogError ("data[version] == null");
								}
								if (data ["data"] != null) {
									DebugLog ("data[\"data\"]: " + data["data"]);
									string tempData = JsonMapper.ToJson(data["data"]);
									DebugLog ("tempData: " + tempData);
									if (!string.IsNullOrEmpty(tempData)) {
										DebugLog ("Loading Profile Data with: " + tempData);
										GameProfileController.Instance.Data = JsonMapper.ToObject<GameProfile>(tempData);
										DebugLog ("Profile Data after Load: " + GameProfileController.Instance.Data);
										profileLoaded = GameProfileController.Instance.Data != null;
									} else {
										Debug.LogError ("tempData == null || empty");
									}
								} else {
									Debug.LogError ("Failed to load data from the API. A new profile will be created.\n" + response);
								}
							} else {
								Debug.LogError ("data == null : " + data);
							}
						} else {
							Debug.LogError ("Invalid data received from API. \n" + response);
						}
					} catch (System.Exception p_ex) {
						Debug.LogError ("Failed to load data from the API. A new profile will be created.\n" + p_ex.Message + "\n" + p_ex.StackTrace + "\n" + response);
					}
					yield return null;
					CNProfileController.ProfileLoaded = true;
				} else {
					Debug.LogError ("Failed to load user profile from the server at " + url + "\n" + con.error);
				}
			} else {
				Debug.LogError ("Failed to connect to the server at " + url);
			}		
		} else {
			Debug.LogError ("User is not logged in.");
		}
		if (con != null) {
			con.Dispose ();
		}
		ProfileLoaded (profileLoaded);
	}

	protected void ProfileLoaded( bool p_loaded ) {
		m_loading = false;
		DebugLog ("ProfileLoader.ProfileLoaded: " + p_loaded);
		if ( OnProfileLoaded != null ) {
			OnProfileLoaded( p_loaded );
		}
	}
	
	protected class ApiError {
		public int code;
		public bool success;
		public string description;
	}
}
