/*
 * Moves this object along its path each frame. It adds the Character's buffed speed times the
 * frame time to AnchorToPath.PathPosition, and clamps the result to the route length outside
 * tutorial levels.
 */
using UnityEngine;


[RequireComponent(typeof(AnchorToPath))]
public class MoveAlongPath : MonoBehaviour
{
    AnchorToPath m_anchor;
    Character m_target;
    Character Target
    {
        get
        {
            // The Character is looked up on first use and then cached.
            if (m_target == null)
                m_target = GetComponent<Character>();
            return m_target;
        }
    }

    public float Speed = 1.0f;
    // Use this for initialization
    void Awake ()
    {
        m_anchor = GetComponent<AnchorToPath>();
    }
    void Update()
    {
        // Overwritten every frame, so the inspector value only matters before the first Update.
        Speed = Target.BuffedSpeed;
        m_anchor.PathPosition += Speed * Time.deltaTime;
        // In tutorial levels PathPosition can grow past PathLength, but AnchorToPath still places
        // the object no further than the route's end.
        if (!GameController.Instance.IsTutorialLevel)
            m_anchor.PathPosition = Mathf.Clamp(m_anchor.PathPosition, 0, m_anchor.PathLength);
    }

    public bool GetIsInHiddenPath()
    {
        if (m_anchor != null)
            return m_anchor.AnchoredInHiddenPath;

        return false;
    }
}
