/*
 * Switches the cursor to CursorTexture while the pointer is over this object's collider, and back
 * to the system default on exit.
 */
using UnityEngine;

public class CustomMouseCursor : MonoBehaviour {

	public Texture2D CursorTexture;
	private CursorMode m_cursorMode = CursorMode.Auto;
	private Vector2 m_hotSpot = Vector2.zero;


	void OnMouseEnter()
	{
		Cursor.SetCursor(CursorTexture, m_hotSpot, m_cursorMode);
	}

	void OnMouseExit()
	{
		Cursor.SetCursor(null, Vector2.zero, m_cursorMode);
	}
}
