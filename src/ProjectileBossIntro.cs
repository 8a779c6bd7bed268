using UnityEngine;

/// <summary>
/// Marks a projectile of the boss intro: it waits, disabled, until the intro ends and switches
/// it on.
/// </summary>
public class ProjectileBossIntro : MonoBehaviour
{
}
