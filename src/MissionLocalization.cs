using UnityEngine;

/// <summary>
/// The localization keys of each mission's texts.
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

    public Mission GetMission(MissionName p_name)
    {
        throw new System.NotImplementedException();
    }
}
