/*
 * Drives hero, enemy, camera and pause behaviour through a built Level, using the Host's simulated
 * frames, clock, mouse and touches. Each test builds its own level and acts through taps, action
 * buttons, drags, pinches or game events. It advances time with Host.Frame or Host.Run, then
 * checks positions, stats, states, targets, scores, cooldowns and the sounds played. EventCounter
 * components registered with GameEventController record how often an event fired and with which
 * arguments. The two camera tests share FollowsSmoothlyAfterTheDelay to check that camera
 * following comes back after a tap.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

public class HeroTests : WorldTest
{
    [Fact]
    public void HeroControllerInstantiatesTheChosenPairAndMarksThePrimaryActive()
    {
        Level level = Level.Build();
        // In the default pair, Mordecai is the active hero and the secondary hero is on standby.
        // The active hero sits under the level root at the spawn point, its sprite renders with
        // the UI camera, and it has 100 health.
        Assert.Equal(Character.CharacterName.Mordecai, level.Active.SelfCharacterName);
        Assert.True(level.Heroes.PrimaryHeroInstance.GetComponent<Hero>().IsActive);
        Assert.False(level.Heroes.SecondaryHeroInstance.GetComponent<Hero>().IsActive);
        Assert.Same(level.Heroes.SecondaryHeroInstance.GetComponent<Hero>(), level.Game.StandbyHero);
        Assert.Same(level.Root.transform, level.Active.transform.parent);
        Assert.True(Near(level.SpawnPoint.position, level.Active.transform.position));
        Assert.Same(level.UICamera, level.Active.GetComponentInChildren<exSprite>().renderCamera);
        Assert.Equal(100, level.Active.CurrentStats.Health);
        // A HeroController made after the level is built does not replace the instance the level
        // already registered.
        Make<HeroController>();
        Host.Frame();
        Assert.Same(level.Heroes, HeroController.Instance);
    }

    [Fact]
    public void HeroResourceMapKeepsTheLastEntryForAName()
    {
        // The prefabs are registered under resource paths so that InstantiateHeroes can load them
        // by ResourceName.
        GameObject other = Level.HeroPrefab(Character.CharacterName.Skips);
        Host.RegisterAsset("Heroes/Skips", other);
        Host.RegisterAsset("Heroes/Rigby", Level.HeroPrefab(Character.CharacterName.Rigby));
        var controller = MakeInactive<HeroController>();
        // Mordecai appears twice; the later entry, pointing at the Skips prefab, wins. So the
        // primary hero becomes Skips and its instance is named "Skips(Clone)".
        controller.ResourceList = new[]
        {
            new HeroController.HeroResourceList { HeroName = Character.CharacterName.Mordecai, ResourceName = "Heroes/Rigby" },
            new HeroController.HeroResourceList { HeroName = Character.CharacterName.Mordecai, ResourceName = "Heroes/Skips" },
            new HeroController.HeroResourceList { HeroName = Character.CharacterName.Rigby, ResourceName = "Heroes/Rigby" }
        };
        controller.gameObject.SetActive(true);
        HeroController.PrimaryHero = Character.CharacterName.Mordecai;
        HeroController.SecondaryHero = Character.CharacterName.Rigby;
        controller.InstantiateHeroes();
        Assert.Equal(Character.CharacterName.Skips, HeroController.PrimaryHero);
        Assert.Equal("Skips(Clone)", controller.PrimaryHeroInstance.name);
        // The chosen heroes are static, so they are reset here; otherwise later tests would not
        // start from the default pair.
        HeroSelection.ResetChosenHeroes();
    }

    [Fact]
    public void TapOnTheGroundMovesTheActiveHeroThere()
    {
        Level level = Level.Build(tutorial: true);
        Hero standby = level.Game.StandbyHero;
        Vector3 standbyStart = standby.transform.position;
        var moves = Make<EventCounter>();
        // One counter listens to both TapToMove and Move, so a single tap is expected to register
        // 2.
        GameEventController.RegisterForEvent(moves.gameObject, GameEventType.TapToMove, "Count");
        GameEventController.RegisterForEvent(moves.gameObject, GameEventType.Move, "Count");

        // The hero walks at its speed stat, and the camera follows it.
        level.Active.CurrentStats.Speed = 1;
        Vector3 start = level.Active.transform.position;
        level.Tap(new Vector3(3, 0, -10));
        // The input pivot marks the tapped point, raised 0.1 on y.
        Assert.True(Near(new Vector3(3, 0.1f, -10), level.Input.InputPivot.position, 0.05f));
        Assert.Contains("sfx_click", MasterAudio.Played);
        Assert.Equal(2, moves.Received);
        Assert.True(level.Active.StateMove.IsMoving);
        // At speed 1 for one second the hero covers about 1 unit; the check uses one decimal of
        // precision.
        Host.Run(1f);
        Assert.Equal(1, Vector3.Distance(start, level.Active.transform.position), 1);
        // The hero goes back to idle so that the second tap starts a new move at the faster speed.
        level.Active.GoToState(level.Active.StateIdle);
        level.Active.CurrentStats.Speed = 5;
        level.Tap(new Vector3(3, 0, -10));
        // At speed 5, 3 s is enough to cover the remaining distance, so the hero ends within 0.2
        // of the point and stops moving.
        Host.Run(3f);
        Assert.True(Vector3.Distance(new Vector3(3, 0, -10), level.Active.transform.position) < 0.2f);
        Assert.False(level.Active.StateMove.IsMoving);
        // Only the active hero moves. The camera keeps it as its target and has followed it past x
        // = 1 toward x = 3.
        Assert.Equal(standbyStart, standby.transform.position);
        Assert.Same(level.Active, level.CameraRig.Target);
        Assert.True(level.CameraRig.transform.position.x > 1);
    }

    [Fact]
    public void TapOnTheUserInterfaceDoesNothingInTheWorld()
    {
        Level level = Level.Build();
        var button = new GameObject("hud_button");
        button.layer = LayerMask.NameToLayer("UI");
        // A 2000 by 2000 collider on the UI layer, 5 units in front of the UI camera, covers the
        // whole screen. The tap hits it, so the hero does not move and no click sound plays.
        button.AddComponent<BoxCollider>().size = new Vector3(2000, 2000, 1);
        button.transform.position = level.UICamera.transform.position + new Vector3(0, 0, 5);
        Vector3 start = level.Active.transform.position;
        level.Tap(new Vector3(3, 0, -10));
        Host.Run(1f);
        Assert.Equal(start, level.Active.transform.position);
        Assert.DoesNotContain("sfx_click", MasterAudio.Played);
    }

    [Fact]
    public void TappedEnemyIsChasedAndKilledForExperienceAndScore()
    {
        Level level = Level.Build();
        Character minion = Level.TopLevel(level.Minion(new Vector3(0, 0, 0)));
        level.Tap(minion.transform.position);
        Assert.Same(minion, level.Active.TargetCharacter);
        Assert.True(level.Active.ForceAttack);
        // After 6 s the minion has been destroyed, and Unity's bool check on a destroyed object is
        // false. The kill gives 40 xp, one tracked minion kill and 25 kill score, and the hero
        // ends within 2.6 units of where the minion stood.
        Host.Run(6f);
        Assert.False(minion);
        Assert.Equal(40, level.Active.CurrentStats.Xp);
        Assert.Equal(1, level.Game.EventTracker.MinionsKilled);
        Assert.Equal(25, LevelScoreController.Instance.GetKillScore());
        Assert.True(Vector3.Distance(level.Active.transform.position, Vector3.zero) <= 2.6f);
    }

    [Fact]
    public void WithoutAForcedTargetTheHeroPicksByPriorityThenDistance()
    {
        Level level = Level.Build();
        // The near minion is 1 unit away with 10000 health, so it survives the hits; the far one
        // is 1.8 units away.
        Character near = level.Minion(level.Active.transform.position + new Vector3(1, 0, 0), health: 10000);
        Character far = level.Minion(level.Active.transform.position + new Vector3(0, 0, 1.8f));
        Host.Frame();
        Assert.Same(near, level.Active.TargetCharacter);
        // Hits keep the attack speed at any frame rate: 3 a second at 10 frames a second.
        level.Active.CurrentStats.AttackSpeed = 3;
        // Over 1.9 s in 0.1 s frames at 3 hits a second, the test expects 6 hits of 25, leaving
        // 10000 - 150 = 9850.
        Host.Run(1.9f, 0.1f);
        Assert.Equal(10000 - 6 * 25, near.CurrentStats.Health);

        // The tower is 1.9 units away, farther than the near minion. Because Tower comes before
        // Minion in the priority list, it is picked once the current target is cleared.
        Character tower = Level.Unit<Tower>(level.Root.transform, "tower", Character.CharacterName.EnemyHotDog, Character.CharacterType.Tower, true, Level.Stats(100, 3), level.Active.transform.position + new Vector3(-1.9f, 0, 0), "Tower");
        tower.gameObject.SetActive(true);
        level.Active.AttackPriorityList.Add(Character.CharacterType.Tower);
        level.Active.AttackPriorityList.Add(Character.CharacterType.Minion);
        // With the target cleared, the hero picks a new one on the next frame.
        level.Active.TargetCharacter = null;
        Host.Frame();
        Assert.Same(tower, level.Active.TargetCharacter);
    }

    [Fact]
    public void WhileTheWallIsUpTheEnemyBaseIsOnlyWalkedTo()
    {
        Level level = Level.Build();
        level.EnemyBase.transform.position = new Vector3(0, 0, 0);
        // While the wall is up, a tap on the enemy base only starts a walk and sets no target.
        level.Tap(level.EnemyBase.transform.position);
        Assert.Null(level.Active.TargetCharacter);
        Assert.True(level.Active.StateMove.IsMoving);

        // Once the wall is down, the same tap makes the base the target.
        level.Game.WallIsUp = false;
        // A top-level base with its collider one level down.
        level.EnemyBase.transform.parent = null;
        level.EnemyBase.transform.Find("colliders/hit").parent = level.EnemyBase.transform;
        level.Tap(level.EnemyBase.transform.position);
        Assert.Same(level.EnemyBase, level.Active.TargetCharacter);
        // Destroying the base wins the game and adds 500 to the kill score.
        Host.Run(8f);
        Assert.Equal(GameController.States.Win, level.Game.CurrentState);
        Assert.Equal(500, LevelScoreController.Instance.GetKillScore());
    }

    [Fact]
    public void ExperienceReachingTheThresholdRaisesTheLevel()
    {
        Level level = Level.Build();
        Hero hero = level.Active;
        var levels = Make<EventCounter>();
        GameEventController.RegisterForEvent(levels.gameObject, GameEventType.LevelUp, "Count");
        hero.CurrentStats.Xp = 50;
        // 50 xp is half of the way, so the first level needs 100 xp.
        Assert.Equal(0.5f, hero.GetXpPercentToNextLevel());
        // 130 xp passes the threshold: the hero reaches level 1, health rises to 120, and the test
        // expects Xp to read 100.
        hero.CurrentStats.Xp = 130;
        Host.Frame();
        Assert.Equal(1, hero.CurrentLevel);
        Assert.Equal(100, hero.CurrentStats.Xp);
        Assert.Equal(120, hero.CurrentStats.Health);
        // The LevelUp event carries the new level and the hero.
        Assert.Equal(new object[] { 1, hero }, levels.Last);
        Assert.Contains("sfx_level_up", MasterAudio.Played);
        hero.CurrentStats.Xp = 160;
        // The expected values fit a level 1 range from 100 to 250 xp: 160 gives (160 - 100) / (250
        // - 100) = 0.4, and 250 reaches level 2.
        Assert.Equal(0.4f, hero.GetXpPercentToNextLevel(), 3);
        hero.CurrentStats.Xp = 250;
        Host.Frame();
        Assert.Equal(2, hero.CurrentLevel);
        // Right after reaching level 2, the percentage is expected to be 1.
        Assert.Equal(1f, hero.GetXpPercentToNextLevel());
    }

    [Fact]
    public void SpecialButtonsHitOnceAndStartTheirCooldowns()
    {
        Level level = Level.Build();
        Hero hero = level.Active;
        Character minion = level.Minion(hero.transform.position + new Vector3(4, 0, 0), health: 100);
        // The camera is first moved off the hero so the special attack's refocus can be seen.
        level.CameraRig.SetCameraPosition(new Vector3(5, 10, -10), false);

        // The button blocks input and makes the camera follow the hero at once. The hit lands on
        // the next frame and takes 60 health from the minion.
        level.Input.ActionButton0();
        Assert.True(hero.BlockingInput);
        Assert.True(level.CameraRig.IsFollowingTarget);
        Assert.Same(hero, level.CameraRig.Target);
        Host.Frame();
        Assert.Equal(40, minion.CurrentStats.Health);
        Assert.False(hero.BlockingInput);
        // The cooldown starts at 1. After 2 s it reads 0.5 to one decimal.
        Assert.Equal(1, hero.SpecialAttack1CooldownPercent, 1);
        Host.Run(2f);
        Assert.Equal(0.5f, hero.SpecialAttack1CooldownPercent, 1);

        // The second special attack finishes the minion. After another 4.1 s the first cooldown is
        // back to 0.
        level.Input.ActionButton1();
        Host.Frame();
        Assert.False(minion);
        Host.Run(4.1f);
        Assert.Equal(0, hero.SpecialAttack1CooldownPercent);
    }

    [Fact]
    public void ReturnToBaseTeleportsInStagesOnlyDuringPlay()
    {
        Level level = Level.Build();
        Hero hero = level.Active;
        // The hero first walks away from the spawn point so the teleport's return can be seen.
        level.Tap(new Vector3(4, 0, 0));
        Host.Run(4f);
        level.Input.ActionButtonReturn();
        // Return hides the hero (not active, sprite off), plays the start sound and starts a 30 s
        // return cooldown.
        Host.Frame();
        Assert.False(hero.IsActive);
        Assert.False(hero.GetComponentInChildren<exSprite>().enabled);
        Assert.Equal(30, level.Game.ReturnCooldown, 0);
        Assert.Contains("sfx_teleport_start", MasterAudio.Played);
        // The hero reaches the spawn point within about 2 s. By 4 s the end sound has played but
        // input is still blocked, and by 5 s the hero is active again.
        Host.Run(2.1f);
        Assert.True(Near(level.SpawnPoint.position, hero.transform.position));
        Host.Run(2f);
        Assert.Contains("sfx_teleport_end", MasterAudio.Played);
        Assert.True(hero.BlockingInput);
        Host.Run(1f);
        Assert.True(hero.IsActive);
        Assert.False(hero.BlockingInput);

        // In the Intro state the return button has no effect.
        level.Game.CurrentState = GameController.States.Intro;
        level.Input.ActionButtonReturn();
        Host.Frame();
        Assert.True(hero.IsActive);
        Assert.False(hero.BlockingInput);
    }

    [Fact]
    public void SwitchingBringsTheStandbyHeroInAndWaitsForItsCooldown()
    {
        Level level = Level.Build();
        Hero first = level.Active, second = level.Game.StandbyHero;
        var swaps = Make<EventCounter>();
        GameEventController.RegisterForEvent(swaps.gameObject, GameEventType.HeroSwap, "Count");
        // The hero walks first so the swap point differs from the spawn point. Health is set to 60
        // so the benched hero's recovery can be measured.
        level.Tap(new Vector3(2, 0, -8));
        Host.Run(2f);
        first.CurrentStats.Health = 60;

        // The standby hero comes in where the active one stood, one HeroSwap fires, and the switch
        // cooldown starts at 1.
        level.Game.SwitchHero();
        Assert.Same(second, level.Game.ActiveHero);
        Assert.True(second.IsActive);
        Assert.True(Near(new Vector3(2, 0, -8), second.transform.position, 0.2f));
        Assert.Equal(1, swaps.Received);
        Assert.Equal(1, level.Game.HeroCooldownPercent);

        // A second switch during the cooldown leaves the active hero unchanged.
        level.Game.SwitchHero();
        Assert.Same(second, level.Game.ActiveHero);
        Host.Run(2f);
        Assert.True(first.CurrentStats.Health > 65);
        // After 11 s in total, the cooldown is 0 and the benched hero is back at 100 health, so
        // switching works again.
        Host.Run(9f);
        Assert.Equal(0, level.Game.HeroCooldownPercent);
        Assert.Equal(100, first.CurrentStats.Health);
        level.Game.SwitchHero();
        Assert.Same(first, level.Game.ActiveHero);
    }

    [Fact]
    public void DragPansTheCameraWithinItsBoundsThenCoasts()
    {
        Level level = Level.Build();
        // Bounds of -5 to 5 on x make the clamping visible.
        level.CameraRig.MinPosition = new Vector3(-5, -100, -100);
        level.CameraRig.MaxPosition = new Vector3(5, 100, 100);
        Vector3 start = level.CameraRig.transform.position;
        Vector3 from = new Vector3(600, 300, 0);
        // Press, then drag left 20 pixels a frame for five frames. Dragging left moves the camera
        // toward +x and stops it following the hero.
        Host.SetMouse(from, true);
        Host.Frame();
        for (int i = 1; i <= 5; i++)
        {
            Host.SetMouse(from + new Vector3(-20 * i, 0, 0), true);
            Host.Frame();
        }
        Assert.False(level.CameraRig.IsFollowingTarget);
        Vector3 dragged = level.CameraRig.transform.position;
        Assert.True(dragged.x > start.x + 0.2f);

        // Releasing lets the camera coast further in the same direction. After another 0.5 s it
        // has stopped moving.
        Host.SetMouse(from + new Vector3(-100, 0, 0), false);
        Host.Frame();
        Host.Run(1.2f);
        Vector3 coasted = level.CameraRig.transform.position;
        Assert.True(coasted.x > dragged.x);
        Host.Run(0.5f);
        Assert.Equal(coasted, level.CameraRig.transform.position);

        // x = 9 lies outside the bounds, so the call reports false and the camera stays at or
        // below 5.
        Assert.False(level.CameraRig.SetCameraPosition(new Vector3(9, 10, -10), true));
        Assert.True(level.CameraRig.transform.position.x <= 5);

        // A tap while the camera coasts stops it; following then comes back smoothly.
        for (int i = 0; i <= 6; i++)
        {
            // Six frames drag right and the seventh releases (i < 6 is false at i = 6), which
            // starts a coast that the tap then interrupts.
            Host.SetMouse(from + new Vector3(20 * i, 0, 0), i < 6);
            Host.Frame();
        }
        level.Tap(new Vector3(1, 0, -12));
        FollowsSmoothlyAfterTheDelay(level);
    }

    /// <summary>
    /// Expects following to be off right after the tap and back on after 2.1 s. The camera still
    /// moves on the next frame, so it eases toward the target instead of arriving at once.
    /// </summary>
    private static void FollowsSmoothlyAfterTheDelay(Level level)
    {
        Assert.False(level.CameraRig.IsFollowingTarget);
        Host.Run(2.1f);
        Assert.True(level.CameraRig.IsFollowingTarget);
        Vector3 followed = level.CameraRig.transform.position;
        Host.Frame();
        Assert.NotEqual(followed, level.CameraRig.transform.position);
    }

    [Fact]
    public void PinchZoomsAndATapResumesFollowingAfterTheDelay()
    {
        Level level = Level.Build();
        // The pinch starts during a drag, with fingers whose ids are not touch indices.
        Host.SetMouse(new Vector3(600, 300, 0), true);
        Host.Frame();
        Host.SetMouse(new Vector3(500, 300, 0), true);
        Host.Frame();
        Host.SetMouse(new Vector3(500, 300, 0), false);
        // Finger ids 3 and 2 do not match touch indices 0 and 1. The fingers start 100 pixels
        // apart and then spread to 200 pixels, after which the test expects a field of view of
        // 12.5.
        Host.SetTouches(new Touch { fingerId = 3, position = new Vector2(400, 300) }, new Touch { fingerId = 2, position = new Vector2(500, 300) });
        Host.Frame();
        Host.SetTouches(new Touch { fingerId = 3, position = new Vector2(350, 300) }, new Touch { fingerId = 2, position = new Vector2(550, 300) });
        Host.Frame();
        Assert.Equal(12.5f, level.CameraRig.CurrentCamera.fieldOfView, 2);
        // Setting no touches ends the pinch.
        Host.SetTouches();
        Host.Frame();

        // The camera is moved away before the tap so the follow check can see it return.
        level.CameraRig.SetCameraPosition(new Vector3(2, 10, -10), false);
        level.Tap(new Vector3(1, 0, -12));
        FollowsSmoothlyAfterTheDelay(level);
    }

    [Fact]
    public void CharactersOfOppositeSidesFightUntilOneDies()
    {
        Level level = Level.Build();
        // This unit is built with false where the enemy units use true. It stands 1 unit from an
        // enemy minion with 30 health.
        Character ally = Level.Unit<Character>(level.Root.transform, "ally", Character.CharacterName.EnemyHotDog, Character.CharacterType.Minion, false, Level.Stats(100, 2), new Vector3(10, 0, 10), "Default");
        ally.gameObject.SetActive(true);
        Character enemy = level.Minion(new Vector3(11, 0, 10), health: 30);
        var kills = Make<EventCounter>();
        GameEventController.RegisterForEvent(kills.gameObject, GameEventType.MinionKilled, "Count");
        Host.Frame();
        // The unit targets the enemy at once, and its BuffedSpeed is 0 before the kill.
        Assert.Same(enemy, ally.TargetCharacter);
        Assert.Equal(0, ally.BuffedSpeed);
        Host.Run(2f);
        Assert.False(enemy);
        // MinionKilled carries the dead minion. The winner is hurt, goes back to idle and has
        // BuffedSpeed 4.
        Assert.Equal(new object[] { enemy }, kills.Last);
        Assert.True(ally.CurrentStats.Health < 100);
        Assert.Same(ally.StateIdle, ally.GetCurrentState());
        Assert.Equal(4, ally.BuffedSpeed);
    }

    [Fact]
    public void AFrozenCharacterDoesNothingAndForceIdleStopsAFight()
    {
        Level level = Level.Build();
        Character enemy = level.Minion(new Vector3(11, 0, 10), health: 30);
        Character ally = Level.Unit<Character>(level.Root.transform, "ally", Character.CharacterName.EnemyHotDog, Character.CharacterType.Minion, false, Level.Stats(100, 2), new Vector3(10, 0, 10), "Default");
        ally.gameObject.SetActive(true);
        Host.Frame();
        // With CanUpdate false on both units, neither attacks for 2 s. ForceIdleState puts the
        // unit in idle.
        ally.CanUpdate = false;
        enemy.CanUpdate = false;
        ally.ForceIdleState();
        Host.Run(2f);
        Assert.Equal(30, enemy.CurrentStats.Health);
        Assert.Same(ally.StateIdle, ally.GetCurrentState());
    }

    [Fact]
    public void PauseStopsTimeAndOpensThePausePopupUntilItCloses()
    {
        Level level = Level.Build();
        Popups popups = PopupScene(PopupPrefab(PopupManager.PopupType.PAUSE));
        var menu = Make<MenuController>();
        // SendMessage calls PauseGame by name. Pausing sets timeScale to 0 and opens the PAUSE
        // popup, and closing the popup sets it back to 1.
        menu.SendMessage("PauseGame");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(PopupManager.PopupType.PAUSE, popups.Manager.CurrentPopup.GetComponent<PopupControl>().Type);
        popups.Manager.ClosePopup();
        Assert.Equal(1, Time.timeScale);
    }
}
