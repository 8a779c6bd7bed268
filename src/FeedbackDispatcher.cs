using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named feedbacks that an object plays: a Master Audio sound and, where set, a particle system.
/// Unknown names do nothing, so callers may trigger it freely.
/// </summary>
public class FeedbackDispatcher : MonoBehaviour
{
    [System.Serializable]
    public class Feedback
    {
        public string Name;
        public string SoundName;
        public ParticleSystem Particles;
    }

    public List<Feedback> Feedbacks = new List<Feedback>();

    public void Play(string p_feedbackName)
    {
        Feedback feedback = Feedbacks.Find(f => f.Name == p_feedbackName);
        if (feedback == null) return;

        if (!string.IsNullOrEmpty(feedback.SoundName))
            MasterAudio.PlaySound(feedback.SoundName);
        if (feedback.Particles != null)
            feedback.Particles.Play(true);
    }

    /// <summary>
    /// Stops every sound of this object's feedbacks.
    /// </summary>
    public void StopSounds()
    {
        foreach (Feedback feedback in Feedbacks)
            if (!string.IsNullOrEmpty(feedback.SoundName))
                MasterAudio.StopAllOfSound(feedback.SoundName);
    }
}
