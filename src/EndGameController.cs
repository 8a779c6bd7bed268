/*
 * Ends a match once the game reports a win or a loss. Update polls GameController each frame and
 * latches the first Win or Lose, recording which one in _gameWin. StartEndGame then aims the
 * camera at the base that fell, freezes and hides the other characters, towers and UI, and starts
 * the EndGame coroutine. EndGame waits for that base's clip, shows the victory or defeat text for
 * two seconds, then opens the result popup. _gameWin must be set before StartEndGame runs, because
 * every later step branches on it.
 */
using UnityEngine;
using System.Collections;

public class EndGameController : MonoBehaviour
{
	public GameObject Hud;
	public GameObject Menu;
	public GameObject Minimap;
	public GameObject VictoryObject;
	public GameObject DefeatObject;
	
	/// <summary>
	/// Latch: once true, Update returns early, so the end sequence starts only once.
	/// </summary>
	private bool _isDisplayingEndGame;
	private GameController Controller;
	
	/// <summary>
	/// Also read by EndGame, ActivateVictoryText and ShowEndGamePopup; a direct StartEndGame call
	/// before any result keeps the default false and runs the loss path.
	/// </summary>
	private bool _gameWin = false;

	void Start ()
	{
		Controller = GameController.Instance;
		_isDisplayingEndGame = false;
	}
	
	void Update ()
	{
		// Controller is assigned only in Start, so if GameController.Instance was null then, this
		// component stays idle for good.
		if (Controller == null || _isDisplayingEndGame)
			return;
		
		if (Controller.CurrentState == GameController.States.Win)
		{
			_isDisplayingEndGame = true;
			_gameWin = true;
		}
		else if (Controller.CurrentState == GameController.States.Lose)
		{
			_isDisplayingEndGame = true;
			_gameWin = false;
		}
		
		if (_isDisplayingEndGame)
			StartEndGame();
	}
	
	public void StartEndGame()
	{
		if(_gameWin)
		{
			// On a win, if the enemy base has a "pivots/camera" child, the minimap camera moves to
			// that point first; either way the camera then follows the enemy base.
			Transform cameraRoot = Controller.EnemyBase.transform.FindChild("pivots/camera");
			if(cameraRoot)
			{
				Controller.CameraController.SetMinimapCameraPosition(cameraRoot.position, true, false);
				Controller.CameraController.SetFollowTarget(Controller.EnemyBase, true);
			}
			else
			{
				Controller.CameraController.SetFollowTarget(Controller.EnemyBase, true);
			}
		}
		else
		{
			Controller.CameraController.SetFollowTarget(Controller.HeroBase, true);
		}
		
		foreach(Character character in Controller.GetAllCharacters())
		{
			// Every character except the current camera target is forced idle and stops updating;
			// non-heroes are also deactivated, while heroes stay visible for now.
			if(character != Controller.CameraController.Target)
			{
				character.ForceIdleState();
				character.CanUpdate = false;
				if (character != null && character.gameObject != null && character.SelfCharacterType != Character.CharacterType.Hero)
				{
					character.gameObject.SetActive(false);
				}
			}
			
			// One HideHero call is queued for each Hero found. After 1.5 s it hides the active
			// hero and repeats the freeze pass on the characters listed at that time.
			if(character.SelfCharacterType.Equals(Character.CharacterType.Hero))
				Invoke("HideHero",1.5f);
		}
		
		// GetComponentsInChildren without includeInactive returns only active towers.
		foreach(Tower t in GameController.Instance.TowersRoot.GetComponentsInChildren<Tower>())
		{
			if(t != null)
				t.gameObject.SetActive(false);
		}
		
		Hud.SetActive(false);
		Menu.SetActive(false);
		Minimap.SetActive(false);
		
		GoalController.Instance.Disable();
		
		// WaitForSeconds inside EndGame uses scaled time, so the sequence advances only while
		// Time.timeScale is above zero.
		StartCoroutine(EndGame());
	}
	
	private void HideHero()
	{
		GameController.Instance.ActiveHero.gameObject.SetActive(false);
		foreach(Character character in Controller.GetAllCharacters())
		{
			if(character != Controller.CameraController.Target)
			{
				character.ForceIdleState();
				character.CanUpdate = false;
				if (character != null && character.gameObject != null && character.SelfCharacterType != Character.CharacterType.Hero)
				{
					character.gameObject.SetActive(false);
				}
			}
		}
	}
	
