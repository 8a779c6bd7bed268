using UnityEngine;

/// <summary>
/// Small helpers shared by the game's classes.
/// </summary>
public static class Utils
{
    /// <summary>
    /// An index picked at random, weighted by the chances; a zero chance is never picked.
    /// </summary>
    public static int RandomIndex(float[] p_chances)
    {
        float l_total = 0;
        foreach (float l_chance in p_chances)
        {
            l_total += Mathf.Max(0, l_chance);
        }

        float l_pick = Random.Range(0, l_total);
        int l_last = 0;
        for (int i = 0; i < p_chances.Length; i++)
        {
            if (p_chances[i] <= 0)
            {
                continue;
            }
            l_last = i;
            l_pick -= p_chances[i];
            if (l_pick < 0)
            {
                return i;
            }
        }
        return l_last;
    }
}
