/*
 * Plays one named clip on an Animation when this object receives an OnClick message, either
 * forward from the start or backward from the end. The Play coroutine can first activate the
 * target and its inactive parents. For a non-looping clip it waits for the clip to stop, then can
 * deactivate the target and send CallWhenFinished to EventReceiver. LevelSelectionScreen drives
 * its season intros and outros by sending OnClick to these components.
 */
using UnityEngine;
using System.Collections;
 
public class PlayAnimation : MonoBehaviour
{
	public Animation Target;
	public enum Trigger { OnClick, OnHover };
	public Trigger PlayTrigger = Trigger.OnClick;

	public enum Direction { Forward, Backward };
	public Direction PlayDirection = Direction.Forward;

	public string ClipName = string.Empty;
	public bool EnableOnPlay = false;
	public bool DisableWhenFinished;
	public GameObject EventReceiver = null;
	public string CallWhenFinished = null;
		
	bool m_started = false;

	void Start()
	{
		m_started = true;
	}
	
	void OnEnable ()
	{
		if (!m_started) return;

		Debug.Log("PlayAnimation.OnEnable not yet implemented.");
	}
		
	void OnClick ()
	{
		if ( PlayTrigger == Trigger.OnClick ) StartCoroutine( "Play" );
	}

	void Update()
	{
		// Check the status of the requested clip; without a Target, Play finds one first.
		if ( Target != null ) Target.IsPlaying( ClipName );
	}

	IEnumerator Play ()
	{
		// Without an assigned Target, the first Animation on this object or its children is used
		// and kept.
		if ( Target == null ) Target = GetComponentInChildren<Animation>();
		if ( Target == null ) yield break;
		if ( Target.GetClip( ClipName ) == null )
		{
			Debug.Log( "Could not find clip named " + ClipName + "." );
			yield break;
		}

		if ( EnableOnPlay ) EnableBeforePlay();

		switch ( PlayDirection )
		{
		case Direction.Forward:
			Target[ClipName].time = 0.0f;
			Target[ClipName].speed = 1.0f;
			break;
		case Direction.Backward:
			// Backward starts at the clip's end with speed -1; for a 2-second clip, time starts at
			// 2 and runs down to 0.
			Target[ClipName].time = Target[ClipName].length;
			Target[ClipName].speed = -1.0f;
			break;
		}

		Target.Play( ClipName );

		// If we're looping, just return.
		if ( Target.GetClip( ClipName ).wrapMode == WrapMode.Loop ) yield break;

		// Wait until the specified clip is finished playing to continue the coroutine
		while ( Target.IsPlaying( ClipName ) ) yield return null;

		// Reached only for non-looping clips, once IsPlaying turns false.
		if ( DisableWhenFinished ) DisableAfterPlay();
		if ( ( EventReceiver != null ) && ( !string.IsNullOrEmpty( CallWhenFinished ) ) )
		{
			EventReceiver.SendMessage( CallWhenFinished, this, SendMessageOptions.DontRequireReceiver );
		}
	}

	void EnableBeforePlay ()
	{
		// make sure the target is active
		if ( !Target.gameObject.activeInHierarchy )
		{
			Target.gameObject.SetActive( true );

			// make sure its parent are active too
			Transform p = Target.transform.parent;
			// Walks up until it meets an active ancestor or the root, activating each inactive
			// parent on the way.
			while ( p != null && !p.gameObject.activeInHierarchy )
			{
				p.gameObject.SetActive ( true );
				p = p.parent;
			}
		}
	}

	void DisableAfterPlay ()
	{
		Target.gameObject.SetActive( false );
	}
}
