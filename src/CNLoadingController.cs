/*
 * Chooses the first scene after loading finishes. It keeps the screen awake, then loads either the
 * login scene synchronously or the title scene asynchronously, depending on SkipLoginScene.
 */
using UnityEngine;

public class CNLoadingController : MonoBehaviour
{
    //-------------------------------------------------------------------------
    // Members
    //-------------------------------------------------------------------------
    public string LoginScene;
    public string TutorialScene;
    public string TitleScene;

    /// <summary>
    /// Defaults to true, so the title scene loads unless this is cleared in the inspector.
    /// </summary>
    public bool SkipLoginScene = true;

    //-------------------------------------------------------------------------
    // Methods
    //-------------------------------------------------------------------------
    public void OnLoad()
    {
    }

    public void LoadComplete()
    {
        Load();
    }

    public void Load()
    {
        // Set before the load and never reset here, so the device stays awake in later scenes.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        if (SkipLoginScene == false)
        {
            Application.LoadLevel(LoginScene);
        }
        else
        {
            Application.LoadLevelAsync(TitleScene);
        }
    }
}
