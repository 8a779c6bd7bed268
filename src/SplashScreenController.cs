/*
 * Each frame, loads NextScene once the splash videos are done and MasterAudio reports its sounds
 * ready.
 */
using UnityEngine;

public class SplashScreenController : MonoBehaviour
{
    public SplashScreenPlayer SplashScreen;
    public string NextScene = "title_screen";

    void Update()
    {
        if ( SplashScreen.Done && MasterAudio.SoundsReady )
        {
            Application.LoadLevel( NextScene );
        }
    }
}
