/*
 * Drives one hero's health bar, XP bar and level label from the hero given to SetHero, and plays
 * particles when the bars change. LateUpdate does nothing until SetHero supplies a hero, and
 * Update turns the whole HUD off once the game is won or lost.
 */
using UnityEngine;

public class HeroHud : MonoBehaviour 
{    
    private Hero m_hero;
    public UISprite HeroHealth;
    public UISprite HeroXp;
    public UILabel HeroLevel;
    public ParticleSystem HealthRegenParticle;
    public ParticleSystem LowHealthParticle;
    public ParticleSystem XpGainParticle;
    public GameObject XpGainParticle02;
    private int m_previousLevel;
    
    private void Awake()
    {
        m_hero = null;
        // int.MinValue never equals a real level minus one, so the first UpdateLevel always writes
        // the label.
        m_previousLevel = int.MinValue;
    }
    
    public void SetHero(Hero p_hero)
    {
        m_hero = p_hero;
    }
    
    private void Update()
    {
        // It's a little bit ugly to do it in the update function but in the final game there
        // will be a Game State Manager so this will no longer be necessary
        GameController.States state = GameController.Instance.CurrentState;
        
        if(state == GameController.States.Win || state == GameController.States.Lose)
        {
            gameObject.SetActive(false);
        }
    }
    
    private void LateUpdate()
    {
        if(m_hero == null)
        {
            return;
        }
        
        UpdateCharacterHealth();
        UpdateCharacterXp();

        UpdateLevel();
    }
    
    private void UpdateLevel()
    {
        if(HeroLevel != null)
        {
            // The label text is rebuilt only when the level changes.
            if(m_previousLevel != m_hero.CurrentLevel - 1)
            {
                HeroLevel.text = m_hero.CurrentLevel.ToString();
                m_previousLevel = m_hero.CurrentLevel - 1;
            }
        }
    }    
    
    private void UpdateCharacterHealth()
    {
        if(HeroHealth != null)
        {
            // The old fill is read before it is overwritten, so a rise can be detected.
            float previousPercent = HeroHealth.fillAmount;
            float maxHealth = m_hero.GetMaxHealth();
            float currentHealth = m_hero.CurrentStats.Health;
            HeroHealth.fillAmount = Mathf.Clamp(currentHealth / maxHealth, 0.0f, 1.0f);
            float percentage = HeroHealth.fillAmount;
            
            // Regen feedback shows only on the standby hero's HUD, and only when the fill went up
            // since the last frame.
            if(HealthRegenParticle != null && m_hero == GameController.Instance.StandbyHero)
            {
				if(previousPercent < percentage)
				{
					// Places the particle at the fill edge by mapping fill 0..1 to local x
					// -0.5..0.5; a fill of 0.8 gives 0.3.
					HealthRegenParticle.transform.localPosition = new Vector3(percentage - 0.5f, 0.0f, HealthRegenParticle.transform.localPosition.z);
					HealthRegenParticle.Play();
				}
            }
            
            if(LowHealthParticle != null && m_hero == GameController.Instance.ActiveHero)
            {
                // Below a third of max health the warning plays on the active hero's bar, and it
                // stops once health recovers.
                if(percentage < 0.33f)
                {
                    LowHealthParticle.Play();
                }else{
                    LowHealthParticle.Stop();
                }
            }
        }
    }
    
    private void UpdateCharacterXp()
    {
        if(HeroXp != null)
        {
            float previousPercent = HeroXp.fillAmount;
            float currentPercent = m_hero.GetXpPercentToNextLevel();
            HeroXp.fillAmount = currentPercent;
            
            if(XpGainParticle != null && m_hero == GameController.Instance.ActiveHero)
            {
				if(previousPercent < currentPercent)
				{
					if(XpGainParticle02 != null)
					{
						// Toggling the object off and on restarts it.
						XpGainParticle02.SetActive(false);
						XpGainParticle02.SetActive(true);
					}

                    XpGainParticle.transform.localPosition = new Vector3(currentPercent - 0.5f, 0.0f, XpGainParticle.transform.localPosition.z);
					XpGainParticle.Play();
				}
            } 
			
        }
    }
}
