/*
 * Sets the PlayFab title id on start and begins loading title data and the saved user's player
 * data through the TitleData and PlayerData singletons. Login_FB signs in to PlayFab with the
 * current Facebook access token, creating an account if needed, and keeps the returned PlayFab id.
 */
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using Facebook.Unity;

public class SinglePlayDB : MonoBehaviour {

	private static SinglePlayDB _singleton;

	//-----------------------
	//DB : name
	[HideInInspector] public string _playFabID;

	//----------------------------------------------------------------
	// Singleton pattern by UnityWiki
	//
	public static SinglePlayDB GetInstance()
	{
		return _singleton;
	}
	
	void Awake()
	{
		_singleton = this;
	}

	public bool IsLogin () {
		return PlayFabClientAPI.IsClientLoggedIn ();
	}
	
	/// <summary>
	/// Start runs after every Awake in the scene, so the TitleData and PlayerData singletons are
	/// set if those components are present.
	/// </summary>
	void Start () {
		PlayFabSettings.TitleId = "YOUR_TITLE_ID";		// please change this value to your own titleId from PlayFab Game Manager

		// Empty string when no UserId was stored; it is passed on as the player id unchanged.
		string userID = PlayerPrefs.GetString ("UserId", string.Empty);

		TitleData.GetInstance ().GetClientData ();
		PlayerData.GetInstance ().UpdateDataFromDB (userID);
	}

	void Login_FB (string titleId) { 
		LoginWithFacebookRequest request = new LoginWithFacebookRequest();
		request.TitleId = titleId;
		// An unknown Facebook user gets a new PlayFab account instead of an error; NewlyCreated
		// reports which case happened.
		request.CreateAccount = true;
		request.AccessToken = AccessToken.CurrentAccessToken.ToString();
		
		PlayFabClientAPI.LoginWithFacebook(request,
		                                      (LoginResult result) => {
			_playFabID = result.PlayFabId;
			
			Debug.Log("facebook Got PlayFabID: " + _playFabID);
			if(result.NewlyCreated) {
				Debug.Log("(new account)");
			}
			else {
				Debug.Log("(existing account)");
			}
		},
		                                      (PlayFabError error) => {
			Debug.Log("Error logging in player with Facebook:");
			Debug.Log(error.ErrorMessage);
		}
		                                      );
	}
}
