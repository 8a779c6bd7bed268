using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The localization keys of each mission's text templates; a mission not set in the inspector
/// uses the keys "mission_" + its name + "_" + the template index.
/// </summary>
public class MissionLocalization : MonoBehaviour
{
    public enum MissionName
    {
        ConqueredTowers, LevelUpUntilLevel, DestroyedMinions, BossKill, DestroyedMinibases,
        LevelTimeFinish, HeroNoDeaths, ReturnToBase, UseSpecialAttacks, RepairedTowers
    }

    [System.Serializable]
    public class Mission
    {
        public MissionName Name;
        public string[] LocalizationID = new string[0];
    }

    public List<Mission> Missions = new List<Mission>();

    public Mission GetMission(MissionName p_name)
    {
        Mission l_mission = Missions.Find(m => m.Name == p_name);
        if (l_mission != null)
        {
            return l_mission;
        }

        string l_key = "mission_" + p_name.ToString().ToLower() + "_";
        return new Mission { Name = p_name, LocalizationID = new[] { l_key + 0, l_key + 1, l_key + 2, l_key + 3 } };
    }
}
