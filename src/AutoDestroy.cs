using UnityEngine;

/// <summary>
/// Destroys its object TimeToDestroy seconds after it starts; the default suits a repair effect.
/// </summary>
public class AutoDestroy : MonoBehaviour
{
    public float TimeToDestroy = 2f;

    void Start()
    {
        Destroy(gameObject, TimeToDestroy);
    }
}
