using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the level together: heroes, bases, state, cooldowns.
/// </summary>
public class GameController : MonoBehaviour
{
    public enum States
    {
        Intro, Start, Play, Win, Lose
    }

    public static GameController Instance
    {
        get { throw new System.NotImplementedException(); }
    }

    public States CurrentState
    {
        get { throw new System.NotImplementedException(); }
        set { throw new System.NotImplementedException(); }
    }

    public Hero ActiveHero
    {
        get { throw new System.NotImplementedException(); }
    }

    public Hero StandbyHero
    {
        get { throw new System.NotImplementedException(); }
    }

    public Character HeroBase
    {
        get { throw new System.NotImplementedException(); }
    }

    public Character EnemyBase
    {
        get { throw new System.NotImplementedException(); }
    }

    public Transform HeroSpawnPoint
    {
        get { throw new System.NotImplementedException(); }
    }

    public GameObject TowersRoot
    {
        get { throw new System.NotImplementedException(); }
    }

    public CameraController CameraController
    {
        get { throw new System.NotImplementedException(); }
    }

    public Spawner SpawnerController
    {
        get { throw new System.NotImplementedException(); }
    }

    public EventTracker EventTracker
    {
        get { throw new System.NotImplementedException(); }
    }

    public float HeroCooldownPercent
    {
        get { throw new System.NotImplementedException(); }
    }

    public float ReturnCooldown
    {
        get { throw new System.NotImplementedException(); }
    }

    public float ReturnToBaseCooldown
    {
        get { throw new System.NotImplementedException(); }
    }

    public float ReturnToBaseDuration
    {
        get { throw new System.NotImplementedException(); }
    }

    public int CurrentHighScore
    {
        get { throw new System.NotImplementedException(); }
    }

    public bool IsTutorialLevel
    {
        get { throw new System.NotImplementedException(); }
    }

    public bool WallIsUp
    {
        get { throw new System.NotImplementedException(); }
    }

    public HeroHudController HudController
    {
        set { throw new System.NotImplementedException(); }
    }

    public void SwitchHero()
    {
        throw new System.NotImplementedException();
    }

    public void PauseGame()
    {
        throw new System.NotImplementedException();
    }

    public void ResetReturnCooldown()
    {
        throw new System.NotImplementedException();
    }

    public IEnumerable<Character> GetAllCharacters()
    {
        throw new System.NotImplementedException();
    }
}
