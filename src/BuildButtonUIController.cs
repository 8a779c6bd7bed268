/*
 * Floats a menu over one Tower, Target, and chooses each frame which of its controls to show. Over
 * a destroyed tower it shows a base button that opens a wheel of tower types to build; over a
 * damaged friendly tower it shows a repair button. Update picks the visible buttons and runs the
 * rebuild and repair cooldowns, LateUpdate keeps the menu over the tower on screen, and the On*
 * handlers act on presses through TowerController. Show subscribes Hide to the input controller's
 * actions so other input closes the menu, and Hide removes those subscriptions; both need Start to
 * have found the input controller first.
 */
using UnityEngine;

public class BuildButtonUIController : MonoBehaviour 
{
	[SerializeField]
	public Camera GameUICamera;
	
	public TowerController Controller;
	public MinimapController Minimap;

	public GameObject BaseButton;
	public UISprite BaseButtonCooldown;

	public GameObject RangedTowerButton;
	public GameObject AreaTowerButton;
	public GameObject IceTowerButton;
    public GameObject LaserTowerButton;
    public GameObject BaseCancelButton;

	public UISprite RangedTowerCooldown;
	public UISprite AreaTowerCooldown;
	public UISprite IceTowerCooldown;
    public UISprite LaserTowerCooldown;

	public UISprite RepairCooldown;

	public UISprite RangedTowerIcon;
	public UISprite AreaTowerIcon;
	public UISprite IceTowerIcon;
	public UISprite LaserTowerIcon;

	public UISprite RangedTowerBtnBase;
	public UISprite AreaTowerBtnBase;
	public UISprite IceTowerBtnBase;
	public UISprite LaserTowerBtnBase;

	public GameObject RepairButton;
	public GameObject RepairEffectPrefab;
	public float RangeToShowRepairButton = 3.0f;
	/// <summary>
	/// Health fraction below which a friendly tower offers repair; Start clamps it to 0..1, so the
	/// default 1.0 shows the button on any damage short of full health.
	/// </summary>
	public float RepairAvailablePercentageHealth = 1.0f;
	/// <summary>
	/// Seconds a destroyed friendly tower's base button stays locked; at 0 the lock is skipped
	/// entirely, which also keeps Update from dividing by it.
	/// </summary>
	public float CooldownToBuiltDestroyedTower = 0.0f;
	private float _cooldownDestroyedTower = 0.0f;
	/// <summary>
	/// Seconds between repairs; OnRepairButton restarts _cooldownToRepair at this value, and Update
	/// counts it down and draws it on RepairCooldown.
	/// </summary>
	public float CooldownToRepair = 1.0f;
	private float _cooldownToRepair = 0.0f;
	/// <summary>
	/// Suppresses the ready particle and sound the first time the repair cooldown reaches zero.
	/// </summary>
	private bool m_firstRepair = true;
	/// <summary>
	/// Latches once per cooldown so the ready feedback plays a single time rather than every frame.
	/// </summary>
	private bool m_repairReady = false;

	public GameObject ButtonsWheel;
	public Tower Target;

	public ParticleSystem RepairReadyParticle;
	public FeedbackDispatcher FeedbackPlayer;
	
	/// <summary>
	/// Static, so every instance shares the one found by the last Start to run; Show and Hide both
	/// dereference it.
	/// </summary>
	private static InputController m_inputController;

	#region MonoBehaviour

	private void Start() 
	{				
		m_inputController = GameObject.Find("InputController").GetComponent<InputController>();
		
		// Starts with every button hidden; Hide needs m_inputController and
		// GameController.Instance, so it must come after the lookup above.
		Hide();
		
		RepairAvailablePercentageHealth = Mathf.Clamp(RepairAvailablePercentageHealth, 0.0f, 1.0f);
		_cooldownToRepair = 0.0f;
	}
	
	private Hero _currentHero;
	
