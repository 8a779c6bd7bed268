using UnityEngine;

public class CNLoginController : MonoBehaviour {

    //-------------------------------------------------------------------------
    // Members	

    public string TitleScene;

    private bool m_login;	
    //-------------------------------------------------------------------------
    // Methods	
    void Start()
    {
        // Start treats the player as not logged in at once: the profile data is reset and the
        // title scene is requested.
        Logged(false);
    }

    // Callback for the buttons in the login scene
    public void LoginButton()
    {
        FeedbackDispatcher feedback = GetComponent<FeedbackDispatcher>();

        if(feedback)
        {
            feedback.Play("login");
        }

        Login();

    }
    public void PlayAsGuestButton()
    {
        FeedbackDispatcher feedback = GetComponent<FeedbackDispatcher>();

        if (feedback)
        {
            feedback.Play("play_as_guest");
        }

        CNGameTracking.Track("START");
        Logged(false);
    }

    private void Login()
    {
        // The profile result is routed to Logged. The login window opens through a call to the
        // host web page.
        // A second press replaces the handler rather than adding another.
        CNProfileLoader.Instance.OnProfileLoaded -= Logged;
        CNProfileLoader.Instance.OnProfileLoaded += Logged;

        Application.ExternalCall("AchievementModule.onOpenWindow", "login");
    }

    void Logged(bool p_logged)
    {
        if (p_logged == false)
        {
            Debug.Log("Not Logged Reset");
            GameProfileController.Instance.Data.Reset();
        }

        LoadLevelController.LoadLevel(TitleScene);
    }

    protected void Update()
    {
        // Runs every frame until the scene changes. While logged in, Logged(true) requests the
        // title scene each frame.
        CNGameTracking.Track("INIT");
        
        if(CNProfileController.IsLogged)
        {
            Logged(true);
        }
    }
}
