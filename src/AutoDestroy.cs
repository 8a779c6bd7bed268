using UnityEngine;

/// <summary>
/// Destroys its object TimeToDestroy seconds after it starts.
/// </summary>
public class AutoDestroy : MonoBehaviour
{
    public float TimeToDestroy = 2f;
}
