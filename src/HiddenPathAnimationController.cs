/*
 * Holds a single registered instance with a list of hole transforms. The static ActivateHoleNear
 * finds the hole nearest a position and plays its "hole_action" animation.
 */
using UnityEngine;

public class HiddenPathAnimationController : MonoBehaviour
{
    static HiddenPathAnimationController m_instance = null;


    [SerializeField]
    Transform[] LevelHoles;

    void Awake()
    {
        // A second instance removes only this component, and the first instance stays registered.
        if (m_instance != null)
            Destroy(this);
        else
            m_instance = this;
    }

    void OnDestroy()
    {
        // Only the registered instance clears the static reference.
        if (m_instance == this)
            m_instance = null;
    }

    public static void ActivateHoleNear(Vector3 p_position)
    {
        // Does nothing when no instance is registered or the hole list is empty.
        if (m_instance == null || m_instance.LevelHoles.Length <= 0)
            return;

        Transform nearestHole = m_instance.LevelHoles[0];
        float dist = Vector3.Distance(nearestHole.position, p_position);
        // Linear scan by distance. On a tie the earlier hole is kept.
        for (int i = 1; i < m_instance.LevelHoles.Length; i++)
        {
            Transform currentHole = m_instance.LevelHoles[i];
            float currentDist = Vector3.Distance(currentHole.position, p_position);
            if (currentDist < dist)
            {
                nearestHole = currentHole;
                dist = currentDist;
            }
        }

        // The nearest hole needs an Animation component with a clip named "hole_action".
        nearestHole.animation.Play("hole_action");
    }
}