	public void Update() 
	{
		_currentHero = GameController.Instance.ActiveHero;

		// While the tower is inactive nothing else runs, including the repair countdown.
		if(!Target.gameObject.activeInHierarchy)
		{
			RepairButton.SetActive(false);
			BaseButton.SetActive(false);
			return;
		}

		if(Target.IsDestroyed())
		{
			if(RepairButton.activeInHierarchy)
			{
				RepairButton.SetActive(false);
			}

			// Leaves the base button hidden while the build wheel is open, since Show replaced it
			// with the cancel button.
			if(!_showBuildSelection)
			{
				if(!BaseButton.activeInHierarchy)
				{
					BaseButton.SetActive(true);
				}
			}

			// Enemy towers skip the lock. Once the timer passes the limit, _cooldownWaited stays
			// true until a build handler clears it, so the lock runs once per destruction.
			// Example: with a 4-second limit and 1 second elapsed, the fill is 1 - 1/4 = 0.75,
			// shrinking toward 0.
			if(!Target.IsEnemy && _cooldownDestroyedTower < CooldownToBuiltDestroyedTower && !_cooldownWaited)
			{
				_cooldownDestroyedTower += Time.deltaTime;

				// Disabling the collider blocks presses while the fill overlay is drawn; the early
				// return skips the repair and tower checks for this frame.
				BaseButton.collider.enabled = false;
				BaseButtonCooldown.enabled = true;
				BaseButtonCooldown.fillAmount = 1.0f - Mathf.Clamp01(_cooldownDestroyedTower / CooldownToBuiltDestroyedTower); 

				return;
			}else{
				_cooldownDestroyedTower = 0.0f;
				_cooldownWaited = true;

				BaseButton.collider.enabled = true;
				BaseButtonCooldown.enabled = false;
				BaseButtonCooldown.fillAmount = 0.0f;
			}
		}else{
			if(BaseButton.activeInHierarchy)
			{
				BaseButton.SetActive(false);
			}
		}

		// Counts down every frame with no lower bound; only its sign and the clamped fill below
		// depend on it.
		_cooldownToRepair -= Time.deltaTime;

		// Tower availability is refreshed only while a build is possible.
		if(BaseButton.activeInHierarchy)
		{
			if(Controller.IsRangedTowerAvailable)
			{
				EnableTower(TowerType.Ranged);
			}else{
				DisableTower(TowerType.Ranged);
			}
			
			if(Controller.IsAreaTowerAvailable)
			{
				EnableTower(TowerType.Area);
			}else{
				DisableTower(TowerType.Area);
			}
			
			if(Controller.IsIceTowerAvailable)
			{
				EnableTower(TowerType.Slow);
			}else{
				DisableTower(TowerType.Slow);
			}

            // Laser controls are optional; without a LaserTowerCooldown sprite assigned, laser
            // handling is skipped.
            if (LaserTowerCooldown)
            {
                if (Controller.IsLaserTowerAvailable)
                {
                    EnableTower(TowerType.Laser);
                }
                else
                {
                    DisableTower(TowerType.Laser);
                }
            }
        }
		
		if(_currentHero != null)
		{
			if(Target != null)
			{
				// Repair is offered only when no rebuild is pending and the tower is friendly.
				if(!BaseButton.activeInHierarchy)
				{
					if(!Target.IsEnemy)
					{
						// Example: 30 of 100 health gives 0.3, which shows the button when the
						// limit is above 0.3; a tower at exactly 0 or at full health gets no
						// button.
						float healthPercentage = Target.CurrentStats.Health/Target.GetMaxHealth();
						if(healthPercentage > 0.0f && healthPercentage < RepairAvailablePercentageHealth)
						{
							if(BaseButton.activeInHierarchy)
							{
								BaseButton.SetActive(false);
							}

							if(!RepairButton.activeInHierarchy)
							{
								RepairButton.SetActive(true);
							}
						}else{
							if(RepairButton.activeInHierarchy)
							{
								RepairButton.SetActive(false);
							}
						}
					}
				}
			}
		}

		if(RepairButton.activeInHierarchy)
		{
			// Fills from 1 right after a repair down to 0 when ready; with CooldownToRepair 1 and
			// 0.25 seconds elapsed, 0.75 remains and the fill is 0.75.
			RepairCooldown.fillAmount = Mathf.Clamp(_cooldownToRepair/CooldownToRepair, 0.0f, 1.0f);
			if(_cooldownToRepair <= 0.0f && !m_repairReady)
			{
				m_repairReady = true;
				
				// No play particle first time
				if(m_firstRepair == true)
				{
					m_firstRepair = false;
				}else{
					if(RepairReadyParticle != null)
					{
						RepairReadyParticle.Play();	
					}
					if(FeedbackPlayer != null)
					{
						FeedbackPlayer.Play("repair_cooldown_done");
					}
				}
			}
			
			// Re-arms the latch once a repair restarts the countdown.
			if(_cooldownToRepair > 0.0f && m_repairReady)
			{
				m_repairReady = false;
			}
		}
	}

