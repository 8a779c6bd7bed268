/*
 * Cycles a child sprite animation through the configured clips on each Space press, and logs input
 * callbacks. Awake caches the UISpriteAnimation once, so Update relies on one being present among
 * the children.
 */
using UnityEngine;

[System.Serializable]
public class AnimationSprite {
	public string m_AnimationPrefix;
	public string m_Name = "Idle";
	public int m_FrameRate = 30;
}

public class InputTest : MonoBehaviour {

	/************************************************************************/	
	/* Animation Sprite Trial                                               */
	/************************************************************************/
	public AnimationSprite[] m_Animations;
	/// <summary>
	/// Starts at 0, but the first Space press applies index 1; with three entries, successive
	/// presses apply 1, 2, 0.
	/// </summary>
	private int currentAnimation = 0;
	
	private UISpriteAnimation _spriteAnimation;
		
	private void Awake () 
	{
        _spriteAnimation = GetComponentInChildren<UISpriteAnimation>();
	}

	public void Update () 
	{
		if ( Input.GetKeyDown(KeyCode.Space) )
		{
			currentAnimation++;
			
			// Wraps back to the first entry once the index passes the end.
			if ( currentAnimation >= m_Animations.GetLength(0) )
			{
				currentAnimation = 0;
			}
			
			_spriteAnimation.namePrefix = m_Animations[currentAnimation].m_AnimationPrefix;
			_spriteAnimation.framesPerSecond = m_Animations[currentAnimation].m_FrameRate;
		}
	}
	
    public void OnInput(string name)
    {
        Debug.Log( "Input " + gameObject.name + ": " + name );
    }
    
    public void OnClick()
    {
        Debug.Log( "Input " + gameObject.name + ": " + name );
    }


}
