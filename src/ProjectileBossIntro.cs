using UnityEngine;

/// <summary>
/// A projectile of the boss intro, switched on after the intro.
/// </summary>
public class ProjectileBossIntro : MonoBehaviour
{
}
