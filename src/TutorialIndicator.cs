/*
 * This holds four tutorial hand sprites. Show activates the one matching the type, and None
 * matches no case and does nothing. Show never deactivates the others, so Hide, which turns all
 * four off, is needed first when only one should be visible.
 */
using UnityEngine;

public class TutorialIndicator : MonoBehaviour {
	
	public enum AnimationType
	{
		None,
		Pinch,
		Slide,
		Tap,
		TapWorldPosition
	};
	
	[SerializeField]
	private UISprite m_pinch;
	
	[SerializeField]
	private UISprite m_slide;
	
	[SerializeField]
	private UISprite m_taping;
	
	[SerializeField]
	private UISprite m_tapingWorldPosition;

	[SerializeField]
	private UIAnchor m_Anchor;

	public TutorialIndicator ()
	{
	}

	/// <summary>
	/// This rewinds both the sprite animation and the position tween on the slide sprite, so that
	/// object must carry a UISpriteAnimation and a TweenPosition.
	/// </summary>
	private void ResetSlideHand()
	{		
		m_slide.GetComponent<UISpriteAnimation>().Reset();
		m_slide.GetComponent<TweenPosition>().Reset();
	}
	
	public void Show(AnimationType p_type, bool p_isUIAnchored, Vector2 p_relativeOffset)
	{
		switch (p_type)
		{
		case AnimationType.Pinch:
			m_pinch.gameObject.SetActive(true);
			break;

		case AnimationType.Slide:
			m_slide.gameObject.SetActive(true);
			break;
		
		case AnimationType.Tap:
			m_taping.gameObject.SetActive(true);
			break;
			
		case AnimationType.TapWorldPosition:
			m_tapingWorldPosition.gameObject.SetActive(true);
			break;
		}
	}
	
	public void Hide()
	{
		m_pinch.gameObject.SetActive(false);
		m_slide.gameObject.SetActive(false);
		m_taping.gameObject.SetActive(false);
		m_tapingWorldPosition.gameObject.SetActive(false);
	}
}
