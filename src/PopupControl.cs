/*
 * This component sits on a popup prefab. It puts a title and message into NGUI labels and wires a
 * close button and up to three other buttons through UIButtonMessage, which sends a function name
 * to a target object. PopupManager calls SetInfo after it creates the window. SetInfo fills the
 * labels from a PopupInfo and routes each button. When no target is given, the close button falls
 * back to this popup's ClosePopup, and buttons one and two fall back to PopupManager's confirm and
 * not-confirm handlers. Tweens plays opening or reversed closing animations.
 */
using UnityEngine;

public class PopupControl : MonoBehaviour {

	public PopupManager.PopupType Type;
	
	public string Title = "Title";

	public string Message = "Description";
	
	public UILabel TitleLabel;
	
	public UILabel MessageLabel;
	
	public GameObject CloseButton;
	
	public GameObject Button1;
	
	public GameObject Button2;
	
	public GameObject Button3;
	
	public bool PlayAnimations = true;
	
	public UITweener[] Tweens;
	
	public PopupControl(string p_title, string p_message)
	{
		Title = p_title;
		Message = p_message;
	}
	
	/// <summary>
	/// This stores the texts and pushes them to whichever labels are assigned; a label that is not
	/// set is skipped.
	/// </summary>
	public void SetTexts(string p_title, string p_message)
	{
		Title = p_title;
		Message = p_message;
		
		if(TitleLabel)
		{
			TitleLabel.text = Title;
		}
		
		if(MessageLabel)
		{
			MessageLabel.text = Message;
		}
	}
	
	// Use this for initialization
	void Awake () {
	
		
	}
	
	public void PlayTweens(bool p_playForward = true)
	{
		foreach (UITweener tween in Tweens) {
			tween.Play(p_playForward);
		}
	}

	/// <summary>
	/// The labels are written straight from popupInfo, so the Title and Message fields of this
	/// component are left unchanged here.
	/// </summary>
	public void SetInfo(PopupInfo popupInfo)
	{
		if(TitleLabel)
		{
			TitleLabel.text = popupInfo.Title;
		}
		
		if(MessageLabel)
		{
			MessageLabel.text = popupInfo.Message;
		}
		
		if(CloseButton != null)
		{
			// An empty close function name makes SetCloseButton fall back to ClosePopup on this
			// popup.
			if(string.IsNullOrEmpty(popupInfo.ButtonCloseFunctionToInvoke))
			{
				SetCloseButton(null, null);
			}
			else
			{
				SetCloseButton(popupInfo.ButtonCloseFunctionToInvoke, popupInfo.ButtonCloseTarget);
			}
		}
		
		SetButtonOne(popupInfo.ButtonOneFunctionToInvoke, popupInfo.ButtonOneTarget);
		
		SetButtonTwo(popupInfo.ButtonTwoFunctionToInvoke, popupInfo.ButtonTwoTarget);
		
		SetButtonThree(popupInfo.ButtonThreeFunctionToInvoke, popupInfo.ButtonThreeTarget);
		
		// A confirmation popup whose button one has a target but button two has none moves Button1
		// to x = 0, centring it.
		if(popupInfo.Type == PopupManager.PopupType.CONFIRMATION)
		{
			if(popupInfo.ButtonOneTarget != null && popupInfo.ButtonTwoTarget == null)
			{
				Vector3 pos = Button1.transform.localPosition;
				pos.x = 0;
				Button1.transform.localPosition = pos;
				
			}
		}
	}
	
	public void SetCloseButton(string p_functionName = null, GameObject p_target = null)
	{
		if(CloseButton != null)
		{
			// This reuses an existing UIButtonMessage or adds one, so calling it again does not
			// stack components.
			UIButtonMessage message = CloseButton.GetComponent<UIButtonMessage>();
			
			if(message == null)
			{
				message = CloseButton.AddComponent<UIButtonMessage>();
			}			
			
			if(string.IsNullOrEmpty(p_functionName))
			{
				SetButton(message, "ClosePopup", gameObject);
			}
			else
			{
				SetButton(message, p_functionName, p_target);
			}
		}
	}
	
	public void SetButtonOne(string p_functionName = null, GameObject p_target = null)
	{		
		if(Button1)
		{
			UIButtonMessage message = Button1.transform.GetComponent<UIButtonMessage>();
			
			if(message == null)
			{
				message = Button1.AddComponent<UIButtonMessage>();
			}
			
			// Without a target, p_functionName is ignored and the button sends PopupConfirmed to
			// the PopupManager object.
			if(p_target)
			{
				SetButton(message, p_functionName, p_target);
			}
			else
			{
				SetButton(message, "PopupConfirmed", PopupManager.Instance.gameObject);
			}
		}
	}
	
	public void SetButtonTwo(string p_functionName = null, GameObject p_target = null)
	{		
		if(Button2)
		{
			UIButtonMessage message = Button2.transform.GetComponent<UIButtonMessage>();
			
			if(message == null)
			{
				message = Button2.AddComponent<UIButtonMessage>();
			}
			
			if(p_target)
			{
				SetButton(message, p_functionName, p_target);
			}
			else
			{
				SetButton(message, "PopupNotConfirmed", PopupManager.Instance.gameObject);
			}
		}
	}
	
	public void SetButtonThree(string p_functionName, GameObject p_target = null)
	{
		if(Button3)
		{
			UIButtonMessage message = Button3.transform.GetComponent<UIButtonMessage>();
			
			if(message == null)
			{
				message = Button3.AddComponent<UIButtonMessage>();
			}
			
			// Button three has no fallback, so a null target leaves its earlier wiring in place.
			SetButton(message, p_functionName, p_target);
		}
	}
	
	private void SetButton(UIButtonMessage p_button, string p_functionInvoked, GameObject p_target)
	{
		// If either the target or the button is null, nothing is changed, and any earlier function
		// name and target stay.
		if(p_target != null && p_button != null)
		{
			p_button.functionName = p_functionInvoked;
			p_button.target = p_target;
		}
	}
	
	public void ClosePopup()
	{
		PopupManager.Instance.ClosePopup();
	}
	
	public void CloseByTween(GameObject p_target = null)
	{
		// Tweens must hold at least one element. Only the first tween is reversed, and when it
		// finishes it sends DestroyCurrentPopup to p_target, or to this popup if none was given.
		UITweener tween = Tweens[0];
		
		if(tween)
		{
			tween.Play(false);
			tween.eventReceiver = p_target == null ? gameObject : p_target;
			tween.callWhenFinished = "DestroyCurrentPopup";
		}
	}
	
	
}
