using UnityEngine;

/// <summary>
/// The tutorials of the first levels; each one is shown until the profile marks it done.
/// </summary>
public class TutorialController : MonoBehaviour
{
    /// <summary>
    /// Makes every tutorial show again.
    /// </summary>
    public static void ResetTutorials()
    {
        if (GameProfileController.Instance == null) return;

        GameProfileController.Instance.Data.ResetTutorial();
        GameProfileController.Instance.SaveProfile();
    }
}
