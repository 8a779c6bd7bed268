using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
	public UILabel LoadingHint;	
	public int NumberOfHints;
	
	// Use this for initialization
	void Awake ()
	{
		if(NumberOfHints <= 0) NumberOfHints = 1;
		// Forces NumberOfHints to at least 1 first; for example, seed 3 gives the key
		// loadLevel_hint_03.
		int seed = Random.Range(1, NumberOfHints + 1);
		
		string hint = "loadLevel_hint_" + seed.ToString("00");
			
		LoadingHint.text = hint;
	}
}
