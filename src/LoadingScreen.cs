using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
	public UILabel LoadingHint;	
	public int NumberOfHints;
	
	// Use this for initialization
	void Awake ()
	{
		if(NumberOfHints <= 0) NumberOfHints = 1;
		// Forces NumberOfHints to at least 1 first; for example, hint 3 gives the key
		// loadLevel_hint_03.
		int hintNumber = Random.Range(1, NumberOfHints + 1);
		
		LoadingHint.text = "loadLevel_hint_" + hintNumber.ToString("00");
	}
}
