using UnityEngine;

/// <summary>
/// Opens web pages for buttons.
/// </summary>
public class UrlButtonComponent : MonoBehaviour
{
    public static void OpenURL(string p_url)
    {
        throw new System.NotImplementedException();
    }
}
