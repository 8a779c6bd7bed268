/*
 * Loads Scene asynchronously once the main expansion file is present. On Android it asks
 * GooglePlayDownloader for the main OBB path and starts a download if none is found, then polls
 * every 0.2 seconds until the file appears. Other platforms load at once.
 */
using UnityEngine;
using System.Collections;

public class SceneLoader : MonoBehaviour {
	public string Scene;

	private bool CheckForExpansionFile()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			string expansionPath = GooglePlayDownloader.GetExpansionFilePath();
			string mainPath = GooglePlayDownloader.GetMainOBBPath(expansionPath);
			Debug.Log("mainPath=" + mainPath);
			if (mainPath == null)
			{
				return false; 
			}
			return true;
		}
		return true;
	}
	
	private void CheckAndDownloadExpansionFile()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			if (!CheckForExpansionFile())
			{
				Debug.Log("fetching OBBs...");
				GooglePlayDownloader.FetchOBB();
			}
		}
	}
	
	IEnumerator Loader()
	{
		while (!CheckForExpansionFile ())
			yield return new WaitForSeconds(0.2f);

		Application.LoadLevelAsync(Scene);



	}

	void Start()
	{
		CheckAndDownloadExpansionFile();
		StartCoroutine(Loader());

					 }
}