	private enum TowerType{
		None,
		Ranged,
		Area,
		Slow,
        Laser
    };
	
	/// <summary>
	/// Refreshes the type's cooldown fill on every call, but restyles the icon, base sprite and
	/// scale effect only when the button was last disabled, as tracked by the m_*Enabled flags.
	/// </summary>
	private void EnableTower(TowerType p_type)
	{
		switch(p_type)
		{
			case TowerType.Ranged : 
					RangedTowerCooldown.fillAmount = Controller.GetRangedTowerCooldown();
					if(!m_rangedTowerEnabled)
					{
						RangedTowerIcon.color = Color.white;
						RangedTowerBtnBase.spriteName = "tower_button_01";

						RangedTowerButton.GetComponent<UIButtonScale>().enabled = true;

						m_rangedTowerEnabled = true;
					}
				break;
			case TowerType.Area : 
					AreaTowerCooldown.fillAmount = Controller.GetAreaTowerCooldown();
					if(!m_areaTowerEnabled)
					{
						AreaTowerIcon.color = Color.white;
						AreaTowerBtnBase.spriteName = "tower_button_02";

						AreaTowerButton.GetComponent<UIButtonScale>().enabled = true;
						
						m_areaTowerEnabled = true;
					}
				break;
			case TowerType.Slow : 
					IceTowerCooldown.fillAmount = Controller.GetIceTowerCooldown();
					if(!m_iceTowerEnabled)
					{
						IceTowerIcon.color = Color.white;
						IceTowerBtnBase.spriteName = "tower_button_03";
						
						IceTowerButton.GetComponent<UIButtonScale>().enabled = true;
						
						m_iceTowerEnabled = true;
					}
				break;
		    case TowerType.Laser:
                    LaserTowerCooldown.fillAmount = Controller.GetLaserTowerCooldown();
                    if (!m_laserTowerEnabled)
                    {
                        LaserTowerIcon.color = Color.white;
                        LaserTowerBtnBase.spriteName = "tower_button_04";

                        LaserTowerButton.GetComponent<UIButtonScale>().enabled = true;

                        m_laserTowerEnabled = true;
                    }
                break;
		    default:
		        break;
		}
	}
	
	/// <summary>
	/// Greys the button out only on the transition from enabled; the flags start true, so the first
	/// disable always applies.
	/// </summary>
	private void DisableTower(TowerType p_type)
	{
		switch(p_type)
		{
			case TowerType.Ranged : 
					if(m_rangedTowerEnabled)
					{
						RangedTowerCooldown.fillAmount = 0.0f;
						RangedTowerIcon.color = new Color(0,0,0,0.5f);
						RangedTowerBtnBase.spriteName = "tower_button_disabled";

						RangedTowerButton.GetComponent<UIButtonScale>().enabled = false;
						
						m_rangedTowerEnabled = false;
					}
				break;
			case TowerType.Area : 
					if(m_areaTowerEnabled)
					{
						AreaTowerCooldown.fillAmount = 0.0f;
						AreaTowerIcon.color = new Color(0,0,0,0.5f);
						AreaTowerBtnBase.spriteName = "tower_button_disabled";
						
						AreaTowerButton.GetComponent<UIButtonScale>().enabled = false;
						
						m_areaTowerEnabled = false;
					}
				break;
			case TowerType.Slow : 
					if(m_iceTowerEnabled)
					{
						IceTowerCooldown.fillAmount = 0.0f;
						IceTowerIcon.color = new Color(0,0,0,0.5f);
						IceTowerBtnBase.spriteName = "tower_button_disabled";
						
						IceTowerButton.GetComponent<UIButtonScale>().enabled = false;
						
						m_iceTowerEnabled = false;
					}
				break;
		    case TowerType.Laser:
                    if (m_laserTowerEnabled)
                    {
                        LaserTowerCooldown.fillAmount = 0.0f;
                        LaserTowerIcon.color = new Color(0, 0, 0, 0.5f);
                        LaserTowerBtnBase.spriteName = "tower_button_disabled";

                        LaserTowerButton.GetComponent<UIButtonScale>().enabled = false;

                        m_laserTowerEnabled = false;
                    }
                break;
		    default:
		        break;
		}
	}

