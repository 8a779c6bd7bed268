using UnityEngine;

/// <summary>
/// A projectile flying from where it stands to its target at Speed, destroyed on arrival.
/// </summary>
public class Projectile : MonoBehaviour
{
    public Transform Target;
    public float Speed = 10f;

    void Update()
    {
        if (Target == null)
        {
            return;
        }

        transform.position = Vector3.MoveTowards(transform.position, Target.position, Speed * Time.deltaTime);
        if (transform.position == Target.position)
        {
            Destroy(gameObject);
        }
    }
}
