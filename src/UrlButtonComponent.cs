using UnityEngine;

/// <summary>
/// Opens web pages (store, legal) for buttons.
/// </summary>
public class UrlButtonComponent : MonoBehaviour
{
    public static void OpenURL(string p_url)
    {
        Application.OpenURL(p_url);
    }
}
