/*
 * Assembles a level scene in code and gives the tests factories for stats, units and hero prefabs.
 * Build makes each piece inactive, sets its fields, then activates it, so components added to it
 * wake only after they are configured. Build must run before Active, Tap or Minion is used, since
 * they read Game, CameraRig and Root. The hero prefabs are registered as assets under the paths
 * the HeroController loads them from.
 */
using System.Collections.Generic;
using UnityEngine;
using static Scenes;

/// <summary>
/// What a level scene holds: cameras, ground, input, the two heroes (Resources prefabs), both
/// bases and the game controller. Enemies and towers are added by the tests that need them.
/// </summary>
public class Level
{
    public GameObject Root;
    public GameController Game;
    public HeroController Heroes;
    public InputController Input;
    public CameraController CameraRig;
    public Camera UICamera;
    public Character HeroBase;
    public Character EnemyBase;
    public Transform SpawnPoint;

    /// <summary>
    /// Makes a fresh CharacterStats with attack speed fixed at 2. The levels array becomes its
    /// level-up table and is empty when no levels are passed.
    /// </summary>
    public static CharacterStats Stats(float health, float range, float speed = 4, int rewardXp = 0, int rewardScore = 0, params LevelUpStats[] levels)
    {
        CharacterStats stats = ScriptableObject.CreateInstance<CharacterStats>();
        stats.Health = health;
        stats.Range = range;
        stats.Speed = speed;
        stats.AttackSpeed = 2;
        stats.RewardXp = rewardXp;
        stats.RewardScore = rewardScore;
        stats.m_LevelUpStats = levels;
        return stats;
    }

    /// <summary>A character whose collider sits on a child of the given layer (or two levels down for bases).</summary>
    public static T Unit<T>(Transform parent, string name, Character.CharacterName who, Character.CharacterType type, bool enemy, CharacterStats stats, Vector3 position, string layer) where T : Character
    {
        // The object stays inactive and the caller must activate it. The name, type, stats and a
        // basic attack of 10 damage at the stats' range are set first, so the character wakes with
        // them.
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.parent = parent;
        go.transform.position = position;
        T unit = go.AddComponent<T>();
        // Character name and type are private fields, set by name.
        Set(unit, "m_characterName", who);
        Set(unit, "m_characterType", type);
        unit.m_isEnemy = enemy;
        unit.m_stats = stats;
        unit.BasicAttack = new AttackData { Damage = 10, Range = stats.Range };
        GameObject holder = type == Character.CharacterType.Base ? Child(go, "colliders") : go;
        GameObject hit = Child(holder, "hit");
        hit.layer = LayerMask.NameToLayer(layer);
        hit.AddComponent<SphereCollider>().radius = 0.5f;
        go.AddComponent<FeedbackDispatcher>();
        return unit;
    }

    /// <summary>
    /// Each hero has 100 health, range 2 and speed 5, with level-up entries needing 100 and 250 XP
    /// for health 120 and 150. The specials deal 60 and 90 damage with 4 and 8 second cooldowns,
    /// and the return-to-base ability has a 30 second cooldown.
    /// </summary>
    public static GameObject HeroPrefab(Character.CharacterName who)
    {
        GameObject prefab = Prefab(who.ToString());
        Hero hero = prefab.AddComponent<Hero>();
        Set(hero, "m_characterName", who);
        Set(hero, "m_characterType", Character.CharacterType.Hero);
        hero.m_stats = Stats(100, 2, 5, levels: new[]
        {
            new LevelUpStats { Health = 120, Range = 2, Speed = 5, AttackSpeed = 2, Xp = 100 },
            new LevelUpStats { Health = 150, Range = 2, Speed = 5, AttackSpeed = 2, Xp = 250 }
        });
        hero.BasicAttack = new AttackData { Damage = 25, Range = 2 };
        hero.SpecialAttack1 = new AttackData { Damage = 60, Range = 5, Cooldown = 4 };
        hero.SpecialAttack2 = new AttackData { Damage = 90, Range = 5, Cooldown = 8 };
        hero.ReturnToBaseAbility = new AttackData { Cooldown = 30 };
        prefab.AddComponent<NavMeshAgent>().speed = 5;
        FeedbackDispatcher feedback = prefab.AddComponent<FeedbackDispatcher>();
        feedback.Feedbacks.Add(new FeedbackDispatcher.Feedback { Name = "level_up", SoundName = "sfx_level_up" });
        feedback.Feedbacks.Add(new FeedbackDispatcher.Feedback { Name = "teleport_start", SoundName = "sfx_teleport_start" });
        feedback.Feedbacks.Add(new FeedbackDispatcher.Feedback { Name = "teleport_end", SoundName = "sfx_teleport_end" });
        Child<exSprite>(prefab, "sprite");
        // The body on the Player layer carries the hero's collider.
        GameObject body = Child(prefab, "body");
        body.layer = LayerMask.NameToLayer("Player");
        body.AddComponent<SphereCollider>();
        return prefab;
    }

