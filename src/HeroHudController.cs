/*
 * Keeps the two hero portraits, the two hero HUDs and the switch button in step with
 * GameController's active and standby heroes. Update follows the switch cooldown. When the active
 * hero differs from the cached one, the first change binds the portraits and HUDs to both hero
 * instances, and later changes rebind the HUDs and swap portrait states. A HeroSwap event,
 * registered in Awake, swaps the level labels and plays the portrait animation in the matching
 * direction.
 */
using UnityEngine;

public class HeroHudController : MonoBehaviour
{
    public HeroPortrait PrimaryHeroPortrait;
    public HeroPortrait SecondaryHeroPortrait;

    public HeroHud ActiveHeroHud;
    public HeroHud StandbyHeroHud;

    public UIButton SwitchHeroButton;

    private Hero m_primaryHero;
    private Hero m_secondaryHero;
    private Hero m_activeHero;

    /// <summary>
    /// Tracks the button state so isEnabled is written only on transitions.
    /// </summary>
    private bool m_cooldownDone;
    
    private void Awake()
    {
        m_activeHero = null;
        m_primaryHero = null;
        m_secondaryHero = null;

        GameEventController.RegisterForEvent(gameObject, GameEventType.HeroSwap, "SwitchPortraitPosition");
    }

    private void Start()
    {
        GameController.Instance.HudController = this;
        m_cooldownDone = true;
    }

    private void Update()
    {
        // Switch hero button disabled while on cooldown
        if (!m_cooldownDone && Mathf.Approximately(GameController.Instance.HeroCooldownPercent, 0.0f))
        {
            m_cooldownDone = true;
            SwitchHeroButton.isEnabled = true;
        }

        // Any positive cooldown disables the button; it is enabled again only when the percent is
        // approximately 0.
        if (m_cooldownDone && GameController.Instance.HeroCooldownPercent > 0.0f)
        {
            m_cooldownDone = false;
            SwitchHeroButton.isEnabled = false;
        }

        // Nothing to rebind while the active hero is unchanged.
        if (m_activeHero == GameController.Instance.ActiveHero)
        {
            return;
        }
 
        // First time
        if(m_primaryHero == null || m_secondaryHero == null)
        {
            // On the first change the portraits are bound, with the primary portrait active and
            // the secondary on standby.
            m_primaryHero = HeroController.Instance.PrimaryHeroInstance.GetComponent<Hero>();
            m_secondaryHero = HeroController.Instance.SecondaryHeroInstance.GetComponent<Hero>();

            PrimaryHeroPortrait.SetHero(m_primaryHero, HeroPortrait.PortraitState.Active);
            SecondaryHeroPortrait.SetHero(m_secondaryHero, HeroPortrait.PortraitState.Standby);

			m_activeHero = GameController.Instance.ActiveHero;
            ActiveHeroHud.SetHero(m_activeHero);
            StandbyHeroHud.SetHero(GameController.Instance.StandbyHero);
            
            return;
        }

        // Later changes only rebind the HUDs and swap each portrait's state.
        m_activeHero = GameController.Instance.ActiveHero;
        ActiveHeroHud.SetHero(m_activeHero);
        StandbyHeroHud.SetHero(GameController.Instance.StandbyHero);
        
        PrimaryHeroPortrait.SwapPortraitState();
        SecondaryHeroPortrait.SwapPortraitState();
    }
    
    public void CheckSwitchHero()
    {
		GameController.Instance.SwitchHero();
    }


    private void SwitchPortraitPosition(object[] p_params)
    {
        PrimaryHeroPortrait.StopSounds();
        SecondaryHeroPortrait.StopSounds();

        // The level labels are exchanged between the two portraits.
        UILabel tempLevelLabel = PrimaryHeroPortrait.LevelLabel;
        PrimaryHeroPortrait.SetLevelLabel(SecondaryHeroPortrait.LevelLabel);
        SecondaryHeroPortrait.SetLevelLabel(tempLevelLabel);

        Animation anim = PrimaryHeroPortrait.transform.parent.animation;

        // Plays HUD_change_hero forward from time 0 when the secondary hero became active, and
        // backward from its end when the primary did.
        if (GameController.Instance.ActiveHero != m_primaryHero)
        {
            anim["HUD_change_hero"].speed = +1;
            anim["HUD_change_hero"].time = 0;
            anim.Play();
        }
        else
        {
            anim["HUD_change_hero"].speed = -1;
            anim["HUD_change_hero"].time = anim["HUD_change_hero"].length;
            anim.Play();
        }
    }
    
    public void MutePortraits()
    {
        PrimaryHeroPortrait.StopSounds();
        SecondaryHeroPortrait.StopSounds();
    }
    
	/// <summary>
	/// Points the camera at the active hero, and does nothing when there is no controller or no
	/// hero.
	/// </summary>
	public void FocusHero()
	{
		if (GameController.Instance == null || GameController.Instance.ActiveHero == null)
		{
			return;
		}

		GameController.Instance.CameraController.SetFollowTarget(GameController.Instance.ActiveHero, true);
	}
}
