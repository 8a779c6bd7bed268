/*
 * Static tracking entry points whose bodies are empty, apart from GetBadgeID, which returns 0.
 * Calls to them currently have no effect.
 */
using UnityEngine;

public class CNGameTracking : MonoBehaviour {

    public static bool CNStart = false;
    public static bool CNInit = false;
    public static bool CNPlay = false;
    private static float m_CNTimer = 0f;


    public static void Track(string p_type)
    {
    }

    private static void SendTracking(string p_type)
    {
    }

    public static void SendScore(int p_score)
    {
    }

    public static void SendBadge(string p_badge)
    {
    }

    private static int GetBadgeID(string p_badge)
    {
        return 0;
    }

    public static void UpdateTimer(float p_deltaTime)
    {
    }
}
