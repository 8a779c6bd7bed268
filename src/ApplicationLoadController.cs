/*
 * Downloads config.xml from GameConfiguration's GamePath with a WWW coroutine and parses it into
 * GameConfiguration. On success it subscribes to the profile-loaded event and starts the profile
 * load. When the profile result arrives it unsubscribes and tells the CNLoadingController on the
 * same object to continue. A download or parse failure stops the chain without any further call.
 */
using UnityEngine;
using System.Collections;

public class ApplicationLoadController : MonoBehaviour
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
        StartCoroutine(LoadConfigurationFile());
    }

    protected IEnumerator LoadConfigurationFile()
    {
        // GamePath is used as a plain prefix, so it must end with a path separator.
        WWW con = new WWW(GameConfiguration.Instance.GamePath + CONFIG_FILE_LOCATION);

        // Suspends until the request ends. Afterwards, any text before the first '<' is dropped
        // before the XML is parsed.
        yield return con;
        // Configuration file was loaded, extract the information from the XML data and doese this magically.
        if (con.isDone && (string.IsNullOrEmpty(con.error) == true) && GameConfiguration.Instance.LoadFromXml(con.text.Substring(con.text.IndexOf('<'))) == true)
        {
            CNProfileLoader.Instance.OnProfileLoaded += ProfileLoaded;

            CNProfileLoader.Instance.LoadProfile();
        }
    }


    protected void ProfileLoaded(bool p_success)
    {
        // Removed first so a later profile-loaded event does not start the scene load again.
        CNProfileLoader.Instance.OnProfileLoaded -= ProfileLoaded;
        Debug.Log("LoadController.ProfileLoaded: " + p_success);

        // Requires a CNLoadingController on this GameObject.
        GetComponent<CNLoadingController>().LoadComplete();
    }
}
