using UnityEngine;
using System.Collections;
using System.Collections.Generic;
#if !UNITY_WEBPLAYER
using System.Security.Cryptography.X509Certificates;
#endif
using System.Text;
using System.Security;
using System.Net.Security;
using System.Net;
using k = GameProfile.Keys;
using LitJson;

public class CNProfileController : MonoBehaviour {

	private const string LOGIN_REQUEST = "isLoggedIn";
	private const string LOGGED = "LOGGED";
	private const string LOGIN_FAILED = "LOG_FAILED";

	private const string AUTHORIZATION_REQUEST = "checkAuthorization";
	private const string AUTHORIZED = "AUTHORIZED";
	private const string AUTHORIZATION_FAILED = "AUTHORIZED_FAILED";

	private const string COOKIE_REQUEST = "readCookie";
	private const string TEGID_COOKIE = "TEGid";
	private const string AUTHID_COOKIE = "authid";
	private const string AUTHPASS_COOKIE = "authpass";

	private const string JS_REQUEST_METHOD = "UnityRequest";

	public static string TEGid;
	public static string AUTHid;
	public static string AUTHPass;
	private static bool m_logged = false;
	public static bool IsLogged {
		get {
			if (m_logged) {
				return m_logged;
			}
			m_logged = !string.IsNullOrEmpty (TEGid) && !string.IsNullOrEmpty (AUTHid) && !string.IsNullOrEmpty (AUTHPass) && ProfileLoaded;
			if (!m_logged) {
				CNProfileLoader.Instance.LoadProfile ();
			}
			return m_logged;
		}
	}
	private const float JS_TIMEOUT_DELAY = 1.0f;
	private float m_jsRequestTime = 0;
	private bool m_waitingJSToAnswer = false;
	private string m_lastJSCall = "";
	private string m_cookieName = "";
	
	public event System.Action<string> onTEGIdReceived;
	public event System.Action<string> onAuthIdReceived;
	public event System.Action<string> onAuthPassReceived;
	public event System.Action<bool> onCheckLogin;
	public event System.Action<bool> onCheckAuthorization;
	
	public static bool ProfileLoaded = false;
	private float m_lastSaveTime = 0f;

	private void DebugLog( string p_text ) {
		Debug.Log (p_text);
	}

	private static CNProfileController m_profileController = null;

	public static CNProfileController Instance {
		get {
			if ( m_profileController == null ) {
				m_profileController = (CNProfileController)FindObjectOfType (typeof(CNProfileController));
				if ( m_profileController == null ) {
					GameObject aGameObject = new GameObject( "CNProfileController" );
					m_profileController = aGameObject.AddComponent<CNProfileController>();
					
					DontDestroyOnLoad( aGameObject );
				}
			}
			
			return m_profileController;
		}
	}

	private void Awake() {
		if ( m_profileController != null && m_profileController != this ) {
			Destroy( gameObject );
		}
	}

	private void Start() {
		if (m_con != null) {
			m_con.Dispose ();
			m_con = null;
		}
	}

	public void Initialize() {
	}

	private void Update() {
		ControlJSRequestTimeOut ();
		float timeSinceLastSave = Time.time - m_lastSaveTime;
		if (timeSinceLastSave < 1f) {
			return;
		}
	}

	public void SaveUserInformation( bool p_forced ) {
		if (p_forced) {
			Debug.Log ("[HARD SAVE]");
		}
		m_lastSaveTime = Time.time;
		string profileData = JsonMapper.ToJson(GameProfileController.Instance.Data);
		if (m_failedSaves > 10) {
			if (m_con != null) {
				m_con.Dispose();
				m_con = null;
			}
			m_failedSaves = 0;
		}
		Debug.Log ("Requesting SaveUserInformation: " + profileData);
		if (!string.IsNullOrEmpty (profileData)) {
			SaveUserData(profileData);
		} else {
			Debug.Log("SaveUserInformation> profileData is null or empty.");
		}
	}

	int m_failedSaves = 0;
	private WWW m_con;
	protected void SaveUserData(string p_data) {
		if (!IsLogged) {
			m_failedSaves ++;
			CNProfileLoader.Instance.LoadProfile();
			Debug.LogWarning("Not logged... Not saving. Trying to log in:");
			return;
		}
		if (m_con != null) {
			m_failedSaves ++;
			Debug.LogWarning ("Connection not done yet...");
			return;
		}
		string url = Singleton<GameConfiguration>.Instance.ServiceUrl + "?version=" + CNProfileLoader.ProfileVersion.ToString();
		m_failedSaves = 0;
		ASCIIEncoding encoding = new ASCIIEncoding();
		byte[] postData = encoding.GetBytes(p_data);
		Hashtable headers = new Hashtable();
		headers.Add("Content-Type", "application/json");
		headers.Add("Cookie", "TEGid=" + TEGid + "; authid=" + AUTHid + "; authpass=" + AUTHPass);
		Debug.Log ("url: " + url);
		Debug.Log ("postData: " + p_data);
		Debug.Log ("headers: TEGid=" + TEGid + "; authid=" + AUTHid + "; authpass=***");
		StartCoroutine(SaveProfileRoutine(url, postData, headers));
	}

