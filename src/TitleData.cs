/*
 * Holds three numeric limits with built-in defaults that PlayFab title data can replace, and
 * stores a single-play limit from the web service's config endpoint in PlayerPrefs. GetClientData
 * requests the three keys, overwrites only those returned and sets _isGetDB; GetConfigData runs a
 * coroutine that saves SingleLimit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;

public class TitleData : MonoBehaviour
{
	private static TitleData _singleton;

	private bool _isGetDB;

	/// <summary>
	/// Defaults used until GetClientData succeeds, and kept for any key the title data lacks.
	/// </summary>
	private int _maxTransperencyTime = 30;
	private int _maxClairvoyanceTime = 30;
	private int _maxItemList = 2;

	//----------------------------------------------------------------
	// Singleton pattern by UnityWiki
	//
	public static TitleData GetInstance()
	{
		return _singleton;
	}
	
	void Awake()
	{
		_singleton = this;
	}

	public int GetMaxTransperencyTime() { return _maxTransperencyTime; }
	public int GetMaxClairvoyanceTime() { return _maxClairvoyanceTime; }
	public int GetMaxItemList() { return _maxItemList; }

	public bool IsGetDB() { return _isGetDB; }

	public void GetClientData() {
		GetTitleDataRequest request = new GetTitleDataRequest () { 
			Keys = new List<string> { "MaxTransperencyTime", "MaxClairvoyanceTime", "MaxItemList"}
		};

		PlayFabClientAPI.GetTitleData(request,
		                              (GetTitleDataResult result) => {
			if ((result.Data == null) || (result.Data.Count == 0))
			{
				Debug.Log("No title data available");
			}
			else
			{
				Debug.Log("Got the following titleData ");
				string value;
				if (result.Data.TryGetValue ("MaxTransperencyTime", out value)) {
					// int.Parse throws on non-numeric text, which skips the remaining keys and
					// leaves _isGetDB false.
					_maxTransperencyTime = int.Parse (value);
				}
				
				if (result.Data.TryGetValue ("MaxClairvoyanceTime", out value)) {
					_maxClairvoyanceTime = int.Parse (value);
				}
				
				if (result.Data.TryGetValue ("MaxItemList", out value)) {
					_maxItemList = int.Parse (value);
				}
				
				Debug.Log ("MaxTransperencyTime: " + _maxTransperencyTime);
				Debug.Log ("MaxClairvoyanceTime: " + _maxClairvoyanceTime);
				Debug.Log ("MaxItemList: " + _maxItemList);

				// Set whenever the result held any data, even if none of the three keys was
				// present.
				_isGetDB = true;
			}
		}, (error) => {
			Debug.Log("Got error getting titleData:");
			Debug.Log(error.ErrorMessage);
		});
	}

	public void GetConfigData () {
		StartCoroutine(startGetConfigData());
	}

	IEnumerator startGetConfigData ()
	{
		WWWForm form = new WWWForm();
		
		string url = string.Format(RunGameData.Instance.urlPrefix, "json_run_config");
		WWW www = new WWW(url, form);
		yield return www;
		
		Debug.Log ("json_run_config www.text : " + www.text);
		Debug.Log ("www.error : " + www.error);
		
		if(www.isDone && www.error == null)
		{
			RunGameData.Instance.ConvertConfigData(www.text);

			int single_limit = RunGameData.Instance.configData.single_limit;
			PlayerPrefs.SetInt ("SingleLimit", single_limit);
			// Save writes the prefs to disk now rather than when the application exits.
			PlayerPrefs.Save ();
		}
	}

	
}