    public static Level Build(bool tutorial = false)
    {
        var level = new Level();
        level.Root = new GameObject("level");

        // The rig is tagged MainCamera, so Camera.main, which Tap uses, finds it at (0,10,-10)
        // looking 45 degrees down.
        var rig = new GameObject("camera");
        rig.tag = "MainCamera";
        rig.SetActive(false);
        rig.AddComponent<Camera>().fieldOfView = 25;
        level.CameraRig = rig.AddComponent<CameraController>();
        rig.transform.position = new Vector3(0, 10, -10);
        rig.transform.rotation = Quaternion.Euler(45, 0, 0);
        rig.SetActive(true);

        var ui = new GameObject("ui_camera");
        level.UICamera = ui.AddComponent<Camera>();
        level.UICamera.orthographic = true;
        // The orthographic UI camera sits far below the world at y -1000.
        ui.transform.position = new Vector3(0, -1000, 0);
        ui.AddComponent<UICamera>();

        var ground = new GameObject("ground");
        // A 400 by 400 slab, 0.2 thick and centred at y -0.1, has its top face at y 0.
        BoxCollider floor = ground.AddComponent<BoxCollider>();
        floor.size = new Vector3(400, 0.2f, 400);
        floor.center = new Vector3(0, -0.1f, 0);

        var input = new GameObject("InputController");
        input.SetActive(false);
        level.Input = input.AddComponent<InputController>();
        level.Input.GroundNormal = Vector3.up;
        level.Input.InputPivot = Child(input, "pivot").transform;
        FeedbackDispatcher click = input.AddComponent<FeedbackDispatcher>();
        click.Feedbacks.Add(new FeedbackDispatcher.Feedback { Name = "click", SoundName = "sfx_click" });
        input.SetActive(true);

        // Both prefabs are registered under the ResourceList paths before the HeroController is
        // activated.
        Host.RegisterAsset("Heroes/Mordecai", HeroPrefab(Character.CharacterName.Mordecai));
        Host.RegisterAsset("Heroes/Rigby", HeroPrefab(Character.CharacterName.Rigby));
        var heroes = new GameObject("HeroController");
        heroes.SetActive(false);
        level.Heroes = heroes.AddComponent<HeroController>();
        level.Heroes.ResourceList = new[]
        {
            new HeroController.HeroResourceList { HeroName = Character.CharacterName.Mordecai, ResourceName = "Heroes/Mordecai" },
            new HeroController.HeroResourceList { HeroName = Character.CharacterName.Rigby, ResourceName = "Heroes/Rigby" }
        };
        level.Heroes.ForceHeroes = true;
        heroes.SetActive(true);

        // Heroes spawn at z -15, in front of their base at z -20. The enemy base at z 30 has 60
        // health and gives 500 score.
        level.SpawnPoint = Child(level.Root, "spawn").transform;
        level.SpawnPoint.position = new Vector3(0, 0, -15);
        level.HeroBase = Unit<Character>(level.Root.transform, "hero_base", Character.CharacterName.BaseHero, Character.CharacterType.Base, false, Stats(500, 4), new Vector3(0, 0, -20), "Base");
        level.EnemyBase = Unit<Character>(level.Root.transform, "enemy_base", Character.CharacterName.BaseEnemy, Character.CharacterType.Base, true, Stats(60, 4, rewardScore: 500), new Vector3(0, 0, 30), "Base");
        level.HeroBase.gameObject.SetActive(true);
        level.EnemyBase.gameObject.SetActive(true);

        var scores = new GameObject("_LevelScoreController");
        scores.SetActive(false);
        // The only score entry is for Fall_1_1 and holds its star, time and sub-goal scores.
        LevelScore entry = ScriptableObject.CreateInstance<LevelScore>();
        entry.LevelID = LevelName.Fall_1_1;
        entry.TwoStarsScore = 300;
        entry.ThreeStarsScore = 600;
        entry.TimeScore = 100;
        entry.MinScoreTime = 60;
        entry.MaxScoreTime = 120;
        entry.SubGoalAScore = 10;
        entry.SubGoalBScore = 20;
        scores.AddComponent<LevelScoreController>().StarScores = new[] { entry };
        scores.SetActive(true);

        var game = new GameObject("GameController");
        game.SetActive(false);
        game.transform.parent = level.Root.transform;
        level.Game = game.AddComponent<GameController>();
        // The controller gets a 10 second switch cooldown, a 30 second return cooldown and a 5
        // second return duration. Its private references are filled by name before activation.
        level.Game.HeroController = level.Heroes;
        level.Game.SwitchHeroCooldown = 10;
        level.Game.ReturnCooldownTime = 30;
        level.Game.ReturnDuration = 5;
        Set(level.Game, "m_heroSpawnPoint", level.SpawnPoint);
        Set(level.Game, "m_heroBase", level.HeroBase);
        Set(level.Game, "m_enemyBase", level.EnemyBase);
        Set(level.Game, "m_towersRoot", Child(level.Root, "towers"));
        Set(level.Game, "m_cameraController", level.CameraRig);
        Set(level.Game, "m_isTutorialLevel", tutorial);
        game.SetActive(true);
        // Two frames run before the level is returned, so start-up has happened when the test
        // begins.
        Host.Frames(2);
        return level;
    }

