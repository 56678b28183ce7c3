/*
 * Runs the multiplayer lobby. Update rebuilds the banners whenever RoomList flags new data, and
 * once a second refreshes each banner's player count and time left. Joining takes two steps:
 * checkMaxPlayerInRoom stores the room and whether it is full, then a join dialog records whether
 * a coin is due. OnJoinRoomOk then checks fullness, spends the coin and asks RoomCreateOrJoin to
 * join. The message box can also open the coin store or, after a network error, return to the
 * title.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lobby: one RoomBanner a room of RoomList, and the dialogs on the way into a room.
/// </summary>
public class UIRoomList : MonoBehaviour
{
	private static UIRoomList _singleton;

	public GameObject _bannerPrefab;
	public Transform _list;

	public GameObject _messageBox;
	public Text _messageBoxText;
	public GameObject _joinRoomBox;
	public Text _joinRoomText;

	[HideInInspector] public bool isNetworkErr;

	private List<RoomBanner> _banners = new List<RoomBanner>();
	private float _refreshTime;

	private bool _openStore;
	private bool _payCoin;
	private bool _isFull;
	private string _roomCode;
	private int _maxPlayer;

	public static UIRoomList GetInstance()
	{
		return _singleton;
	}

	void Awake()
	{
		_singleton = this;
	}

	void Update()
	{
		if (RoomList.GetInstance().isUpdated)
		{
			foreach (RoomBanner banner in _banners)
			{
				Destroy(banner.gameObject);
			}
			_banners.Clear();

			foreach (KeyValuePair<string, GameRoomInfo> room in RoomList.GetInstance()._roomList)
			{
				GameObject obj = Instantiate(_bannerPrefab, Vector3.zero, Quaternion.identity, _list);
				obj.name = room.Key;

				RoomBanner banner = obj.GetComponent<RoomBanner>();
				banner.endDate = room.Value.endDate;
				banner.maxPlayer = room.Value.maxPlayers;
				banner.isFlagLocate = room.Value.isFlagLocate;
				banner.latitude = room.Value.firstLati;
				banner.longitude = room.Value.firstLong;
				_banners.Add(banner);
			}

			// Clearing the flag stops a rebuild on every frame, and zeroing the timer makes the
			// new banners get their texts on this same frame.
			RoomList.GetInstance().isUpdated = false;
			_refreshTime = 0f;
		}

		// 1초마다 인원과 남은 시간 갱신
		_refreshTime -= Time.deltaTime;
		if (_refreshTime <= 0f)
		{
			_refreshTime = 1f;
			foreach (RoomBanner banner in _banners)
			{
				RoomInfo room = RoomList.GetInstance().FindRoom(banner.name);
				// A room RoomList can't find shows 0 players, for example "0/4".
				banner.SetTextMaxPlayer((room == null ? 0 : room.PlayerCount) + "/" + banner.maxPlayer);

				TimeSpan left = GetLeftTime(banner.endDate);
				// An ended room shows 00:00:00 instead of a negative time.
				if (left.Ticks < 0)
				{
					left = TimeSpan.Zero;
				}
				// Hours are total hours, so 1 day 2 h 3 min 4 s reads 26:03:04.
				banner.SetTextTimer(string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds));
			}
		}
	}

	public TimeSpan GetLeftTime(string endDate)
	{
		// endDate must match yyyy-MM-dd HH:mm:ss exactly or ParseExact throws; the difference is
		// taken against local time.
		return DateTime.ParseExact(endDate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) - DateTime.Now;
	}

	// 입장할 방과 최대 인원, 그리고 방이 가득 찼는지 기억
	public void checkMaxPlayerInRoom(string roomCode, int maxPlayer)
	{
		_roomCode = roomCode;
		_maxPlayer = maxPlayer;

		RoomInfo room = RoomList.GetInstance().FindRoom(roomCode);
		// A room counts as full only when it is found and at capacity; an unknown room counts as
		// not full.
		_isFull = room != null && room.PlayerCount >= maxPlayer;
	}

	public void ShowMessageBox(string message, bool openStore)
	{
		AudioPlayer.GetInstance().effect_02.play();

		_openStore = openStore;
		_messageBoxText.text = message;
		_messageBox.SetActive(true);
	}

	public void OnMessageBoxOk()
	{
		AudioPlayer.GetInstance().effect_02.play();

		_messageBox.SetActive(false);

		// The store opens before the network-error check, so both can run after one OK.
		if (_openStore)
		{
			UITitle.GetInstance().OnBCoinStore();
		}

		// 네트워크 오류면 타이틀로
		if (isNetworkErr)
		{
			isNetworkErr = false;
			UITitle.GetInstance()._Title.SetActive(true);
			UITitle.GetInstance()._MultiPlay.SetActive(false);
			UITitle.GetInstance().RunAni();
		}
	}

	public void NeworkError()
	{
		// The flag is set before the box shows, so OK on this message returns to the title.
		isNetworkErr = true;
		ShowMessageBox(GameLanguage.main["network_error"], false);
	}

	public void ShowJoinRoomMessageBox(bool payCoin, string roomCode)
	{
		ShowJoinRoomBox(GameLanguage.main["room_enter_coin"], payCoin, roomCode);
	}

	// 이미 입장했던 방: 코인 없이 입장
	public void ShowNoCoinMessageBox(string message, string roomCode)
	{
		ShowJoinRoomBox(message, false, roomCode);
	}

	private void ShowJoinRoomBox(string message, bool payCoin, string roomCode)
	{
		AudioPlayer.GetInstance().effect_02.play();

		_payCoin = payCoin;
		// This overwrites the code from checkMaxPlayerInRoom, while _maxPlayer and _isFull stay
		// from that call, so checkMaxPlayerInRoom must come first.
		_roomCode = roomCode;
		_joinRoomText.text = message;
		_joinRoomBox.SetActive(true);
	}

	public void OnJoinRoomOk()
	{
		AudioPlayer.GetInstance().effect_02.play();

		_joinRoomBox.SetActive(false);

		if (_isFull)
		{
			ShowMessageBox(GameLanguage.main["room_full"], false);
			return;
		}

		// When SpendCoin refuses a paid join, the empty-coins box opens with the store option and
		// no join happens.
		if (_payCoin && !PlayerData.GetInstance().SpendCoin(1, 0, _roomCode))
		{
			ShowMessageBox(GameLanguage.main["store_coin_empty"], true);
			return;
		}

		RoomCreateOrJoin.GetInstance().JoinRoom(_roomCode, _maxPlayer);
	}

	public void OnJoinRoomCancel()
	{
		AudioPlayer.GetInstance().effect_02.play();

		_joinRoomBox.SetActive(false);
	}
}
