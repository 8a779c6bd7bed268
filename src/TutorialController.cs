using UnityEngine;

/// <summary>
/// The tutorials of the first levels.
/// </summary>
public class TutorialController : MonoBehaviour
{
    public static void ResetTutorials()
    {
        throw new System.NotImplementedException();
    }
}