    /// <summary>Moves the unit to the top of the scene with its collider on itself.</summary>
    public static T TopLevel<T>(T unit) where T : Character
    {
        // GetComponentInChildren also searches the unit itself, but Unit places no collider there,
        // so this finds the hit child's collider.
        SphereCollider hit = unit.GetComponentInChildren<SphereCollider>();
        hit.enabled = false;
        unit.transform.parent = null;
        unit.gameObject.layer = hit.gameObject.layer;
        unit.gameObject.AddComponent<SphereCollider>().radius = 0.5f;
        return unit;
    }

    public Hero Active { get { return Game.ActiveHero; } }

    /// <summary>A press and release on the screen point where the world point shows.</summary>
    public void Tap(Vector3 world)
    {
        // The camera holds still, so the finger stays over the same point.
        CameraRig.SetCameraPosition(CameraRig.transform.position, false);
        // The press and the release each last one frame, at the same screen point.
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        Host.SetMouse(screen, true);
        Host.Frame();
        Host.SetMouse(screen, false);
        Host.Frame();
    }

    /// <summary>An enemy minion standing still at the point.</summary>
    public Character Minion(Vector3 position, float health = 50, int rewardXp = 40, int rewardScore = 25)
    {
        // Speed 0 keeps the minion in place. It has range 1.5 and its collider on the Enemy layer,
        // and it is activated before being returned.
        Character minion = Unit<Character>(Root.transform, "minion", Character.CharacterName.EnemyHotDog, Character.CharacterType.Minion, true, Stats(health, 1.5f, 0, rewardXp, rewardScore), position, "Enemy");
        minion.gameObject.SetActive(true);
        return minion;
    }
}