	IEnumerator EndGame()
	{
		// The wait follows the clip of the base that fell: the enemy base on a win, the hero base
		// on a loss. A Base type waits for its destroyed clip plus 1 s, for example 2.5 s becomes
		// 3.5 s. Any other type waits for its death clip minus 1 s.
		Character endBase = _gameWin ? Controller.EnemyBase : Controller.HeroBase;
		CharacterAnimationController animController = endBase.AnimationController;
		string animName;
		float animDuration;
		
		if(endBase.SelfCharacterType == Character.CharacterType.Base)
		{
			animName = animController.GetAnimationState(CharacterAnimation.CharacterAnimationState.DESTROYED);
			animDuration = animController.GetAnimationLength(animName) + 1f;
		}
		else
		{
			animName = animController.GetAnimationState(CharacterAnimation.CharacterAnimationState.DEATH);
			animDuration = animController.GetAnimationLength(animName) - 1f;
		}
		
		yield return new WaitForSeconds(animDuration);
		
		// Shows the result text for 2 s and hides it before the popup opens.
		ActivateVictoryText();
		yield return new WaitForSeconds(2f);
		ActivateVictoryText(false);
		ShowEndGamePopup();
	}
	
	public void ActivateVictoryText(bool p_show = true)
	{
		// Returns only when both objects are unassigned; otherwise the object for the current
		// result is toggled.
		if(VictoryObject == null && DefeatObject == null)
			return;
		
		if(_gameWin)
			VictoryObject.SetActive(p_show);
		else
			DefeatObject.SetActive(p_show);
	}
	
	public void ShowEndGamePopup()
	{
		// Pauses playlists and silences the enemy base flag and the four tower buses before the
		// result popup appears.
		MasterAudio.PauseAllPlaylists();
		
		MasterAudio.StopAllOfSound("sfx_enemybase_flag");
		MasterAudio.StopBus("Tower Area");
		MasterAudio.StopBus("Tower Ranged");
		MasterAudio.StopBus("Tower Glue");
		MasterAudio.StopBus("Tower Laser");
		
		if(_gameWin)
		{
			PopupManager.Instance.ShowPopup(PopupManager.PopupType.VICTORY);	
		}
		else
		{
			PopupManager.Instance.ShowPopup(PopupManager.PopupType.DEFEAT);
			// On defeat, the scene name is mapped to a LevelName and a seasonal defeat loop plays;
			// levels outside these sixteen get no loop.
			switch(LevelNamesExtensions.GetLevelName(Application.loadedLevelName))
			{
			case LevelName.Fall_1_1:
			case LevelName.Fall_1_2:
			case LevelName.Fall_1_3:
			case LevelName.Fall_1_4:
				MasterAudio.PlaySound("sfx_bensoncar_defeatloop_fall");
				break;
			case LevelName.Winter_2_1:
			case LevelName.Winter_2_2:
			case LevelName.Winter_2_3:
			case LevelName.Winter_2_4:
				MasterAudio.PlaySound("sfx_bensoncar_defeatloop_winter");
				break;
			case LevelName.Spring_3_1:
			case LevelName.Spring_3_2:
			case LevelName.Spring_3_3:
			case LevelName.Spring_3_4:
				MasterAudio.PlaySound("sfx_bensoncar_defeatloop_spring");
				break;
			case LevelName.Summer_4_1:
			case LevelName.Summer_4_2:
			case LevelName.Summer_4_3:
			case LevelName.Summer_4_4:
				MasterAudio.PlaySound("sfx_bensoncar_defeatloop_summer");
				break;
			}
		}
	}
	
	/// <summary>
	/// Waits one second of scaled time, then unpauses the whole MasterAudio mixer.
	/// </summary>
	IEnumerator UnpauseNextFrame(string p_audioGroup)
	{
		yield return new WaitForSeconds(1f);
		MasterAudio.UnpauseMixer();
	}
	
	void LoadLevelSelectionScreen()
	{
		LoadLevelController.LoadLevel("level_selection");
	}
}
