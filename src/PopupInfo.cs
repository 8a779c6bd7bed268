/*
 * This is a plain data object describing one popup: its type, texts, and a function name plus
 * target for each button. PopupControl.SetInfo reads it. The parameterless constructor leaves
 * every button field null, so PopupControl's own fallbacks decide the wiring. The typed
 * constructor wires button one, button two and the close button to PopupManager's handlers by
 * name. Button three is never set by either constructor.
 */
using UnityEngine;

public class PopupInfo {

	public PopupManager.PopupType Type;
	
	public string Title = "Title";

	public string Message = "Description";
	
	public bool PlayAnimations = true;
	
	public GameObject ButtonOneTarget;
	
	public GameObject ButtonTwoTarget;
	
	public GameObject ButtonThreeTarget;
	
	public GameObject ButtonCloseTarget;
	
	public string ButtonOneFunctionToInvoke;
	
	public string ButtonTwoFunctionToInvoke;
	
	public string ButtonThreeFunctionToInvoke;
	
	public string ButtonCloseFunctionToInvoke;
	
	public UITweener[] Tweens;
	
	/// <summary>
	/// Unlike the field initializer, this constructor sets PlayAnimations to false.
	/// </summary>
	public PopupInfo()
	{
		Type = PopupManager.PopupType.CONFIRMATION;
		Title = "Title";
		Message = "Description";
		PlayAnimations = false;
	}
	
	public PopupInfo(PopupManager.PopupType p_type, string p_title, string p_message)
	{
		Type = p_type;
		Title = p_title;
		Message = p_message;
		
		// Reading PopupManager.Instance here creates a persistent PopupManager object if the scene
		// has none.
		ButtonOneTarget = PopupManager.Instance.gameObject;
		ButtonTwoTarget = PopupManager.Instance.gameObject;
		ButtonCloseTarget = PopupManager.Instance.gameObject;
		
		ButtonOneFunctionToInvoke = "PopupConfirmed";
		ButtonTwoFunctionToInvoke = "PopupNotConfirmed";
		ButtonCloseFunctionToInvoke = "ClosePopup";
	}
	
	public void SetTexts(string p_title, string p_message)
	{
		Title = p_title;
		Message = p_message;		
	}
	
	public void SetButtonOne(string p_functionToCall, GameObject p_target)
	{
		ButtonOneFunctionToInvoke = p_functionToCall;
		ButtonOneTarget = p_target;
	}
	
	public void SetButtonTwo(string p_functionToCall, GameObject p_target)
	{
		ButtonTwoFunctionToInvoke = p_functionToCall;
		ButtonTwoTarget = p_target;
	}
	
	public void SetButtonClose(string p_functionToCall, GameObject p_target)
	{
		ButtonCloseFunctionToInvoke = p_functionToCall;
		ButtonCloseTarget = p_target;
	}
}
