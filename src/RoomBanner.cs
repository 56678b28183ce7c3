/*
 * A room banner that, when tapped, runs a chain of checks before a multiplayer room can be joined,
 * using the GameObject's name as the room code. OnClick_GameStart needs a PlayFab login, a ready
 * Photon connection outside any room and time left before endDate; it then saves the room's
 * location settings and starts checkBeforeRoomEnter. That server check leads, on "N", through coin
 * and GPS checks to checkCurTime, whose "Y" reply opens the join dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RoomBanner : MonoBehaviour {
    public Text text_maxPlayers;
	public Text text_timer;
	public string endDate;
	public int maxPlayer;
	public bool isFlagLocate;
	public float latitude;
	public float longitude;

	/// <summary>
	/// Failing the connection test shows a network error; a room whose time has run out shows a
	/// message box with the room name instead of entering.
	/// </summary>
	public void OnClick_GameStart() {
		if (PlayFab.PlayFabClientAPI.IsClientLoggedIn() && PhotonNetwork.connectedAndReady && PhotonNetwork.inRoom == false) {
			if(UIRoomList.GetInstance().GetLeftTime(endDate).Ticks>0) {

				Debug.Log("OnClick_GameStart(): "+name);
				UIRoomList.GetInstance().checkMaxPlayerInRoom(name, maxPlayer);
				// PlayerPrefs has no bool type, so the flag is stored as 1 or 0 and saved at once
				// along with the coordinates.
				PlayerPrefs.SetInt("IsFlagLocate", isFlagLocate ? 1 : 0);
				PlayerPrefs.SetFloat("Latitude", latitude);
				PlayerPrefs.SetFloat("Longitude", longitude);
				PlayerPrefs.Save();
			StartCoroutine(checkBeforeRoomEnter());
			} else {
				UIRoomList.GetInstance().ShowMessageBox(name, false);
			}
		} else {
			UIRoomList.GetInstance().NeworkError();
			Debug.Log("PhotonNetwork.connectedAndReady: "); Debug.Log(PhotonNetwork.connectedAndReady);
			Debug.Log("PhotonNetwork.inRoom: "); Debug.Log(PhotonNetwork.inRoom);
		}
	}

	public void SetTextMaxPlayer(string str)
	{
		this.text_maxPlayers.text = str;
	}
	
	public void SetTextTimer(string str)
	{
		this.text_timer.text = str;
	}

		private IEnumerator checkCurTime() {
			// Sends the device clock in UTC as a 14-digit year-to-second string; an "N" reply
			// shows the setup_time message.
			string checkTime = System.DateTime.UtcNow.ToString("yyyyMMddHHmmss");
			
			var form = new WWWForm();
			form.AddField("checkTime", checkTime);
			
			string url = string.Format (RunGameData.Instance.urlPrefix, "json_run_utctime_check");
			
			var www = new WWW (url, form);
			yield return www;
			
			Debug.Log("json_run_time_checkcoin_free www.text : "+www.text);
			
			Debug.Log("www.error : "+www.error);
			
			if (www.isDone && www.error == null) {
				RunGameData.Instance.ConvertResultFlag(www.text);
				string responseCode = RunGameData.Instance.resultFlag.result_flag;
				
				Debug.Log("responseCode : "+responseCode);
				
				switch (responseCode) {
				case "N":
					UIRoomList.GetInstance().ShowMessageBox(GameLanguage.main["setup_time"], false);
					break;
					
				case "Y":
						UIRoomList.GetInstance().ShowJoinRoomMessageBox(true, name);
					break;
				}
			}
		}
	
		private IEnumerator checkBeforeRoomEnter() {
			string userId = PlayerPrefs.GetString("UserId", string.Empty);
			
			var form = new WWWForm();
			form.AddField("userId", userId);
			Debug.Log("++++++++++++++++++++++ roomCode +++++++++++++++++++ : "+name);
			form.AddField("roomCode", name);
			
			string url = string.Format (RunGameData.Instance.urlPrefix, "json_run_room_enter_check");
			
			var www = new WWW (url, form);
			yield return www;
			
			Debug.Log("json_run_room_enter_check www.text : "+www.text);
			
			Debug.Log("www.error : "+www.error);
			
			if (www.isDone && www.error == null) {
				RunGameData.Instance.ConvertResultFlag(www.text);
				
				string responseCode = RunGameData.Instance.resultFlag.result_flag;
				string resultMessage = RunGameData.Instance.resultFlag.result_message;
					
					Debug.Log("responseCode : "+responseCode);
					
					// "N" leads to local checks in order: no stored MoneyCoins shows the
					// empty-store message, GPS not running flags a network error and shows the GPS
					// message, and otherwise the clock check runs.
					switch (responseCode) {
					case "N":
						int moneyCoin = PlayerPrefs.GetInt("MoneyCoins",0);
						if(moneyCoin <= 0) {
							UIRoomList.GetInstance().ShowMessageBox(GameLanguage.main["store_coin_empty"], true);
						} else if(!UserPlayer.GetInstance().IsRunningGPS()) {
							UIRoomList.GetInstance().isNetworkErr = true;
							UIRoomList.GetInstance().ShowMessageBox(GameLanguage.main["setup_gps"], false);
						} else {
							StartCoroutine(checkCurTime());
						}
						
						break;
						
					// "Y" shows the no-coin dialog, with the server's result_message formatted
					// into it.
					case "Y":
						UIRoomList.GetInstance().ShowNoCoinMessageBox(string.Format(GameLanguage.main["game_enter_nocoin"], resultMessage), name);
						break;
					}
			}
		}
}
