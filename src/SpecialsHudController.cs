/*
 * Drives the two special-attack HUD slots and the return-to-base button for the active hero. Lock
 * state is kept per character, and both specials start locked. Level-up events at level 3 and
 * level 5 start a coroutine that unlocks special 1 or special 2 after a delay and plays its unlock
 * effect. Each frame Update refreshes the cooldown fills, redraws the icons after an unlock or a
 * hero change, and enables the return button only when its cooldown has run out. The button
 * handlers do nothing while on cooldown. Otherwise they fire events and forward to the input
 * controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpecialsHudController : MonoBehaviour 
{
    public SpecialHud AttackHud1;
    public SpecialHud AttackHud2;

    public Collider ReturnBaseButtonCollider;
    public UISprite ReturnBaseCooldown;

    /// <summary>
    /// This is a struct, so reading it from the dictionary gives a copy. Any change has to be
    /// stored back under the same key.
    /// </summary>
    struct SpecialLocks
    {
        public bool Special1Locked;
        public bool Special2Locked;
    }

    struct SpecialStrings
    {
        public string Special1;
        public string Special2;
    }

    private Hero m_hero;
    private InputController m_inputController;

    private bool m_levelUpEvent;
    private bool m_heroesSwapped; // This indicates if the heroes were swapped while the specials were unlocking

    /// <summary>
    /// The only keys are the two heroes present at Start. If both share a name, there is just one
    /// entry.
    /// </summary>
    private Dictionary<Character.CharacterName, SpecialLocks> m_specialLockMapper; 

    // Start
    void Start()
    {
        m_inputController = GameObject.Find("InputController").GetComponent<InputController>();

        AttackHud1.LockedSpecial();
        AttackHud2.LockedSpecial();

        SpecialLocks primaryHeroLocks;
        primaryHeroLocks.Special1Locked = true;
        primaryHeroLocks.Special2Locked = true;

        SpecialLocks secondaryHeroLocks;
        secondaryHeroLocks.Special1Locked = true;
        secondaryHeroLocks.Special2Locked = true;

        m_specialLockMapper = new Dictionary<Character.CharacterName, SpecialLocks>();
        m_specialLockMapper[GameController.Instance.ActiveHero.SelfCharacterName] = primaryHeroLocks;
        m_specialLockMapper[GameController.Instance.StandbyHero.SelfCharacterName] = secondaryHeroLocks;

        GameEventController.RegisterForEvent(gameObject, GameEventType.LevelUp, "EventLevelUp");

        // Set to true so that the first Update draws the icons and stores m_hero.
        m_levelUpEvent = true;
        m_heroesSwapped = false;
    }

    // Update
    void Update()
    {
        UpdateCooldowns();
        
        if (m_levelUpEvent == true)
        {
            UpdateIcons();
        }

        // On the first frame, UpdateIcons has just stored the active hero, so this check only
        // fires on a later hero change.
        if (m_hero != GameController.Instance.ActiveHero)
        {
            m_heroesSwapped = true;

            DisableUnlockAnimations();

            UpdateIcons();
        }

        if (GameController.Instance.ReturnCooldown > 0.0f)
        {
            if(ReturnBaseCooldown)
            {
                // The fill is the remaining cooldown divided by the total, clamped to the range 0
                // to 1. For example, 15 out of 60 gives 0.25.
                ReturnBaseCooldown.fillAmount = Mathf.Clamp(GameController.Instance.ReturnCooldown / GameController.Instance.ReturnToBaseCooldown, 0.0f, 1.0f);
            }
            
            ReturnBaseButtonCollider.enabled = false;
        }
        else if(ReturnBaseCooldown && ReturnBaseCooldown.fillAmount > 0.0f)
        {
            // Clears the fill once when the cooldown has ended, so the overlay does not stay
            // partly filled.
            ReturnBaseCooldown.fillAmount = 0.0f;
        }

        // This line has the final say each frame: the button can be clicked only when the cooldown
        // is zero or below.
        ReturnBaseButtonCollider.enabled = GameController.Instance.ReturnCooldown <= 0.0f;
    }

    // UpdateIcons
    private void UpdateIcons()
    {
        m_hero = GameController.Instance.ActiveHero;
        m_levelUpEvent = false;

        // Update Attack Huds according to what is unlocked/locked
        if (m_specialLockMapper[m_hero.SelfCharacterName].Special1Locked == true)
        {
            AttackHud1.LockedSpecial();
        }
        else
        {
            AttackHud1.ShowSpecial(m_hero, m_hero.SpecialAttack1, GameStrings.For[m_hero.SelfCharacterName].Special1Sprite);
        }

        if (m_specialLockMapper[m_hero.SelfCharacterName].Special2Locked == true)
        {
            AttackHud2.LockedSpecial();
        }
        else
        {
            AttackHud2.ShowSpecial(m_hero, m_hero.SpecialAttack2, GameStrings.For[m_hero.SelfCharacterName].Special2Sprite);
        }
    }

    // UpdateCooldowns
    private void UpdateCooldowns()
    {
        // Skipped until UpdateIcons has stored a hero.
        if (m_hero == null)
        {
            return;
        }

        AttackHud1.SetCooldown(m_hero.SpecialAttack1CooldownPercent);
        AttackHud2.SetCooldown(m_hero.SpecialAttack2CooldownPercent);
    }

    // DisableUnlockAnimations
    private void DisableUnlockAnimations()
    {
        // Plays the tween forward, resets it and disables it, then hides both unlock effects, so a
        // swap cancels any unlock visuals in progress.
        UITweener tweener = AttackHud1.GetComponent<UITweener>();
        tweener.Play(true);
        tweener.Reset();
        tweener.enabled = false;

        tweener = AttackHud2.GetComponent<UITweener>();
        tweener.Play(true);
        tweener.Reset();
        tweener.enabled = false;

        AttackHud1.UnlockAnimation.SetActive(false);
        AttackHud2.UnlockAnimation.SetActive(false);
    }
	
	// ActionButton0
	private void ActionButton0()
	{
        // With no hero stored yet the cooldown check is skipped, and the action still fires.
        if (m_hero && m_hero.SpecialAttack1CooldownPercent > 0.0f)
        {
            return;
        }

        // Both the general SpecialAttack event and the slot-specific event are fired. The return
        // action below fires SpecialAttack as well.
        GameEventController.FireEvent(GameEventType.SpecialAttack);
        GameEventController.FireEvent(GameEventType.SpecialAttack0);

		if(m_inputController)
		{
			m_inputController.ActionButton0();
		}
	}
	
	// ActionButton1
	private void ActionButton1()
	{
        if (m_hero && m_hero.SpecialAttack2CooldownPercent > 0.0f)
        {
            return;
        }

        GameEventController.FireEvent(GameEventType.SpecialAttack);
        GameEventController.FireEvent(GameEventType.SpecialAttack1);

		if(m_inputController)
		{
			m_inputController.ActionButton1();
		}
	}

    // ActionReturn
    private void ActionReturn()
    {
        if (GameController.Instance.ReturnCooldown > 0.0f)
        {
            return;
        }

        GameEventController.FireEvent(GameEventType.SpecialAttack);
        GameEventController.FireEvent(GameEventType.HeroReturn);

        if (m_inputController)
        {
            m_inputController.ActionButtonReturn();
        }
    }
	
	// EventLevelUp
	private void EventLevelUp(object[] p_params)
	{
        // The hero is expected at index 1. Shorter arrays, or an object that is not a Hero, are
        // ignored.
        if (p_params == null || p_params.Length < 2)
        {
            return;
        }
		
		Hero eventHero = p_params[1] as Hero;

        if (eventHero == null)
        {
            return;
        }
		
		// Level 3 unlocks special 1 and level 5 unlocks special 2, in each case only if that
		// special is still locked for this character.
		if(eventHero.CurrentLevel == 3)
		{
            if (m_specialLockMapper[eventHero.SelfCharacterName].Special1Locked == true)
            {
                StartCoroutine(AnimateSpecialUnlock(eventHero, AttackHud1, 1));
            }
		}
		
		if(eventHero.CurrentLevel == 5)
		{
            if (m_specialLockMapper[eventHero.SelfCharacterName].Special2Locked == true)
            {
                StartCoroutine(AnimateSpecialUnlock(eventHero, AttackHud2, 2));
            }
		}

	}
	
	// AnimateSpecialUnlock
	private IEnumerator AnimateSpecialUnlock(Hero p_hero, SpecialHud p_hud, int p_specialNumber)
	{
        UITweener tween = p_hud.GetComponent<UITweener>();

        GameObject unlockAnim = p_hud.UnlockAnimation;

        // The swap flag is cleared here and checked after the delay. If the active hero changes
        // within those 1.5 s, the unlock still happens but the effect is skipped.
        m_heroesSwapped = false;

        yield return new WaitForSeconds(1.5f);

        GameEventController.FireEvent(GameEventType.UnlockSpecialAttack);

        SpecialLocks heroLocks = m_specialLockMapper[p_hero.SelfCharacterName];

        if (p_specialNumber <= 1)
        {
            heroLocks.Special1Locked = false;
        }
        else
        {
            heroLocks.Special2Locked = false;
        }

        // Stores the changed copy back. Without this, the unlock would be lost.
        m_specialLockMapper[p_hero.SelfCharacterName] = heroLocks;

        // Makes the next Update redraw the icons, which now show the unlocked special.
        m_levelUpEvent = true;

        if (m_heroesSwapped == false)
        {
            tween.enabled = true;

            tween.Reset();
            tween.Play(true);

            if(unlockAnim)
            {
                unlockAnim.SetActive(true);
            }
        }
        
        // After 4 s the effect is hidden and the tween is stopped in the same way as
        // DisableUnlockAnimations.
        yield return new WaitForSeconds(4.0f);

        if(unlockAnim)
        {
            p_hud.UnlockAnimation.SetActive(false);
        }

        tween.Play(true);
        tween.Reset();

        tween.enabled = false;
	}

}
