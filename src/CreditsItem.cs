/*
 * Fills one credits entry. The role label gets the localized string for "credits_" plus the role,
 * or stays blank, and the names label lists every name upper-cased, one per line.
 */
using System;
using UnityEngine;

public class CreditsItem : MonoBehaviour 
{
    public UILabel Role;
    public UILabel Names;

    // SetText
    public void SetText(string p_role, string[] p_names)
    {
        if(p_role == string.Empty)
        {
            Role.text = string.Empty;
        }
        else
        {
            Role.text = Localization.Localize("credits_" + p_role);
        }

        string namesString = string.Empty;

		Names.text = string.Empty;

        foreach (string name in p_names)
        {
            namesString = namesString + name + "\n";
        }

        Names.text = namesString.ToUpper();
    }
}
