/*
 * Fills a description popup for one character type from the Descriptions table, refreshes
 * localization on its children and pauses the game by setting Time.timeScale to 0. ClosePopup
 * closes the popup and sets the time scale back to 1, so the two calls must be paired.
 */
using UnityEngine;

public class PopupDescription : MonoBehaviour
{
	public UILabel Title;
	public UILabel Description;
	public UILabel Damage;
	public UILabel Range;
	public UILabel AttackSpeed;	
	public UILabel Cooldown;
	public UILabel CooldownHealthLabel;
	public UISprite Icon;
	public string CooldownFieldID;
	public string HealthFieldID;
	public PopupControl Control;
	
	[System.Serializable]
	public class PopupDescriptionInfo
	{
		public Character.CharacterName EnemyType;
		public string TitleID;
		public string DescriptionID;
		public string DamageID;
		public string RangeID;
		public string AttackSpeedID;
		public string CooldownID;
		public string spriteName;
		public bool IsBoss = false;
		public bool IsCooldownField = true;
	}
	public PopupDescriptionInfo[] Descriptions;
	
	public void Show(Character.CharacterName enemyName, bool p_hasNext)
	{
		// Uses the first entry whose EnemyType matches. If none matches, the labels keep whatever
		// they showed before.
		foreach(PopupDescriptionInfo info in Descriptions)
		{
			if(enemyName == info.EnemyType)
			{
				SetInfo(info);
				break;
			}
		}
		
		// The true argument includes inactive children, so labels that are hidden right now are
		// refreshed too.
		UILocalize[] localizeComponents = GetComponentsInChildren<UILocalize>(true);
		
		foreach(UILocalize localizeComponent in localizeComponents)
		{
			localizeComponent.Localize();
		}
		
		Time.timeScale = 0;
	}
	
	void SetInfo(PopupDescriptionInfo p_info)
	{
		// The labels receive IDs here, and the UILocalize pass in Show runs after this.
		Title.text = p_info.TitleID;
		Description.text = p_info.DescriptionID;
		Damage.text = p_info.DamageID;
		Range.text = p_info.RangeID;
		AttackSpeed.text = p_info.AttackSpeedID;
		Cooldown.text = p_info.CooldownID;
		Icon.spriteName = p_info.spriteName;
		// label
		CooldownHealthLabel.text = p_info.IsCooldownField ? CooldownFieldID : HealthFieldID;

		// Bosses hide both the cooldown heading and its value.
		if (p_info.IsBoss)
		{
			CooldownHealthLabel.gameObject.SetActive(false);
			Cooldown.gameObject.SetActive(false);
		}
	}
	
	void ClosePopup()
	{
		PopupManager.Instance.ClosePopup(false);
		Time.timeScale = 1;
	}
}
