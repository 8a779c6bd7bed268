/*
 * Holds a single double inside a serializable class, so it is passed by reference.
 */
using UnityEngine;

[System.Serializable]
public class EncapsulatedDouble {
	public double Value;
}
