/*
 * Each frame, this measures how far the object moved since the last frame, in local or world
 * space. It projects that movement onto the camera's right axis and flips the child exSprite
 * horizontally so the sprite faces the way it travels. Start must run before Update, because it
 * stores the starting position and finds the sprite.
 */
using UnityEngine;

public class FlipSpriteByMovement : MonoBehaviour {
	
	public Camera MainCamera;
	
	public MovementSpaces MovementSpace;
	
	public DefaultOrientations DefaultOrientation;
	
	private Vector3 m_lastPos;
	
	private exSprite m_sprite;
	
	private bool m_started = false;
	
	public enum DefaultOrientations
	{
		Right,
		Left
	}
	
	public enum MovementSpaces
	{
		Local,
		Global		
	}
	
	void Start ()
	{
		if(MainCamera == null)
		{
			MainCamera = Camera.main;
		}
		
		if(MovementSpace == MovementSpaces.Local)
		{
			m_lastPos = transform.localPosition;
		}
		else
		{
			m_lastPos = transform.position;
		}
		
		m_sprite = GetComponentInChildren<exSprite>();
		
		m_started = true;
	}
	
	private bool m_firstFlip = true;
	
	void Update ()
	{
		Vector3 movement;
		
		if(MovementSpace == MovementSpaces.Local)
		{
			movement = transform.localPosition - m_lastPos;
			m_lastPos = transform.localPosition;
		}
		else
		{
			movement = transform.position - m_lastPos;
			m_lastPos = transform.position;
		}
		
		// The dot product gives the movement along the screen's horizontal. For example, a
		// movement of (0.01,0,0) with the camera's right at (1,0,0) gives 0.01, which counts as
		// rightward.
		float move = Vector3.Dot (movement, MainCamera.transform.right);
		
		if(DefaultOrientation == DefaultOrientations.Left)
		{
			// For art drawn facing left, the sign is negated so the same rule works: moving left
			// then counts as positive and needs no flip.
			move *= -1;
		}
		
		bool needsFlip = false;
		if(move < 0.0f)
		{
			needsFlip = true;
		}		    
		
		// The 0.002 dead zone stops jitter or standing still from toggling the sprite. It flips
		// only when the wanted state differs from the current one, so HFlip runs once per change
		// of direction.
		if (Mathf.Abs(move) >= 0.002f && needsFlip != m_sprite.isHFlipped) {
			m_sprite.HFlip();
		}
	}
}
