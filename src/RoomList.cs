/*
 * Loads the game-room list from the web service into _roomList, keyed by room code, and looks up
 * live Photon rooms by name. Login is the entry point: it restarts the room-list load and also
 * starts the title-data and player-data loads through the TitleData and PlayerData singletons. The
 * room coroutine empties the dictionary, parses each entry into a GameRoomInfo and sets isUpdated
 * once a reply arrives without error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;

public class GameRoomInfo {
	public string desc;
	public string imageFileName;
	public string endDate;
	public byte maxPlayers;
	public string categoryCode;

	/// <summary>
	/// True only when the server's locate field is exactly "Y"; the coordinates are parsed either
	/// way.
	/// </summary>
	public bool isFlagLocate;
	public float firstLati;
	public float firstLong;
}

public class RoomList : MonoBehaviour {
	private static RoomList _singleton;

	/// <summary>
	/// Set true after a successful load and never reset here, so it stays true through later
	/// reloads.
	/// </summary>
	[HideInInspector] public bool isUpdated;

	[HideInInspector] public Dictionary<string,GameRoomInfo> _roomList = new Dictionary<string, GameRoomInfo>();

	//----------------------------------------------------------------
	// Singleton pattern by UnityWiki
	//
	public static RoomList GetInstance()
	{
		return _singleton;
	}
	
	void Awake()
	{
		_singleton = this;
	}

	void Start () {
		PlayFabSettings.TitleId = "YOUR_TITLE_ID";		// please change this value to your own titleId from PlayFab Game Manager
	}

	public void Login () {
		string playFabId = PlayerPrefs.GetString("UserId", string.Empty);
		Debug.Log ("------------------------- userId --------------------> " + playFabId);

		InvalidateRoomList();
		TitleData.GetInstance().GetClientData();
		PlayerData.GetInstance().UpdateDataFromDB(playFabId);
	}

	public void InvalidateRoomList() {
		//request room list
		Debug.Log("" + "InvalidateRoomList(), Updated RoomList.");
		ClientGetTitleDataRoomList();
	}

	public void ClientGetTitleDataRoomList() {
		StartCoroutine(RequestRoomList());
	}

	IEnumerator RequestRoomList()
	{
		// Cleared before the request, so the dictionary is empty while the request waits and stays
		// empty after a failed request.
		_roomList.Clear();

		WWWForm form = new WWWForm();
		form.AddField("null", string.Empty);
		
		string url = string.Format(RunGameData.Instance.urlPrefix, "json_run_room_list");
		WWW www = new WWW(url, form);
		yield return www;
		
		Debug.Log ("json_room_list www.text : " + www.text);
		Debug.Log ("www.error : " + www.error);
		
		if(www.isDone && www.error == null)
		{
			RunGameData.Instance.ConvertDataMultiRoomList(www.text);

			if(RunGameData.Instance.multiRoomListObj.lists != null)
			{
				foreach(MultiRoomList item in RunGameData.Instance.multiRoomListObj.lists)
				{
					string room_code = item.list.room_code;
					string room_name = item.list.room_name;
					string start_date = item.list.start_date;
					string end_date = item.list.end_date;
					string big_image = item.list.big_image;
					string max_player = item.list.max_player;
					string content = item.list.content;
					string category_code = item.list.category_code;
					string latitude = item.list.latitude;
					string longitude = item.list.longitude;
					string locate = item.list.locate;

					GameRoomInfo roomInfo = new GameRoomInfo ();
					// Add throws on a repeated room_code, which ends the coroutine with only the
					// rooms parsed so far and isUpdated unchanged.
					_roomList.Add (room_code, roomInfo);

					roomInfo.desc = room_name;
					roomInfo.imageFileName = big_image;
					roomInfo.endDate = end_date;
					// byte.Parse accepts only 0 to 255; a larger or non-numeric max_player throws.
					roomInfo.maxPlayers = byte.Parse (max_player);
					roomInfo.categoryCode = category_code;

					roomInfo.isFlagLocate = locate == "Y";
					// Invariant culture makes a dot the decimal separator on any device locale, so
					// "37.5" reads as 37.5.
					roomInfo.firstLati = float.Parse (latitude, System.Globalization.CultureInfo.InvariantCulture);
					roomInfo.firstLong = float.Parse (longitude, System.Globalization.CultureInfo.InvariantCulture);
				}
			}

			isUpdated = true;
		}
	}

	/// <summary>
	/// Returns null when Photon lists no rooms or no name matches; the loop stops at whichever is
	/// smaller, countOfRooms or the array length.
	/// </summary>
	public RoomInfo FindRoom(string name)
	{
		RoomInfo[] ri = PhotonNetwork.GetRoomList();
		if (ri.Length == 0)
			return null;
		
		for(int i = 0; i < PhotonNetwork.countOfRooms; i++) {
			if(i >= ri.Length) { return null; }
			if(ri[i].Name == name) { return ri[i]; }
		}

		return null;
	}

	void Update () {
		if (!PlayFabClientAPI.IsClientLoggedIn()) { return; }
	}
}
