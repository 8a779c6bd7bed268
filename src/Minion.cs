/*
 * Keeps a Character reference, taking the one on this object in Start when none was assigned in
 * the inspector.
 */
using UnityEngine;

public class Minion : MonoBehaviour {
    public Character _currentCharacter;

    private void Start () {
        if (_currentCharacter == null) {
            _currentCharacter = transform.GetComponent<Character>();
        }
    }
    
    private void Update () {
        if (_currentCharacter &&
            _currentCharacter.GetCurrentState() == _currentCharacter.StateIdle) {
            
        }
    }

    Character GetNearestCharacter() {
        return null;
    }
}
