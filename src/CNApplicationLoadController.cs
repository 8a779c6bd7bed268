/*
 * Same loading chain as ApplicationLoadController, with a log line at start. It downloads and
 * parses config.xml, then loads the profile, then hands off to CNLoadingController once the
 * profile-loaded event fires.
 */
using UnityEngine;
using System.Collections;

public class CNApplicationLoadController : MonoBehaviour
{
    //-----------------------------------------------------------------------------
    // Consts
    //-----------------------------------------------------------------------------
    private const string CONFIG_FILE_LOCATION = "config.xml";

    //-----------------------------------------------------------------------------
    // Methods
    //-----------------------------------------------------------------------------
    protected void Start()
    {
        Debug.Log("CNApplicationLoadController Reset");
        StartCoroutine(LoadConfigurationFile());
    }

    protected IEnumerator LoadConfigurationFile()
    {
        // The URL is GamePath followed directly by the file name.
        WWW con = new WWW(GameConfiguration.Instance.GamePath + CONFIG_FILE_LOCATION);

        yield return con;
        // Configuration file was loaded, extract the information from the XML data and doese this magically.
        if (con.isDone && (string.IsNullOrEmpty(con.error) == true) && GameConfiguration.Instance.LoadFromXml(con.text.Substring(con.text.IndexOf('<'))) == true)
        {
            // Subscribed only after the configuration parses. A failed download or parse never
            // starts the profile load.
            CNProfileLoader.Instance.OnProfileLoaded += ProfileLoaded;

            CNProfileLoader.Instance.LoadProfile();
        }
    }


    protected void ProfileLoaded(bool p_success)
    {
        // Unsubscribing keeps repeated profile events from triggering scene loading more than
        // once.
        CNProfileLoader.Instance.OnProfileLoaded -= ProfileLoaded;
        Debug.Log("LoadController.ProfileLoaded: " + p_success);

        GetComponent<CNLoadingController>().LoadComplete();
    }
}
