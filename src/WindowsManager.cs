/*
 * This singleton keeps a stack of UI windows under UIRootPanel. CreateWindow instantiates a
 * prefab, appends it and makes it current. Reorder then gives each window a z depth, with later
 * windows nearer, and puts one shared background just behind the top window. Its BoxCollider is
 * enabled while shown, blocking input below. Close either destroys the current window at once or
 * reverses its tween, which calls DestroyCurrentWindow on finish. The last remaining window then
 * becomes current.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

public class WindowsManager : MonoBehaviour {
	
	public Transform UIRootPanel;
	
	public GameObject Background;
	
	private GameObject _background;
		
	private List<GameObject> m_listWindows;
	
	private GameObject m_currentWindow;
	
	private BoxCollider m_colliderBlock;
		
	private static WindowsManager m_Instance;

	public List<GameObject> ListWindows
	{
		get
		{		
			return m_listWindows;
		}
	}
	
	public GameObject CurrentWindow
	{
		get
		{		
			return m_currentWindow;				
		}
	}
	
	public static WindowsManager Instance
	{	
		get
		{
			if(m_Instance == null)
			{
				// If no manager is in the scene, one is created that survives scene loads.
				m_Instance = FindObjectOfType(typeof(WindowsManager)) as WindowsManager;
				if(m_Instance == null)
				{
					GameObject obj = new GameObject("WindowsManager");
					DontDestroyOnLoad(obj);
					m_Instance = obj.AddComponent<WindowsManager>();
				}
			}
			
			return m_Instance;
		}
	}
	
	void Awake()
	{
		m_listWindows = new List<GameObject>();
		
		CreateBackground();
	}

	private void CreateBackground()
	{
		_background = Instantiate(Background) as GameObject;

		// The scale is saved before parenting and restored after, because reparenting keeps world
		// scale and would change the local scale under a scaled root.
		Vector3 scale = _background.transform.localScale;

		_background.transform.parent = UIRootPanel;
		
		_background.transform.localScale = scale;
		
		_background.SetActive(false);		
		
		// The background's collider is kept for Lock and Unlock.
		if(_background)
		{
			m_colliderBlock = _background.GetComponent<BoxCollider>();
		}
	}
	
	public GameObject CreateWindow(GameObject p_windowPrefab)
	{
		if(UIRootPanel == null)
		{
			Debug.LogWarning("Need to set UIRootPanel on WindowManager");
			return null;			
		}
		
		GameObject win = Instantiate(p_windowPrefab) as GameObject;			
		
		Vector3 scale = win.transform.localScale;

		win.transform.parent = UIRootPanel;
		
		win.transform.localScale = scale;
		
		m_listWindows.Add(win);
		
		m_currentWindow = win;
		
		Reorder();
		
		return win;
	}
	
	public void Lock()
	{
		if(m_colliderBlock != null)
		{
			m_colliderBlock.enabled = true;	
		}
	}
	
	public void Unlock()
	{
		if(m_colliderBlock != null)
		{
			m_colliderBlock.enabled = false;	
		}
	}
	
	public void ShowBackground(bool p_visible = true)
	{
		if(_background)
		{
			_background.SetActive(p_visible);
			
			if(p_visible)
			{
				Lock();
			}
			else
			{
				Unlock();
			}
		}
	}

	private float m_offsetZ = -70.0f;

	private void Reorder()
	{
		for (int i = 0; i < m_listWindows.Count; i++) {
			Vector3 pos = m_listWindows[i].transform.localPosition;
			// The depth grows by -70 per window: three windows get z -70, -140 and -210.
			pos.z = (i + 1) * m_offsetZ;
			m_listWindows[i].transform.localPosition = pos;
			
			TweenPosition tween = m_listWindows[i].GetComponent<TweenPosition>();
			
			if(tween)
			{
				// The tween's from and to z are overwritten too, so a position tween cannot pull
				// the window back to an old depth.
				tween.from.z = pos.z;
				tween.to.z = pos.z;
			}
		}
		
		if(_background != null && m_currentWindow != null)
		{
			Vector3 pos = _background.transform.localPosition;
			// The background sits one unit behind the top window. With two windows it gets z -139,
			// behind the top one at -140 and in front of the first at -70.
			pos.z = m_listWindows.Count * m_offsetZ + 1;
			_background.transform.localPosition = pos;
			_background.SetActive(true);
		}
		else
		{
			_background.SetActive(false);
		}
	}
	
	public void CloseAll()
	{
		foreach (GameObject win in m_listWindows) {
			// Detaching first takes the window out of the root at once, because Destroy only takes
			// effect later in the frame.
			win.transform.parent = null;
			Destroy(win);
		}
		
		m_listWindows.Clear();
		m_currentWindow = null;
		
		if(_background)
		{
			_background.SetActive(false);
		}
	}
	
	public void Close(bool p_closeImmediately = false)
	{
		if(m_currentWindow == null)
		{
			return;
		}		

		if(_background)
		{
			// The background moves behind the window that will be on top next. If the current
			// window is at index 2, it goes to z -139, just behind index 1 at -140. At index 0
			// nothing remains below, so the background is hidden.
			int index = m_listWindows.IndexOf(m_currentWindow);
			
			Vector3 pos = _background.transform.localPosition;
			if(index > 0)
			{
				pos.z = index * m_offsetZ + 1;
				_background.transform.localPosition = pos;				
			}
			else
			{
				_background.SetActive(false);
			}
		}
		
		UITweener tween = m_currentWindow.GetComponent<UITweener>();
		
		// With a tween, the window stays in the list and stays current until the tween calls
		// DestroyCurrentWindow; the background placed above stays, so only an immediate close reorders.
		if(tween && !p_closeImmediately)
		{			
			tween.Play(false);
			tween.eventReceiver = gameObject;
			tween.callWhenFinished = "DestroyCurrentWindow";
		}
		else
		{
			DestroyCurrentWindow();
			Reorder();
		}
	}
	
	private void DestroyCurrentWindow()
	{
		if(m_currentWindow != null)
		{
			// The window is removed from the list before it is destroyed, so the list never holds
			// a destroyed window.
			m_listWindows.Remove(m_currentWindow);
			
			m_currentWindow.transform.parent = null;

			Destroy(m_currentWindow);
			if(m_listWindows.Count > 0)
			{			
				// The list is in creation order, so the most recently created remaining window
				// becomes current.
				m_currentWindow = m_listWindows[m_listWindows.Count-1];
			}
			else
			{
				m_currentWindow = null;
			}
		}
	}
}
