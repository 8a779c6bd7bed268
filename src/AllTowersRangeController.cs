/*
 * Shows a range indicator for each of four tower types, sized to that tower's
 * CharacterStats.Range, and hides the indicators for towers that TowerController.Instance reports
 * as unavailable. Start reads the availability flags once, so later changes are not reflected.
 */
using UnityEngine;

public class AllTowersRangeController : MonoBehaviour
{
	public CharacterStats	TowerRangeStats;
	public CharacterStats	TowerAreaStats;
	public CharacterStats	TowerSlowStats;
	public CharacterStats	TowerLaserStats;

	public GameObject 		TowerRange;
	public GameObject 		TowerArea;	
	public GameObject		TowerSlow;
	public GameObject		TowerLaser;	
	
	void Start()
	{
		TowerController controller = TowerController.Instance;
		TowerRange.SetActive(controller.IsRangedTowerAvailable);
		TowerArea.SetActive(controller.IsAreaTowerAvailable);
		TowerSlow.SetActive(controller.IsIceTowerAvailable);
		TowerLaser.SetActive(controller.IsLaserTowerAvailable);
		// Each indicator is sized by its tower's range.
		SetTowerRange(TowerRange.transform, TowerRangeStats.Range, controller.IsRangedTowerAvailable);
		SetTowerRange(TowerArea.transform, TowerAreaStats.Range, controller.IsAreaTowerAvailable);
		SetTowerRange(TowerSlow.transform, TowerSlowStats.Range, controller.IsIceTowerAvailable);
		SetTowerRange(TowerLaser.transform, TowerLaserStats.Range, controller.IsLaserTowerAvailable);
	}
	
	 /// <summary>
	 /// An unavailable tower's object was already deactivated in Start; this deactivates it again
	 /// and leaves its scale untouched.
	 /// </summary>
	 void SetTowerRange(Transform p_transform, float p_range, bool p_available)
	{
		if (p_available)
		{
			// Scale is the range divided by 2.69 on every axis; a Range of 5.38 gives a localScale
			// of (2, 2, 2).
			p_transform.localScale = p_range/2.69f * Vector3.one;
		}
		else
		{
			p_transform.gameObject.SetActive(false);
		}
	}
}
