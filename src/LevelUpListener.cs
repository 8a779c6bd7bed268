/*
 * Spawns the assigned prefab under this object for each LevelUp event with at least one parameter,
 * registering for the event in Start.
 */
using UnityEngine;

public class LevelUpListener : MonoBehaviour {
    public GameObject LevelUpPrefab;

    void Start() {
        GameEventController.RegisterForEvent(gameObject, GameEventType.LevelUp, "EventLevelUp");
    }


    void EventLevelUp(object[] p_params) {
        if (p_params == null || p_params.Length < 1) {
            // Invalid event
            return;
        }

        if (LevelUpPrefab) {
            GameObject shineGo      = Instantiate(LevelUpPrefab) as GameObject;
            // Restored after reparenting, so the prefab's own position becomes an offset from this
            // object.
            Vector3 localPosition   = shineGo.transform.localPosition;
            shineGo.transform.parent = transform;
            shineGo.transform.localPosition = localPosition;
            shineGo.transform.localScale    = Vector3.one;
        }
    }
}
