using UnityEngine;

/// <summary>
/// The level's towers: which of the four types the level makes available, a build cooldown per
/// type, building a type into a slot and repairing.
/// </summary>
public class TowerController : MonoBehaviour
{
    [System.Serializable]
    public class TowerKind
    {
        public bool Available = true;
        public Tower Prefab;
        public float BuildCooldown = 10f;
        [System.NonSerialized]
        public float Remaining;
    }

    private static TowerController m_instance;

    public TowerKind Ranged = new TowerKind();
    public TowerKind Area = new TowerKind();
    public TowerKind Ice = new TowerKind();
    public TowerKind Laser = new TowerKind();

    public static TowerController Instance
    {
        get { return m_instance; }
    }

    /// <summary>
    /// Repairs done in the level.
    /// </summary>
    public int TowersRepaired { get; private set; }

    public bool IsRangedTowerAvailable { get { return Ranged.Available; } }
    public bool IsAreaTowerAvailable { get { return Area.Available; } }
    public bool IsIceTowerAvailable { get { return Ice.Available; } }
    public bool IsLaserTowerAvailable { get { return Laser.Available; } }

    void Awake()
    {
        m_instance = this;
    }

    void Update()
    {
        foreach (TowerKind l_kind in new[] { Ranged, Area, Ice, Laser })
        {
            l_kind.Remaining = Mathf.Max(0, l_kind.Remaining - Time.deltaTime);
        }
    }

    /// <summary>
    /// The remaining part of the type's build cooldown, 0..1.
    /// </summary>
    private static float Fill(TowerKind p_kind)
    {
        return p_kind.BuildCooldown <= 0 ? 0 : Mathf.Clamp01(p_kind.Remaining / p_kind.BuildCooldown);
    }

    public float GetRangedTowerCooldown() { return Fill(Ranged); }
    public float GetAreaTowerCooldown() { return Fill(Area); }
    public float GetIceTowerCooldown() { return Fill(Ice); }
    public float GetLaserTowerCooldown() { return Fill(Laser); }

    public bool IsBuildRangedTowerReady() { return Ranged.Remaining <= 0; }
    public bool IsBuildAreaTowerReady() { return Area.Remaining <= 0; }
    public bool IsBuildIceTowerReady() { return Ice.Remaining <= 0; }
    public bool IsBuildLaserTowerReady() { return Laser.Remaining <= 0; }

    public Tower BuildRangedTower(Tower p_tower) { return Build(Ranged, p_tower); }
    public Tower BuildAreaTower(Tower p_tower) { return Build(Area, p_tower); }
    public Tower BuildIceTower(Tower p_tower) { return Build(Ice, p_tower); }
    public Tower BuildLaserTower(Tower p_tower) { return Build(Laser, p_tower); }

    /// <summary>
    /// A new allied tower of the type takes the slot at full health; the old one is removed and
    /// the type's cooldown starts.
    /// </summary>
    private static Tower Build(TowerKind p_kind, Tower p_tower)
    {
        Tower l_tower = Instantiate(p_kind.Prefab, p_tower.transform.position, p_tower.transform.rotation) as Tower;
        l_tower.transform.parent = p_tower.transform.parent;
        l_tower.m_isEnemy = false;
        Destroy(p_tower.gameObject);
        p_kind.Remaining = p_kind.BuildCooldown;
        return l_tower;
    }

    public void RepairTower(Tower p_tower)
    {
        p_tower.CurrentStats.Health = p_tower.GetMaxHealth();
        TowersRepaired++;
    }
}
