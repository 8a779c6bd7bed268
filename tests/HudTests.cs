/*
 * Builds a hero HUD and a specials HUD over a freshly built Level, then drives game state and
 * checks the sprites, labels, particles and animations the HUD shows. BuildHud fills every
 * controller field through the HeroHudOf, PortraitOf and SpecialOf helpers before activating the
 * HUD, and each HUD test calls it first. The expected numbers come from Level's hero stats: 100
 * health, 100 XP for the first level-up, special cooldowns of 4 and 8 seconds, a 30 second return
 * cooldown and a 10 second switch cooldown.
 */
using UnityEngine;
using Xunit;
using static Scenes;

public class HudTests : WorldTest
{
    private Level m_level;

    /// <summary>
    /// The second XP gain effect is a plain GameObject, while the other three effects are
    /// ParticleSystems.
    /// </summary>
    private static HeroHud HeroHudOf(GameObject parent, string name)
    {
        HeroHud hud = Child<HeroHud>(parent, name);
        hud.HeroHealth = Child<UISprite>(hud.gameObject, "health");
        hud.HeroXp = Child<UISprite>(hud.gameObject, "xp");
        hud.HeroLevel = Child<UILabel>(hud.gameObject, "level");
        hud.HealthRegenParticle = Child<ParticleSystem>(hud.gameObject, "regen");
        hud.LowHealthParticle = Child<ParticleSystem>(hud.gameObject, "low");
        hud.XpGainParticle = Child<ParticleSystem>(hud.gameObject, "xp_gain");
        hud.XpGainParticle02 = Child(hud.gameObject, "xp_gain_02");
        return hud;
    }

    /// <summary>
    /// The level label is a private field, so it is set by name. The voice sound is vo_ plus the
    /// portrait name, and the swap and mute asserts look for that name in MasterAudio.Stopped.
    /// </summary>
    private static HeroPortrait PortraitOf(GameObject parent, string name)
    {
        HeroPortrait portrait = Child<HeroPortrait>(parent, name);
        portrait.Face = Child<UISprite>(portrait.gameObject, "face");
        Set(portrait, "m_levelLabel", Child<UILabel>(portrait.gameObject, "level"));
        portrait.gameObject.AddComponent<FeedbackDispatcher>().Feedbacks.Add(new FeedbackDispatcher.Feedback { Name = "voice", SoundName = "vo_" + name });
        return portrait;
    }

    /// <summary>
    /// The BoxCollider is what the lock test checks. The unlock effect starts hidden and the
    /// TweenScale starts disabled, so an unlock shows up as both turning on.
    /// </summary>
    private static SpecialHud SpecialOf(GameObject parent, string name)
    {
        SpecialHud special = Child<SpecialHud>(parent, name);
        special.gameObject.AddComponent<BoxCollider>();
        special.Icon = Child<UISprite>(special.gameObject, "icon");
        special.Cooldown = Child<UISprite>(special.gameObject, "cooldown");
        special.UnlockAnimation = Child(special.gameObject, "unlock");
        special.UnlockAnimation.SetActive(false);
        TweenScale tween = special.gameObject.AddComponent<TweenScale>();
        tween.enabled = false;
        return special;
    }

    private HeroHudController m_heroHud;
    private SpecialsHudController m_specials;

    private void BuildHud()
    {
        m_level = Level.Build();
        var hud = new GameObject("hud");
        // The HUD stays inactive until all fields below are assigned, so Unity wakes its
        // controllers only once they are wired.
        hud.SetActive(false);
        m_heroHud = hud.AddComponent<HeroHudController>();
        GameObject portraits = Child(hud, "portraits");
        // The swap clip sits on the parent shared by both portraits, and the swap test reads it as
        // primary.transform.parent.animation.
        Clip(portraits, "HUD_change_hero", 0.5f);
        m_heroHud.PrimaryHeroPortrait = PortraitOf(portraits, "primary");
        m_heroHud.SecondaryHeroPortrait = PortraitOf(portraits, "secondary");
        m_heroHud.ActiveHeroHud = HeroHudOf(hud, "active_hud");
        m_heroHud.StandbyHeroHud = HeroHudOf(hud, "standby_hud");
        m_heroHud.SwitchHeroButton = Button(hud, "switch").AddComponent<UIButton>();

        m_specials = hud.AddComponent<SpecialsHudController>();
        m_specials.AttackHud1 = SpecialOf(hud, "special1");
        m_specials.AttackHud2 = SpecialOf(hud, "special2");
        m_specials.ReturnBaseButtonCollider = Button(hud, "return").GetComponent<Collider>();
        m_specials.ReturnBaseCooldown = Child<UISprite>(hud, "return_cooldown");
        hud.SetActive(true);
        Host.Frames(2);
    }

