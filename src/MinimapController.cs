using UnityEngine;

/// <summary>
/// The minimap and its tower markers.
/// </summary>
public class MinimapController : MonoBehaviour
{
    public void ChangeTower(Tower p_tower)
    {
        throw new System.NotImplementedException();
    }
}
