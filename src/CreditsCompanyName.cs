/*
 * Writes a company name, upper-cased, into the label of a credits heading.
 */
using System;
using UnityEngine;

public class CreditsCompanyName : MonoBehaviour 
{
    public UILabel CompanyNameLabel;

    // SetText
    public void SetText(string p_companyName)
    {
        CompanyNameLabel.text = p_companyName.ToUpper();
    }
}