    [Fact]
    public void HeroHudBarsFollowTheirHeroesAndTheHudGoesOffAtTheEnd()
    {
        BuildHud();
        Hero active = m_level.Active, standby = m_level.Game.StandbyHero;
        HeroHud hud = m_heroHud.ActiveHeroHud, other = m_heroHud.StandbyHeroHud;
        // With 100 maximum health, 25 gives a fill of 0.25 and turns on the low-health effect. 50
        // of the 100 XP needed gives a fill of 0.5, with level text 0 and 100 XP turning it to 1.
        active.CurrentStats.Health = 25;
        active.CurrentStats.Xp = 50;
        Host.Frame();
        Assert.Equal(0.25f, hud.HeroHealth.fillAmount);
        Assert.Equal(0.5f, hud.HeroXp.fillAmount);
        Assert.Equal("0", hud.HeroLevel.text);
        Assert.True(hud.LowHealthParticle.isPlaying);
        Assert.True(hud.XpGainParticle.isPlaying);
        Assert.Equal(0, hud.XpGainParticle.transform.localPosition.x, 3);

        active.CurrentStats.Xp = 100;
        Host.Frame();
        Assert.Equal("1", hud.HeroLevel.text);
        active.CurrentStats.Health = 100;
        Host.Frame();
        Assert.False(hud.LowHealthParticle.isPlaying);

        // Damaging the standby hero makes its own HUD play regen. After a manual Stop, the next
        // frame starts it again, while the active HUD's regen stays off.
        standby.CurrentStats.Health = 50;
        Host.Frame();
        other.HealthRegenParticle.Stop();
        Host.Frame();
        Assert.True(other.HealthRegenParticle.isPlaying);
        Assert.False(hud.HealthRegenParticle.isPlaying);

        m_level.Game.CurrentState = GameController.States.Lose;
        Host.Frame();
        Assert.False(hud.gameObject.activeSelf);
    }

    [Fact]
    public void HeroHudControllerSwapsPortraitsHudsAndLabelsWithTheHeroes()
    {
        BuildHud();
        Assert.Same(m_heroHud, Get<HeroHudController>(m_level.Game, "m_hudController"));
        HeroPortrait primary = m_heroHud.PrimaryHeroPortrait, secondary = m_heroHud.SecondaryHeroPortrait;
        Assert.Equal("portrait_mordecai", primary.Face.spriteName);
        Assert.Equal(Color.white, primary.Face.color);
        Assert.Equal(Color.gray, secondary.Face.color);
        UILabel primaryLabel = primary.LevelLabel;
        Animation change = primary.transform.parent.animation;

        // A swap trades the face colours, moves the shared level label to the other portrait,
        // stops the first hero's voice and plays the change clip forward at speed 1.
        m_level.Game.SwitchHero();
        Host.Frame();
        Assert.Equal(Color.gray, primary.Face.color);
        Assert.Equal(Color.white, secondary.Face.color);
        Assert.Same(primaryLabel, secondary.LevelLabel);
        Assert.Contains("vo_primary", MasterAudio.Stopped);
        Assert.True(change.IsPlaying("HUD_change_hero"));
        Assert.Equal(1, change["HUD_change_hero"].speed);
        // The standby HUD now follows the hero that was active before, so 50 XP shows as 0.5.
        m_level.Game.StandbyHero.CurrentStats.Xp = 50;
        Host.Frame();
        Assert.Equal(0.5f, m_heroHud.StandbyHeroHud.HeroXp.fillAmount);
        Assert.False(m_heroHud.SwitchHeroButton.isEnabled);

        // The button stays off for the 10 second switch cooldown, and 10.5 seconds is just past
        // it.
        Host.Run(10.5f);
        Assert.True(m_heroHud.SwitchHeroButton.isEnabled);
        // Swapping back returns the label to the primary portrait and plays the clip in reverse at
        // speed -1.
        Click(MessageButton(m_heroHud.gameObject, "switch_message", m_heroHud.gameObject, "CheckSwitchHero"));
        Assert.Same(primaryLabel, primary.LevelLabel);
        Assert.Equal(-1, change["HUD_change_hero"].speed);

        m_level.CameraRig.SetCameraPosition(new Vector3(3, 10, -10), false);
        m_heroHud.FocusHero();
        Assert.Same(m_level.Active, m_level.CameraRig.Target);
        MasterAudio.Stopped.Clear();
        m_heroHud.MutePortraits();
        Assert.Equal(new[] { "vo_primary", "vo_secondary" }, MasterAudio.Stopped);
    }