	public void LateUpdate()
	{
		// Nothing to place while no button of this menu is visible.
		if(!BaseButton.activeInHierarchy && !_showBuildSelection && !RepairButton.activeInHierarchy)
		{
			return;
		}

		// Offsets the anchor above the tower (+1.5 y, +1 z), projects it through the main camera
		// to screen pixels and back into the UI camera's world space, then zeroes z so the menu
		// sits on the UI plane.
		Vector3 targetPosition = Target.transform.position;
		targetPosition.y += 1.5f; 
		targetPosition.z += 1;
		targetPosition = Camera.main.WorldToScreenPoint(targetPosition);
		targetPosition = GameUICamera.ScreenToWorldPoint(targetPosition);
		targetPosition.z = 0;

		
		transform.position = targetPosition;
	}

	#endregion

	#region Events
	
	private bool _cooldownWaited = false;

	public void OnBaseButton()
	{
		if(BaseButton.activeInHierarchy)
		{
			Show();

			GameEventController.FireEvent(GameEventType.BuildTower);
		}else{
			// In the case that the tower is destroyed but it has been repaired by the player
			// already. In this case, the tower does not have the base button because it has
			// not been destroyed but it is not healthy yet.
			Hide();
		}
	}

	public void OnRepairButton()
	{		
		// Presses during the cooldown are ignored.
		if(_cooldownToRepair > 0.0f)
		{
			return;
		}

		Controller.RepairTower(Target);
		// Restarting the countdown makes Update draw a full fill and clear m_repairReady on the
		// next frame.
		_cooldownToRepair = CooldownToRepair;

		CreateRepairEffect();
	}

	/// <summary>
	/// These overloads adapt Hide to action signatures that pass a Transform or a Vector3, so it
	/// can be subscribed; the argument is ignored.
	/// </summary>
	private void Hide(Transform p_target)
	{
		Hide();
	}

	private void Hide(Vector3 p_target)
	{
		Hide();
	}
	
	private bool _showBuildSelection = false;
	
	/// <summary>
	/// p_isBuild true opens the tower wheel; false shows only the repair button. Each call adds one
	/// subscription per action and Hide removes one, so the two calls need to be paired.
	/// </summary>
	public void Show(bool p_isBuild = true)
	{
		m_inputController.ActionTower += Hide;
		m_inputController.ActionMove += Hide;
		m_inputController.ActionBase += Hide;
		m_inputController.ActionEnemy += Hide;
		m_inputController.AbilityReturn += Hide;

		if(p_isBuild)
		{
			_showBuildSelection = true;

			// Show ranges
			GameController.Instance.CameraController.SetFollowTarget(Target, true, new Vector3(0, 0.5f, 0)); 
			BaseButton.SetActive(false);
            BaseCancelButton.SetActive(true);

			ButtonsWheel.SetActive(true);
			// Resetting before Play restarts the scale-in from its beginning every time the wheel
			// opens.
			ButtonsWheel.GetComponent<TweenScale>().Reset();
			ButtonsWheel.GetComponent<TweenScale>().Play(true);

			RangedTowerButton.SetActive(true);
			AreaTowerButton.SetActive(true);
			IceTowerButton.SetActive(true);
            if(LaserTowerButton)
            {
                LaserTowerButton.SetActive(true);
            }

			ShowRanges(true);

			GameEventController.FireEvent(GameEventType.TowerSelection);
		}else{
			RepairButton.SetActive(true);
			BaseButton.SetActive(false);
            BaseCancelButton.SetActive(false);

			ButtonsWheel.SetActive(false);

			RangedTowerButton.SetActive(false);
			AreaTowerButton.SetActive(false);
			IceTowerButton.SetActive(false);
            if (LaserTowerButton)
            {
                LaserTowerButton.SetActive(false);
            }
		}
	}

