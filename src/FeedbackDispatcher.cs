using UnityEngine;

/// <summary>
/// Named feedbacks (a sound and, where set, particles) that an object plays.
/// </summary>
public class FeedbackDispatcher : MonoBehaviour
{
    public void PF(string p_feedbackName)
    {
        throw new System.NotImplementedException();
    }

    public void Play(string p_feedbackName)
    {
        throw new System.NotImplementedException();
    }
}
