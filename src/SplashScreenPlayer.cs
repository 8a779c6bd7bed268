/*
 * Plays two full-screen movies in sequence at startup and exposes Done, which
 * SplashScreenController polls before loading the next scene. The coroutine waits 0.25 seconds,
 * plays the first movie, waits 1 second, plays the second, waits 1 second more and then sets the
 * flag. Input can skip either movie through CancelOnInput.
 */
using UnityEngine;
using System.Collections;

public class SplashScreenPlayer : MonoBehaviour
{
    public float CnVideoDuration = 5.5f;
    public float WaitBetweenVideos = 1.5f;
    public float BraneviaVideoDuration = 7.5f;
    
    private bool m_splashScreenDone;

    public bool Done { get { return m_splashScreenDone; } }

    public string CnVideoFilename;
    public string BraneviaVideoFilename;
    
    private float m_startTime;
    private bool m_startedBraneviaVideo;
    private bool m_startedCnVideo;
    private bool m_playingBraneviaVideo;
    private bool m_playingCnVideo;
    private float m_currentTime;
    private float m_timeDifference;
    private bool m_paused;

    void Awake()
    {
        // Cleared in Awake, so Done reads false before the coroutine starts.
        m_splashScreenDone = false;
    }

    void Start()
    {
        StartCoroutine( PlaySplashScreens() );        
    }

    IEnumerator PlaySplashScreens()
    {        
        // give 0.25 second to the file to get loaded in memory
        yield return new WaitForSeconds( 0.25f );

        Debug.Log("----> Starting LORVORIX video!");
        Handheld.PlayFullScreenMovie( CnVideoFilename, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit );

        yield return new WaitForSeconds(1.0f);
        
        Debug.Log("----> Starting Branevia video!");
        Handheld.PlayFullScreenMovie( BraneviaVideoFilename, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit );

        yield return new WaitForSeconds(1.0f);
        
        Debug.Log("----> Finished splash videos!");
        // The only place the flag is set; nothing here clears it again.
        m_splashScreenDone = true;
    }
}