	private IEnumerator SaveProfileRoutine(string p_url, byte[] p_postData, Hashtable p_headers) {
		WWW con = m_con = new WWW(p_url, p_postData, p_headers);
		yield return con;
		// Another save's connection, started after this one was dropped, is left to that save.
		if (m_con != null && m_con != con) yield break;

		if (m_con != null) {
			if (string.IsNullOrEmpty (m_con.error)) {
				string response = m_con.text;
				try {
					JsonData data = JsonMapper.ToObject(response);
					if ((data != null) && (data["version"] != null)) {
						Debug.Log ("SaveProfileRoutine Response: " + response);
						CNProfileLoader.ProfileVersion = (int)data["version"];
					} else {
						Debug.LogError("Failed to parse received data on profile save. Current version: " + CNProfileLoader.ProfileVersion + ". Received data:\n" + response);
					}
				} catch (System.Exception p_ex) {
					Debug.LogError("Failed to parse received data on profile save. Current version: " + CNProfileLoader.ProfileVersion + ". Received data:\n" + response + "\nException: " + p_ex.Message + "\nStack trace:\n" + p_ex.StackTrace);
				}
			} else {
				Debug.LogError("Failed to save user's profile:\n" + m_con.error);
			}
		} else {
			Debug.LogError("Failed to establish connection:\n" + m_con);
		}
		if (m_con != null) {
			m_con.Dispose();
			m_con = null;
		}
		Debug.Log ("SaveProfileRoutine Finished. Connection: " + m_con);
	}

	private void ControlJSRequestTimeOut() {
		if (!m_waitingJSToAnswer) {
			return;
		}

		m_jsRequestTime -= Time.deltaTime;
		if (m_jsRequestTime > 0) {
			return;
		}

		switch (m_lastJSCall) {
			case LOGIN_REQUEST:
				OnLogin( false );
				break;
			case AUTHORIZATION_REQUEST:
				OnAuthorization( false );
				break;
			case COOKIE_REQUEST:
				if (m_cookieName.Equals(TEGID_COOKIE)) {
					OnTEGIdReceived(null);
				} else if (m_cookieName.Equals(AUTHID_COOKIE)) {
					OnAuthIdReceived(null);
				} else if (m_cookieName.Equals(AUTHPASS_COOKIE)) {
					OnAuthPassReceived(null);
				}
			break;
		}
		m_cookieName = string.Empty;
		ResetJSRequest ();
	}

	private void ResetJSRequest() {
		m_waitingJSToAnswer = false;
		m_jsRequestTime = JS_TIMEOUT_DELAY;
		m_lastJSCall = "";
	}

	private bool IsResult( string p_requestName ) {
		if (!m_lastJSCall.Equals (p_requestName)) {
			return false;
		}
		ResetJSRequest ();
		return true;
	}

	private bool SimulateJSSuccessfulResponse = false;
	private void DoJSRequest( string request, string callback, params string[] p_params ) {
		m_lastJSCall = request;
		m_waitingJSToAnswer = true;
		m_jsRequestTime = JS_TIMEOUT_DELAY;

		if (SimulateJSSuccessfulResponse) {
			// Simulating response:
			DebugLog ("SimulatingRequest");
			string response = string.Empty;
			if (request.Equals(LOGIN_REQUEST)) {
				response = LOGGED;
			} else if (request.Equals(AUTHORIZATION_REQUEST)) {
				response = AUTHORIZED;
			} else if (request.Equals(COOKIE_REQUEST)) {
				if (m_cookieName.Equals(TEGID_COOKIE)) {
					response = "SIMULATED_TEGID";
				} else if (m_cookieName.Equals(AUTHID_COOKIE)) {
					response = "SIMULATED_AUTHID";
				} else if (m_cookieName.Equals(AUTHPASS_COOKIE)) {
					response = "SIMULATED_AUTHPASS";
				}
			}
			DebugLog(response);
			gameObject.SendMessage( callback, response );
		} else {
			// The page answers by sending the callback to this object.
			Application.ExternalCall( JS_REQUEST_METHOD, request, gameObject.name, callback, p_params.Length > 0 ? p_params[0] : string.Empty );
		}
	}