    [Fact]
    public void SpecialsUnlockAtLevelsThreeAndFiveForTheHeroThatLevelled()
    {
        BuildHud();
        Hero hero = m_level.Active;
        SpecialHud one = m_specials.AttackHud1, two = m_specials.AttackHud2;
        Assert.Equal("special_locked", one.Icon.spriteName);
        Assert.False(one.GetComponent<Collider>().enabled);

        // The level is set before LevelUp fires. Slot one is expected to stay locked at 1 second
        // and be unlocked by 1.7 seconds with its effect and tween on. By 5.8 seconds the effect
        // is off, while slot two is still locked.
        hero.CurrentLevel = 3;
        GameEventController.FireEvent(GameEventType.LevelUp, 3, hero);
        Host.Run(1f);
        Assert.Equal("special_locked", one.Icon.spriteName);
        Host.Run(0.7f);
        Assert.Equal("special_mordecai_1", one.Icon.spriteName);
        Assert.True(one.UnlockAnimation.activeSelf);
        Assert.True(one.GetComponent<TweenScale>().enabled);
        Host.Run(4.1f);
        Assert.False(one.UnlockAnimation.activeSelf);
        Assert.Equal("special_locked", two.Icon.spriteName);

        // A swap during the wait shows the other hero's own (locked) specials and no unlock effect.
        hero.CurrentLevel = 5;
        GameEventController.FireEvent(GameEventType.LevelUp, 5, hero);
        Host.Run(0.5f);
        // The swap comes 0.5 seconds into the wait. After the 10 second cooldown, swapping back
        // shows the second special unlocked.
        m_level.Game.SwitchHero();
        Host.Run(1.5f);
        Assert.False(two.UnlockAnimation.activeSelf);
        Assert.Equal("special_locked", one.Icon.spriteName);
        Host.Run(10f);
        m_level.Game.SwitchHero();
        Host.Frame();
        Assert.Equal("special_mordecai_2", two.Icon.spriteName);

        // The standby hero's own locks decide its unlocks.
        Hero standby = m_level.Game.StandbyHero;
        // Levelling the standby hero to 3 and to 5 unlocks both of its specials, which show with
        // its own sprite names once it is swapped in.
        standby.CurrentLevel = 3;
        GameEventController.FireEvent(GameEventType.LevelUp, 3, standby);
        standby.CurrentLevel = 5;
        GameEventController.FireEvent(GameEventType.LevelUp, 5, standby);
        Host.Run(10f);
        m_level.Game.SwitchHero();
        Host.Frame();
        Assert.Equal("special_rigby_1", one.Icon.spriteName);
        Assert.Equal("special_rigby_2", two.Icon.spriteName);

        GameEventController.FireEvent(GameEventType.LevelUp);
    }

    [Fact]
    public void SpecialButtonsFireTheirEventsReachInputAndWaitForCooldowns()
    {
        BuildHud();
        // The counter is registered for every event type, so Received counts everything the
        // buttons fire.
        var events = Make<EventCounter>();
        GameEventController.RegisterForEvent(events.gameObject, GameEventType.All, "Count");
        // One press of the first special is expected to fire two events and block the active
        // hero's input.
        m_specials.SendMessage("ActionButton0");
        Assert.Equal(2, events.Received);
        Assert.True(m_level.Active.BlockingInput);
        // With a 4 second cooldown, 1 second in gives a fill of 0.75, which is 3 of 4 seconds
        // left. A press during the cooldown fires nothing.
        Host.Run(1f);
        Assert.Equal(0.75f, m_specials.AttackHud1.Cooldown.fillAmount, 1);
        m_specials.SendMessage("ActionButton0");
        Assert.Equal(2, events.Received);
        m_specials.SendMessage("ActionButton1");
        Assert.Equal(new object[] { GameEventType.SpecialAttack1 }, events.Last);
        Host.Frame();

        // With a 30 second cooldown, 3 seconds in leaves 27, a fill of 0.9, and a second press
        // adds no events.
        m_specials.SendMessage("ActionReturn");
        Assert.Equal(new object[] { GameEventType.HeroReturn }, events.Last);
        Host.Run(3f);
        Assert.Equal(0.9f, m_specials.ReturnBaseCooldown.fillAmount, 1);
        int before = events.Received;
        m_specials.SendMessage("ActionReturn");
        Assert.Equal(before, events.Received);
    }

    [Fact]
    public void EachLevelUpPutsAShineUnderTheListener()
    {
        // The listener is at (5,0,0) and the shine keeps its local offset (0,2,0), so the child is
        // expected at (5,2,0).
        var listener = Make<LevelUpListener>();
        GameObject shine = Prefab("shine");
        shine.transform.localPosition = new Vector3(0, 2, 0);
        listener.LevelUpPrefab = shine;
        listener.transform.position = new Vector3(5, 0, 0);
        Host.Frame();
        // Two LevelUp events are fired, one with level 2 and a null hero and one with no
        // arguments, and exactly one child is expected afterwards.
        GameEventController.FireEvent(GameEventType.LevelUp, 2, null);
        GameEventController.FireEvent(GameEventType.LevelUp);
        Assert.Equal(1, listener.transform.childCount);
        Assert.True(Near(new Vector3(5, 2, 0), listener.transform.GetChild(0).position));
    }
}
