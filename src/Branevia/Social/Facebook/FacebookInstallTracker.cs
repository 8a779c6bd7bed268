/*
 * Keeps one persistent instance that initializes the Facebook SDK on start, then publishes an
 * install once per device and logs an app activation event. Initialization triggers the install
 * check. A success flag saved in PlayerPrefs makes later launches skip publishing and go straight
 * to activation. Activation is also logged on each resume from pause, but only after both
 * initialization and install tracking have succeeded.
 */
using UnityEngine;
using Facebook;

namespace Branevia.Social.Facebook
{
	public class FacebookInstallTracker : MonoBehaviour {

		private const string FACEBOOK_INSTALL_TRACK_KEY = "facebookInstallPref";
		private static FacebookInstallTracker instance;

		private bool facebookInitialized;
		private bool facebookInstallTracked;

		// *************** PRIVATE/INTERNAL METHODS **************

		void Awake() {
			// A second copy removes only this component and leaves its GameObject in place, so the
			// first instance stays the one kept across scene loads.
			if (instance != null && instance != this) {
				Destroy (this);
				return;
			}
			DontDestroyOnLoad( gameObject );
			instance = this;

			facebookInstallTracked = false;
			facebookInitialized = false;
		}
		
		// Use this for initialization
		void Start () {
			Debug.Log("FacebookInstallTracker::Start() >>> Initializing facebook.");
			FB.Init(this.OnFacebookInit);
		}

		private void OnApplicationPause(bool paused) {
			Debug.Log("FacebookInstallTracker::OnApplicationPause(paused=" + paused + ")");
			// On resume (paused is false), activation is logged only once both flags are set, so a
			// pause before the install result arrives logs nothing.
			if (!paused && facebookInitialized && facebookInstallTracked) {
				TrackAppActivation();
			}
		}

		private void TrackInstall() {
			if (!facebookInitialized) {
				Debug.LogWarning("FacebookInstallTracker::TrackInstall() >>> Trying to track app install before Facebook initialization is forbidden.");
				return;
			}
			bool installAlreadyTracked = false;
			// A missing key, or a stored value of 0 or less, means the install still has to be
			// published.
			if (PlayerPrefs.HasKey(FACEBOOK_INSTALL_TRACK_KEY)) {
				installAlreadyTracked = PlayerPrefs.GetInt(FACEBOOK_INSTALL_TRACK_KEY) > 0;
			}
			if (installAlreadyTracked) {
				Debug.Log("FacebookInstallTracker::TrackInstall() >>> Facebook install already tracked for this device.");
				facebookInstallTracked = true;
				TrackAppActivation();
				return;
			}
			Debug.Log("FacebookInstallTracker::TrackInstall() >>> Tracking facebook install...");
			FB.PublishInstall(this.OnFacebookPublishInstall);
		}

		private void TrackAppActivation() {
			if (!facebookInitialized || !facebookInstallTracked) {
				Debug.LogWarning("FacebookInstallTracker::TrackAppActivation() >>> Trying to track app activation before Facebook initialization is forbidden.");
				return;
			}
			Debug.Log("FacebookInstallTracker::TrackAppActivation() >>> Tracking app activation.");
			FB.AppEvents.LogEvent("fb_mobile_activate_app");
		}
		
		//************************ Event Listeners **************************
		
		private void OnFacebookInit() {
			Debug.Log("FacebookInstallTracker::OnFacebookInit() >>> Facebook initialized.");
			facebookInitialized = true;
			TrackInstall();
		}
		
		private void OnFacebookPublishInstall(FBResult fbResult) {
			// Without an error, an empty response counts as success, like "true". An error or any
			// other text leaves the flag unset, so the install is published again on the next launch.
			if (string.IsNullOrEmpty(fbResult.Error) && (string.IsNullOrEmpty(fbResult.Text) || "true".Equals(fbResult.Text))) {
				Debug.Log("FacebookInstallTracker::OnFacebookPublishInstall(fbResult=" + fbResult + ") >>> Tracked facebook install. Response: " + fbResult.Text + ". Storing data in player prefs.");
				// Saved at once so the flag is written to disk even if the app is killed before
				// prefs are otherwise flushed.
				PlayerPrefs.SetInt(FACEBOOK_INSTALL_TRACK_KEY, 1);
				PlayerPrefs.Save();
				facebookInstallTracked = true;
				TrackAppActivation();
			} else {
				Debug.Log("FacebookInstallTracker::OnFacebookPublishInstall(fbResult=" + fbResult + "). Failed to track facebook install. Response: " + fbResult.Text + ".");
			}
		}

	}
	
}
