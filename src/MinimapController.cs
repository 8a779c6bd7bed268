using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The minimap: a marker per tower slot that follows the slot's tower.
/// </summary>
public class MinimapController : MonoBehaviour
{
    [System.Serializable]
    public class Marker
    {
        public Tower Tower;
        public Transform Icon;
    }

    public List<Marker> Markers = new List<Marker>();

    void LateUpdate()
    {
        foreach (Marker l_marker in Markers)
        {
            if (l_marker.Tower != null)
            {
                l_marker.Icon.position = l_marker.Tower.transform.position;
            }
        }
    }

    /// <summary>
    /// The marker of the slot where the tower stands now follows it.
    /// </summary>
    public void ChangeTower(Tower p_tower)
    {
        Marker l_nearest = null;
        float l_distance = float.MaxValue;
        foreach (Marker l_marker in Markers)
        {
            float l_current = Vector3.Distance(l_marker.Icon.position, p_tower.transform.position);
            if (l_current < l_distance)
            {
                l_nearest = l_marker;
                l_distance = l_current;
            }
        }

        if (l_nearest != null)
        {
            l_nearest.Tower = p_tower;
        }
    }
}
