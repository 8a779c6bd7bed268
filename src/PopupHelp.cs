/*
 * Pages through help content. m_currentPage is zero-based and picks both the sprite name and the
 * localization key, while the label shows it one-based. The arrows are disabled at the first and
 * last page, so through the buttons the page stays within 0 to m_totalPages - 1.
 */
using UnityEngine;

public class PopupHelp : MonoBehaviour
{
	[SerializeField]
	private int m_currentPage;
	
	[SerializeField]
	private int m_totalPages;
	
	[SerializeField]
	private UILabel m_pagesLabel;
	
	[SerializeField]
	private UISprite m_image;
	
	[SerializeField]
	private UILabel m_text;
	
	[SerializeField]
	private UIImageButton m_nextBtn;
	
	[SerializeField]
	private UIImageButton m_prevBtn;
	
	// Use this for initialization
	void Start () 
	{
		UpdateInfo();
	}
	
	private void NextHandler()
	{
		m_currentPage++;
		UpdateInfo();
	}
	
	private void PrevHandler()
	{
		m_currentPage--;
		UpdateInfo();
	}
	
	private void UpdateInfo()
	{
		m_image.spriteName = m_currentPage.ToString();
		m_text.text = Localization.Localize("help_" + m_currentPage);
		// Example: page 2 of 5 shows sprite "2", key help_2 and label 3/5.
		m_pagesLabel.text = (m_currentPage + 1) + "/" + m_totalPages;
		
		this.m_prevBtn.isEnabled = true;
		this.m_nextBtn.isEnabled = true;
		
		if(m_currentPage <= 0)
		{
			this.m_prevBtn.isEnabled = false;
		}
		if(m_currentPage >= m_totalPages-1)
		{
			this.m_nextBtn.isEnabled = false;
		}
	}

	private void CloseHelp()
	{
		PopupManager.Instance.ClosePopup( false );
	}
}