	/// <summary>
	/// Returns the menu to idle: unsubscribes from input, points the camera at the active hero,
	/// hides the buttons and ranges, and clears _showBuildSelection so Update may show the base
	/// button again.
	/// </summary>
	public void Hide()
	{
		m_inputController.ActionTower -= Hide;
		m_inputController.ActionMove -= Hide;
		m_inputController.ActionBase -= Hide;
		m_inputController.ActionEnemy -= Hide;
		m_inputController.AbilityReturn -= Hide;

		GameController.Instance.CameraController.SetFollowTarget(GameController.Instance.ActiveHero, true);

		RepairButton.SetActive(false);
		_showBuildSelection = false;

		BaseButton.SetActive(false);
        BaseCancelButton.SetActive(false);

		ButtonsWheel.SetActive(false);
		
		RangedTowerButton.SetActive(false);
		AreaTowerButton.SetActive(false);
		IceTowerButton.SetActive(false);

		ShowRanges(false);

		SelectButton(null);
	}
	
	public void Close()
	{
		Hide();
	}
	
	private void SelectButton(GameObject p_button)
	{
	}

	/// <summary>
	/// Each tower-type handler ignores the press unless the type is available and its build
	/// cooldown is ready.
	/// </summary>
	public void OnRangedTowerButton()
	{
		if(!Controller.IsRangedTowerAvailable)
		{
			return;
		}

		if(!Controller.IsBuildRangedTowerReady())
		{
			return;
		}

		// The build returns a new Tower that replaces Target, so from here on the minimap and this
		// menu follow the new tower.
		Target = Controller.BuildRangedTower(Target);
		Minimap.ChangeTower(Target);

		Hide();

		// Clearing the flag arms the rebuild lock again for the next time this tower is destroyed.
		_cooldownWaited = false;
	}
	
	public void OnAreaTowerButton()
	{
		if(!Controller.IsAreaTowerAvailable)
		{
			return;
		}

		if(!Controller.IsBuildAreaTowerReady())
		{
			return;
		}

		Target = Controller.BuildAreaTower(Target);
		Minimap.ChangeTower(Target);

		Hide();

		_cooldownWaited = false;
	}
	
	public void OnIceTowerButton()
	{
		if(!Controller.IsIceTowerAvailable)
		{
			return;
		}

		if(!Controller.IsBuildIceTowerReady())
		{
			return;
		}

		Target = Controller.BuildIceTower(Target);
		Minimap.ChangeTower(Target);

		Hide();

		_cooldownWaited = false;
	}

    public void OnLaserTowerButton()
    {
        if (!Controller.IsLaserTowerAvailable)
        {
            return;
        }

        if (!Controller.IsBuildLaserTowerReady())
        {
            return;
        }

        Target = Controller.BuildLaserTower(Target);
        Minimap.ChangeTower(Target);

        Hide();

        _cooldownWaited = false;
    }

	private void ShowRanges(bool p_show = true)
	{
		if(Target)
		{
			// Looks for a child named all_ranges; if the tower or that child is missing, nothing
			// changes.
			Transform rangesTransform = Target.transform.FindChild("all_ranges");
			
			if(rangesTransform)
			{
				rangesTransform.gameObject.SetActive(p_show);
			}
		}
	}

	private void CreateRepairEffect()
	{
		// Spawns at the tower with the prefab's own rotation and is parented to the tower so it
		// moves with it; AutoDestroy handles its lifetime.
		GameObject repairEffect = Instantiate(RepairEffectPrefab, Target.transform.position, RepairEffectPrefab.transform.rotation) as GameObject;
		repairEffect.transform.parent = Target.transform;
		repairEffect.AddComponent<AutoDestroy>();
	}

	private bool m_rangedTowerEnabled = true;
	private bool m_areaTowerEnabled = true;
	private bool m_iceTowerEnabled = true;
    private bool m_laserTowerEnabled = true;

	#endregion
}
