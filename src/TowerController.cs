using UnityEngine;

/// <summary>
/// The level's towers: which types can be built, their build cooldowns, building and repairing.
/// </summary>
public class TowerController : MonoBehaviour
{
    public static TowerController Instance
    {
        get { throw new System.NotImplementedException(); }
    }

    public bool IsRangedTowerAvailable
    {
        get { throw new System.NotImplementedException(); }
    }

    public bool IsAreaTowerAvailable
    {
        get { throw new System.NotImplementedException(); }
    }

    public bool IsIceTowerAvailable
    {
        get { throw new System.NotImplementedException(); }
    }

    public bool IsLaserTowerAvailable
    {
        get { throw new System.NotImplementedException(); }
    }

    public float GetRangedTowerCooldown()
    {
        throw new System.NotImplementedException();
    }

    public bool IsBuildRangedTowerReady()
    {
        throw new System.NotImplementedException();
    }

    public Tower BuildRangedTower(Tower p_tower)
    {
        throw new System.NotImplementedException();
    }

    public float GetAreaTowerCooldown()
    {
        throw new System.NotImplementedException();
    }

    public bool IsBuildAreaTowerReady()
    {
        throw new System.NotImplementedException();
    }

    public Tower BuildAreaTower(Tower p_tower)
    {
        throw new System.NotImplementedException();
    }

    public float GetIceTowerCooldown()
    {
        throw new System.NotImplementedException();
    }

    public bool IsBuildIceTowerReady()
    {
        throw new System.NotImplementedException();
    }

    public Tower BuildIceTower(Tower p_tower)
    {
        throw new System.NotImplementedException();
    }

    public float GetLaserTowerCooldown()
    {
        throw new System.NotImplementedException();
    }

    public bool IsBuildLaserTowerReady()
    {
        throw new System.NotImplementedException();
    }

    public Tower BuildLaserTower(Tower p_tower)
    {
        throw new System.NotImplementedException();
    }

    public void RepairTower(Tower p_tower)
    {
        throw new System.NotImplementedException();
    }
}
