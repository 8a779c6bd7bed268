/*
 * Builds the scrolling credits in Awake. For each company it lays out a heading and then its role
 * entries, moving a running y position downward as it goes. Update scrolls the root by TextSpeed
 * per second and closes the popup once the whole list has scrolled past. The speed buttons change
 * TextSpeed in steps of 100 and show it as a multiplier.
 */
using System;
using UnityEngine;

public class CreditsController : MonoBehaviour 
{
    [Serializable]
    public class RoleData
    {
        public string Role;
        public string[] Names;
    }

    [Serializable]
    public class CompanyData
    {
        public string CompanyName;
        public RoleData[] Roles;
    }

    public CreditsItem CreditItem;
    public CreditsCompanyName CompanyName;

    private Vector3 m_currentPosition;
    private float m_currentY;

    public float TextSpeed;

    public UILabel TextSpeedLabel;

	public CompanyData[] CompaniesList;
    
    private float m_posY;
    private bool m_ready;

    // Awake
    private void Awake()
    {
        transform.localPosition = new Vector3(0.0f, -1200.0f, -1.0f);

        // m_currentY is the running layout cursor. After Awake it holds the lowest y used, and
        // Update uses it to decide when to close.
        m_currentY = -290.0f;

        m_currentPosition = new Vector3(0.0f, m_currentY, -20.0f);

        foreach (CompanyData company in CompaniesList)
        {
            CreditsCompanyName companyname = Instantiate(CompanyName) as CreditsCompanyName;
	        companyname.transform.parent = transform;
	        companyname.transform.localPosition = m_currentPosition;
			companyname.SetText(company.CompanyName);

            // With one company and one role listing two names, the heading sits at -290 and the
            // role at -530, and the cursor ends at -530 - (190 + 150) = -870.
            m_currentY -= 240.0f;
	        m_currentPosition.y =  m_currentY;

            foreach (RoleData data in company.Roles)
            {
		        CreditsItem creditsitem = Instantiate(CreditItem) as CreditsItem;
		        creditsitem.transform.parent = transform;
		        creditsitem.transform.localPosition = m_currentPosition;
		        creditsitem.SetText(data.Role, data.Names);

                // Each role takes a fixed 190 units plus 75 for each name, so longer name lists
                // push the next entry further down.
                m_currentY -= 190.0f + 75.0f*data.Names.Length;
                m_currentPosition.y =  m_currentY;
            }
        }

        m_ready = true;
    }

    // Update
    void Update () 
    {
        // m_posY starts at the field default of zero, and with a TextSpeed of zero the list does
        // not move.
        m_posY += TextSpeed * Time.deltaTime;
        transform.localPosition = new Vector3(0.0f, m_posY, -1.0f);

        // The close threshold is the layout height plus 1600. With a cursor at -870, the popup
        // closes once m_posY passes 2470.
        if(m_ready && m_posY > -m_currentY + 1600.0f)
        {
            PopupManager.Instance.ClosePopup(false);
            // Closes once: a close tween keeps the popup for a while.
            m_ready = false;
        }
    }

    // SkipClick
    private void SkipClick()
    {
        PopupManager.Instance.ClosePopup(false);
    }

    // SpeedUp
    private void SpeedUp()
    {
        // Starting from a multiple of 100, the speed tops out at 900. For example, 300 shows as
        // "3x".
        if(TextSpeed < 900.0f)
        {
            TextSpeed += 100.0f;
        }

        TextSpeedLabel.text = (TextSpeed/100.0f) + "x";
    }

    // SpeedDown
    private void SpeedDown()
    {
        if(TextSpeed > 0.0f)
        {
            TextSpeed -= 100.0f;
        }
        
        // Whenever the speed is at or below zero, the label shows "0x" rather than the computed
        // value.
        if(TextSpeed > 0.0f)
        {
            TextSpeedLabel.text = (TextSpeed/100.0f) + "x";
        }
        else
        {
            TextSpeedLabel.text = "0x";
        }
    }

}
