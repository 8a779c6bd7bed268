/*
 * Exercises building, rebuilding and repairing towers through the build UI on a level from
 * Level.Build. BuildTowers assembles a TowerController with four tower prefabs, with Ice
 * unavailable. It adds a minimap, a player slot tower and an enemy tower. It then creates a
 * TowerBuildUIController that makes one BuildButtonUIController per tower. Tests call button
 * handlers, advance simulated time for cooldowns, and check targets, fill amounts, sprites,
 * markers and events recorded by an EventCounter. The fields hold the current build, so
 * BuildTowers must run before anything reads them.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

public class TowerTests : WorldTest
{
    private Level m_level;
    private TowerController m_towers;
    private MinimapController m_minimap;
    private TowerBuildUIController m_ui;
    private EventCounter m_events;

    /// <summary>
    /// An active tower prefab with tower stats, a hit child on the Tower layer with a sphere
    /// collider, and a hidden all_ranges child.
    /// </summary>
    private static Tower TowerPrefab(string name)
    {
        GameObject prefab = Prefab(name);
        prefab.SetActive(true);
        Tower tower = prefab.AddComponent<Tower>();
        Set(tower, "m_characterType", Character.CharacterType.Tower);
        tower.m_stats = Level.Stats(100, 3);
        GameObject hit = Child(prefab, "hit");
        hit.layer = LayerMask.NameToLayer("Tower");
        hit.AddComponent<SphereCollider>();
        Child(prefab, "all_ranges").SetActive(false);
        return tower;
    }

    /// <summary>
    /// The build-button prefab on the UI layer. Rebuilding a destroyed tower waits 2 s, repairs are
    /// 3 s apart, and repair is offered at half health.
    /// </summary>
    private static BuildButtonUIController ButtonPrefab()
    {
        GameObject root = Prefab("build_button");
        root.layer = LayerMask.NameToLayer("UI");
        BuildButtonUIController button = root.AddComponent<BuildButtonUIController>();
        button.BaseButton = Button(root, "base");
        button.BaseButtonCooldown = Child<UISprite>(root, "base_cooldown");
        button.BaseCancelButton = Child(root, "cancel");
        button.RepairButton = Child(root, "repair");
        button.RepairCooldown = Child<UISprite>(root, "repair_cooldown");
        button.RepairEffectPrefab = Prefab("repair_effect");
        button.RepairReadyParticle = Child<ParticleSystem>(root, "repair_ready");
        button.FeedbackPlayer = root.AddComponent<FeedbackDispatcher>();
        // Maps repair_cooldown_done to sfx_repair_ready, the sound the repair test expects.
        button.FeedbackPlayer.Feedbacks.Add(new FeedbackDispatcher.Feedback { Name = "repair_cooldown_done", SoundName = "sfx_repair_ready" });
        button.ButtonsWheel = Child(root, "wheel");
        button.ButtonsWheel.AddComponent<TweenScale>().enabled = false;
        button.CooldownToBuiltDestroyedTower = 2;
        button.CooldownToRepair = 3;
        button.RepairAvailablePercentageHealth = 0.5f;
        // The loop fills each type's fields by composing names. For example, Ranged gives
        // RangedTowerButton, RangedTowerCooldown, RangedTowerIcon and RangedTowerBtnBase, so
        // renaming those fields breaks this reflection.
        foreach (string kind in new[] { "Ranged", "Area", "Ice", "Laser" })
        {
            GameObject towerButton = Child(button.ButtonsWheel, kind);
            towerButton.AddComponent<UIButtonScale>();
            Set(button, kind + "TowerButton", towerButton);
            Set(button, kind + "TowerCooldown", Child<UISprite>(towerButton, "cooldown"));
            Set(button, kind + "TowerIcon", Child<UISprite>(towerButton, "icon"));
            Set(button, kind + "TowerBtnBase", Child<UISprite>(towerButton, "base"));
        }
        return button;
    }

    private void BuildTowers(bool withParent = true)
    {
        m_level = Level.Build();
        GameObject root = m_level.Game.TowersRoot;
        var controller = new GameObject("towers_controller");
        // The controller stays inactive until its prefabs, Ice availability and minimap are set.
        controller.SetActive(false);
        m_towers = controller.AddComponent<TowerController>();
        m_towers.Ranged.Prefab = TowerPrefab("ranged");
        m_towers.Area.Prefab = TowerPrefab("area");
        m_towers.Ice.Prefab = TowerPrefab("ice");
        m_towers.Laser.Prefab = TowerPrefab("laser");
        m_towers.Ice.Available = false;
        m_minimap = controller.AddComponent<MinimapController>();
        controller.SetActive(true);

        // The player slot tower sits at (6, 0, -10). The enemy tower is placed under a group child
        // and carries 60 xp and 80 score rewards.
        Tower slot = Level.Unit<Tower>(root.transform, "slot", Character.CharacterName.EnemyHotDog, Character.CharacterType.Tower, false, Level.Stats(100, 3), new Vector3(6, 0, -10), "Tower");
        GameObject group = Child(root, "group");
        Tower enemy = Level.Unit<Tower>(group.transform, "enemy_tower", Character.CharacterName.EnemyHotDog, Character.CharacterType.Tower, true, Level.Stats(40, 3, rewardXp: 60, rewardScore: 80), new Vector3(-6, 0, 0), "Tower");
        slot.gameObject.SetActive(true);
        enemy.gameObject.SetActive(true);
        m_minimap.Markers.Add(new MinimapController.Marker { Tower = slot, Icon = Make<Transform>("marker") });
        m_minimap.Markers[0].Icon.position = slot.transform.position;

        var ui = new GameObject("build_ui");
        ui.SetActive(false);
        m_ui = ui.AddComponent<TowerBuildUIController>();
        m_ui.GameUICamera = m_level.UICamera;
        m_ui.Controller = m_towers;
        m_ui.Minimap = m_minimap;
        m_ui.Button = ButtonPrefab();
        // Passing false leaves TowersParent null, which the first test uses to check that no
        // buttons are made.
        m_ui.TowersParent = withParent ? root : null;
        ui.SetActive(true);
        m_events = Make<EventCounter>();
        GameEventController.RegisterForEvent(m_events.gameObject, GameEventType.All, "Count");
        // Two frames pass before tests read the generated buttons.
        Host.Frames(2);
    }

    private BuildButtonUIController SlotButton()
    {
        // Picks the button for the non-enemy tower, including inactive ones. First throws if no
        // such button exists.
        return m_ui.GetComponentsInChildren<BuildButtonUIController>(true).First(b => !b.Target.IsEnemy);
    }

    [Fact]
    public void OneBuildButtonPerTowerAndNoneWithoutTowersParent()
    {
        BuildTowers();
        // Two buttons, one for the slot tower and one for the enemy tower.
        Assert.Equal(2, m_ui.GetComponentsInChildren<BuildButtonUIController>(true).Length);
        Assert.Same(m_towers, SlotButton().Controller);

        // Clearing the Host between builds means the log check sees only the second build's
        // warning.
        Host.Clear();
        BuildTowers(withParent: false);
        Assert.Empty(m_ui.GetComponentsInChildren<BuildButtonUIController>(true));
        Assert.Contains("Warning: TowerBuildController> TowersParent is null.", Host.Log);
    }

    [Fact]
    public void ADestroyedSlotIsRebuiltFromTheWheelAfterItsCooldown()
    {
        BuildTowers();
        BuildButtonUIController button = SlotButton();
        Tower old = button.Target;
        // A 500 hit exceeds the tower's 100 health and destroys it.
        old.TakeHit(null, 500);
        Host.Run(1f);
        Assert.True(button.BaseButton.activeSelf);
        Assert.False(button.BaseButton.collider.enabled);
        // One second into the 2 s rebuild cooldown, the base button shows with its collider off
        // and a fill of 0.5. By 2.1 s it becomes clickable.
        Assert.Equal(0.5f, button.BaseButtonCooldown.fillAmount, 1);
        Host.Run(1.1f);
        Assert.True(button.BaseButton.collider.enabled);

        // Opening the wheel focuses the camera on the old tower and sends TowerSelection, with
        // BuildTower as the last event.
        button.OnBaseButton();
        Assert.True(button.ButtonsWheel.activeSelf);
        Assert.Same(old, m_level.CameraRig.Target);
        Assert.Contains(new object[] { GameEventType.TowerSelection }, m_events.All);
        Assert.Equal(new object[] { GameEventType.BuildTower }, m_events.Last);
        Host.Frame();
        // The unavailable Ice type shows the disabled base sprite and a half-transparent black
        // icon.
        Assert.Equal("tower_button_disabled", button.IceTowerBtnBase.spriteName);
        Assert.Equal(new Color(0, 0, 0, 0.5f), button.IceTowerIcon.color);

        // Ice leaves the target unchanged. Ranged builds a new tower, closes the wheel, moves the
        // minimap marker to it and returns the camera to the active hero.
        button.OnIceTowerButton();
        Assert.Same(old, button.Target);
        button.OnRangedTowerButton();
        Tower built = button.Target;
        Assert.NotSame(old, built);
        Assert.False(built.IsEnemy);
        Assert.False(button.ButtonsWheel.activeSelf);
        Assert.Same(built, m_minimap.Markers[0].Tower);
        Assert.Same(m_level.Active, m_level.CameraRig.Target);
        Host.Frame();
        // The old tower is destroyed one frame later.
        Assert.False(old);
        Assert.Equal(100, built.CurrentStats.Health);
        Assert.Equal(1, m_towers.GetRangedTowerCooldown(), 1);

        // Not ready: the same type cannot be built again before its cooldown.
        built.TakeHit(null, 500);
        // At 2.5 s the rebuild cooldown is over, but Ranged is still cooling and refuses to build.
        // Laser shows no fill, so cooldowns are per type, and Area builds.
        Host.Run(2.5f);
        button.OnBaseButton();
        button.OnRangedTowerButton();
        Assert.Same(built, button.Target);
        Assert.True(button.RangedTowerCooldown.fillAmount > 0);
        Assert.Equal(0, button.LaserTowerCooldown.fillAmount);
        button.OnAreaTowerButton();
        Assert.NotSame(built, button.Target);
    }

    [Fact]
    public void AnyOtherActionClosesTheWheel()
    {
        BuildTowers();
        BuildButtonUIController button = SlotButton();
        button.Target.TakeHit(null, 500);
        Host.Run(2.5f);
        button.OnBaseButton();
        // A tap elsewhere on the level closes the open wheel.
        m_level.Tap(new Vector3(2, 0, -12));
        Assert.False(button.ButtonsWheel.activeSelf);
    }

    [Fact]
    public void ADamagedTowerIsRepairedWithACooldownAndAnEffect()
    {
        BuildTowers();
        BuildButtonUIController button = SlotButton();
        Host.Frame();
        Assert.False(button.RepairButton.activeSelf);
        button.Target.CurrentStats.Health = 30;
        Host.Frame();
        // Health 30 of 100 is below the half-health threshold, so the repair button appears after
        // a frame.
        Assert.True(button.RepairButton.activeSelf);

        // Repair restores health to 100 and adds a repair_effect child to the tower.
        button.OnRepairButton();
        Assert.Equal(100, button.Target.CurrentStats.Health);
        Transform effect = button.Target.transform.Cast<Transform>().First(t => t.name.StartsWith("repair_effect"));
        button.Target.CurrentStats.Health = 30;
        Host.Run(1f);
        // One second into the 3 s repair cooldown the fill is about 0.67, that is (3 - 1) / 3.
        // This shows the repair fill counts the time remaining.
        Assert.Equal(0.67f, button.RepairCooldown.fillAmount, 1);
        // During the cooldown a repair press leaves health at 30.
        button.OnRepairButton();
        Assert.Equal(30, button.Target.CurrentStats.Health);
        Host.Run(1.1f);
        Assert.False(effect);
        // After 3.2 s the cooldown has ended: the ready particle plays and the feedback sound is
        // heard.
        Host.Run(1.1f);
        Assert.True(button.RepairReadyParticle.isPlaying);
        Assert.Contains("sfx_repair_ready", MasterAudio.Played);

        // The menu follows the tower on screen.
        Vector3 expected = m_level.UICamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(button.Target.transform.position + new Vector3(0, 1.5f, 1)));
        // The point 1.5 above and 1 behind the tower is projected through the main camera into the
        // UI camera, then z is zeroed before the position is compared.
        expected.z = 0;
        Assert.True(Near(expected, button.transform.position));
    }

    [Fact]
    public void RangeIndicatorsShowOnlyAvailableTypes()
    {
        BuildTowers();
        var ranges = MakeInactive<AllTowersRangeController>();
        ranges.TowerRange = Child(ranges.gameObject, "ranged");
        ranges.TowerArea = Child(ranges.gameObject, "area");
        ranges.TowerSlow = Child(ranges.gameObject, "slow");
        ranges.TowerLaser = Child(ranges.gameObject, "laser");
        ranges.TowerRangeStats = Level.Stats(100, 5.38f);
        ranges.TowerAreaStats = ranges.TowerSlowStats = ranges.TowerLaserStats = Level.Stats(100, 2.69f);
        ranges.gameObject.SetActive(true);
        Host.Frame();
        Assert.True(ranges.TowerRange.activeSelf);
        // A range stat of 5.38 gives the ranged indicator an x scale of 2.
        Assert.Equal(2, ranges.TowerRange.transform.localScale.x, 3);
        // Only the slow indicator is hidden, matching Ice as the one type marked unavailable.
        Assert.False(ranges.TowerSlow.activeSelf);
        Assert.True(ranges.TowerLaser.activeSelf);
    }

    [Fact]
    public void TheHeroDestroysATappedEnemyTower()
    {
        BuildTowers();
        Tower enemy = Level.TopLevel(m_ui.GetComponentsInChildren<BuildButtonUIController>(true).First(b => b.Target.IsEnemy).Target);
        // Tapping the enemy tower makes it the hero's target.
        m_level.Tap(enemy.transform.position);
        Assert.Same(enemy, m_level.Active.TargetCharacter);
        Host.Run(6f);
        Assert.True(enemy.IsDestroyed());
        // After six seconds the tower reports itself destroyed, yet the GameObject still exists.
        // TowerDestroyed is sent, and the hero gains the tower's 60 xp and 80 kill score.
        Assert.True(enemy);
        Assert.Contains(new object[] { GameEventType.TowerDestroyed, enemy }, m_events.All);
        Assert.Equal(60, m_level.Active.CurrentStats.Xp);
        Assert.Equal(80, LevelScoreController.Instance.GetKillScore());
    }
}
