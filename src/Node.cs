/*
 * A path point parented under a Section. Its Owner is the parent's Section, and its width is the
 * diameter of its SphereCollider, which is added when missing.
 */
using UnityEngine;

public class Node : MonoBehaviour
{
    public Section Owner
    {
        get
        {
            return transform.parent != null ? transform.parent.GetComponent<Section>() : null;
        }
    }

    SphereCollider m_collider;
    public float Width
    {
        get
        {
            if (m_collider == null)
                m_collider = GetComponent<SphereCollider>();
            if (m_collider == null)
                m_collider = gameObject.AddComponent<SphereCollider>();

            // Diameter, so a radius of 0.5 gives a width of 1.
            return 2.0f * m_collider.radius;
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan * 0.7f;
        // The wire sphere shows the node's half-width around its position.
        Gizmos.DrawWireSphere(transform.position, Width / 2.0f);
        Gizmos.DrawSphere(transform.position, 0.15f);
    }
}
