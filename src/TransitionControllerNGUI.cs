/*
 * This fades a full-screen UISprite. FadeIn starts opaque and fades to clear, then hides the
 * sprite; FadeOut starts clear and ends opaque. Each fade runs as a coroutine on the static
 * instance, which is the one set by the latest Awake. State and IsFading are static, so other code
 * can poll IsFadeInFinished or IsFadeOutFinished after starting a fade.
 */
using System.Collections;
using UnityEngine;

public class TransitionControllerNGUI : MonoBehaviour {
	public enum FadeType
	{
		None,
		FadeIn,
		FadeOut,
	}
	
	public static TransitionControllerNGUI instance;
	
	private Color m_fadeColor = Color.black;
	
	private static FadeType m_fadeState = FadeType.None;
	private static FadeType m_lastFadeState = FadeType.None;
	
	public static bool IsFading = false;
	
	public float FadeSpeed = 1.0f;
	
	private UISprite m_sprite;
	
	void Awake ()
	{
		m_sprite = this.GetComponent<UISprite>();
		if(!m_sprite)
		{
			// Without a UISprite on the same object, the component removes itself.
			Destroy(this);
		}
		
		// Static fields keep their values across scene loads, so each Awake resets the fade state.
		m_lastFadeState = m_fadeState = FadeType.None;
		
		instance = this;
	}
	
	private IEnumerator DoFade(FadeType type)
	{
		m_fadeState = type;
		
		m_lastFadeState = type;
		
		// FadeIn starts at alpha 1 and lowers it; FadeOut starts at 0 and raises it.
		if(m_fadeState == FadeType.FadeIn)
		{
			m_sprite.alpha = 1.0f;
		}
		else
		{
			m_sprite.alpha = 0.0f;
		}
		
		IsFading = true;
		
		m_sprite.enabled = true;
		
		while (m_fadeState != FadeType.None)
		{
			if (m_fadeState == FadeType.FadeIn)
			{
				// With FadeSpeed 1 at 60 frames per second, alpha falls by about 0.0167 per frame,
				// so a fade lasts about one second; FadeSpeed 2 halves that.
				m_sprite.alpha -= (FadeSpeed * Time.deltaTime);
				
				if (m_sprite.alpha <= 0.0f)
				{
					m_fadeState = FadeType.None;
					// After a fade in, the sprite is disabled so it no longer covers the screen.
					// After a fade out, it stays enabled and opaque.
					m_sprite.enabled = false;
				}
			}
			else
			{
				m_sprite.alpha += (FadeSpeed * Time.deltaTime);
				
				if (m_sprite.alpha >= 1.0f)
				{
					m_fadeState = FadeType.None;
				}
			}
			yield return null;
		}
		
		IsFading = false;
	}
	
	public static void FadeIn()
	{
		if(instance)
		{
			// A fade still running would step the shared alpha too.
			instance.StopAllCoroutines();
			instance.StartCoroutine(instance.DoFade(FadeType.FadeIn));
		}
	}
	
	public static void FadeOut()
	{
		instance.StopAllCoroutines();
		instance.StartCoroutine(instance.DoFade(FadeType.FadeOut));
		
	}
	
	/// <summary>
	/// Returns true once the FadeIn has finished
	/// </summary>
	public static bool IsFadeInFinished()
	{
		// Because this checks the last fade type, it stays true after a fade in until another fade
		// starts.
		return (!IsFading && 
			m_fadeState == FadeType.None &&
				m_lastFadeState == FadeType.FadeIn); 
	}
	
	/// <summary>
	/// Returns true once the FadeOut has finished
	/// </summary>
	public static bool IsFadeOutFinished()
	{
		return (!IsFading && 
			m_fadeState == FadeType.None &&
				m_lastFadeState == FadeType.FadeOut); 
	}
}