	public void CheckUserLogin() {
		if (m_waitingJSToAnswer) {
			OnLogin( false );
			return;
		}
		DoJSRequest( LOGIN_REQUEST, "LoginCheckResult" );
	}

	public void CheckAuthorization() {
		if (m_waitingJSToAnswer) {
			OnAuthorization( false );
			return;
		}
		DoJSRequest( AUTHORIZATION_REQUEST, "AuthorizationCheckResult");
	}
	
	public void RequestTEGId() {
		if (m_waitingJSToAnswer) {
			OnTEGIdReceived( null );
			return;
		}
		m_cookieName = TEGID_COOKIE;
		DoJSRequest(COOKIE_REQUEST, "TEGidResult", m_cookieName);
	}
	
	public void RequestAuthId() {
		if (m_waitingJSToAnswer) {
			OnAuthIdReceived( null );
			return;
		}
		m_cookieName = AUTHID_COOKIE;
		DoJSRequest(COOKIE_REQUEST, "AuthIdResult", m_cookieName);
	}
	
	public void RequestAuthPass() {
		if (m_waitingJSToAnswer) {
			OnAuthPassReceived( null );
			return;
		}
		m_cookieName = AUTHPASS_COOKIE;
		DoJSRequest(COOKIE_REQUEST, "AuthPassResult", m_cookieName);
	}

	private void OnLogin( bool result ) {
		if (onCheckLogin != null) {
			onCheckLogin(result);
		}
	}
	
	private void OnAuthorization( bool result ) {
		if (onCheckAuthorization != null) {
			onCheckAuthorization(result);
		}
	}
	
	private void OnTEGIdReceived( string result ) {
		result = ParseJSResult (result);
		Debug.LogError ("Received TEGid [" + result + "] from website.");
		TEGid = string.IsNullOrEmpty (result) ? null : result;
		if (onTEGIdReceived != null) {
			onTEGIdReceived(TEGid);
		}
	}
	
	private void OnAuthIdReceived( string result ) {
		result = ParseJSResult (result);
		Debug.LogError ("Received authid [" + result + "] from website.");
		AUTHid = string.IsNullOrEmpty (result) ? null : result;
		if (onAuthIdReceived != null) {
			onAuthIdReceived(AUTHid);
		}
	}
	
	private void OnAuthPassReceived( string result ) {
		result = ParseJSResult (result);
		Debug.LogError ("Received authpass [" + (string.IsNullOrEmpty (result) ? result : "***") + "] from website.");
		AUTHPass = string.IsNullOrEmpty(result) ? null : result;
		if (onAuthPassReceived != null) {
			onAuthPassReceived(AUTHPass);
		}
	}

	private string ParseJSResult( string p_data ) {
		if (!string.IsNullOrEmpty (p_data)) {
			string[] tokens = p_data.Split (new char[] { '=' }, 2);
			if (tokens.Length > 1) {
				return tokens [1];
			}
		}
		return p_data;
	}
	
	private void LoginCheckResult( string p_result ) {
		if (!IsResult (LOGIN_REQUEST) ) {
			return;
		}
		if (string.IsNullOrEmpty (p_result)) {
			OnLogin (false);
		} else {
			OnLogin(p_result.Equals(LOGGED));
		}
	}
	
	private void AuthorizationCheckResult( string p_result ) {
		if (!IsResult (AUTHORIZATION_REQUEST)) {
			return;
		}
		if (string.IsNullOrEmpty (p_result)) {
			OnAuthorization( false );
		} else {
			OnAuthorization (p_result.Equals (AUTHORIZED));
		}
	}
	
	private void TEGidResult( string p_result ) {
		if (!IsResult (COOKIE_REQUEST)) {
			return;
		}
		// Cleared first: the callback may already ask for the next cookie.
		m_cookieName = string.Empty;
		OnTEGIdReceived( p_result );
	}
	
	private void AuthIdResult( string p_result ) {
		if (!IsResult (COOKIE_REQUEST)) {
			return;
		}
		// Cleared first: the callback may already ask for the next cookie.
		m_cookieName = string.Empty;
		OnAuthIdReceived(p_result);
	}
	
	private void AuthPassResult( string p_result ) {
		if (!IsResult (COOKIE_REQUEST)) {
			return;
		}
		// Cleared first: the callback may already ask for the next cookie.
		m_cookieName = string.Empty;
		OnAuthPassReceived( p_result );
	}
}
