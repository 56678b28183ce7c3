/*
 * Holds the local player's coins, coupon list, score totals and a hide flag. It fills them from
 * two sources: form posts to a web service built from RunGameData.Instance.urlPrefix, and PlayFab
 * client calls for statistics, leaderboards and user data. Most public methods check the PlayFab
 * login state and then start a coroutine or an async PlayFab call, so results arrive later and are
 * reported through flags such as _isUpdateInventory and _isUpdatedDB_scorelist, which callers
 * poll. The coin count lives both in PlayerPrefs under MoneyCoins and in _inven.coin, and each
 * coroutine that changes the count writes both. UpdateDataFromDB is the entry point: it resets the
 * coupon list and starts the hide-flag, inventory and score loads together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;

public class PlayerData : MonoBehaviour {
	
	/// <summary>
	/// Set by Awake, so GetInstance returns null until a PlayerData has awoken, and returns the
	/// last one to wake if several exist.
	/// </summary>
	private static PlayerData _singleton;

	/// <summary>
	/// Running total that AddScore raises locally and that the statistic and leaderboard callbacks
	/// overwrite with the server's value.
	/// </summary>
	private float _totalScore;
	/// <summary>
	/// Points added this session, fractions included; _oldScore below is the whole-point part
	/// already sent, so _score - _oldScore is the unsent remainder.
	/// </summary>
	private float _score;
	private float _oldScore;
	/// <summary>
	/// Set only from the HIDE user-data key in GetUserData.
	/// </summary>
	private bool _isHide;
	/// <summary>
	/// Set true by RequestReloadUserData once fresh coin and life values are stored; the coupon add
	/// and update coroutines clear it before they reload.
	/// </summary>
	private bool _isUpdateInventory;

	private string _playFabID;
	
	/// <summary>
	/// Filled by UpdateScoreAroundPlayerFromDB with up to five entries near this player.
	/// </summary>
	[HideInInspector] public List<PlayerLeaderboardEntry> _scorelist_aroundPlayer;
	
	/// <summary>
	/// Filled by UpdateScoreListFromDB with up to 100 entries.
	/// </summary>
	[HideInInspector] public List<PlayerLeaderboardEntry> _scorelist;
	/// <summary>
	/// Set true when getUserInventory gets a reply without error; nothing in this class clears it.
	/// </summary>
	[HideInInspector] public bool _isUpdatedDB_coin;
	/// <summary>
	/// Cleared when a full leaderboard request starts; set by either leaderboard callback on
	/// success.
	/// </summary>
	[HideInInspector] public bool _isUpdatedDB_scorelist;

	[System.Serializable]
	public class stInventory
	{
		/// <summary>
		/// Mirrors PlayerPrefs MoneyCoins after each coin update below.
		/// </summary>
		public int coin;
		/// <summary>
		/// Null until UpdateDataFromDB or getUserInventory creates it; rebuilt from the server on
		/// each successful inventory load.
		/// </summary>
		public List <stCoupon> coupon;
	};
	public class stCoupon
	{
		public int id;
		public string instance_id;
		public string display_name;
		public string desc;
		public string item_image;
		public string used_yn;	//coupon used or not
	};
	private stInventory _inven = new stInventory ();
	
	//----------------------------------------------------------------
	// Singleton pattern by UnityWiki
	//
	public static PlayerData GetInstance()
	{
		return _singleton;
	}
	
	void Awake()
	{
		_singleton = this;
	}
	
	/// <summary>
	/// Returns the same stInventory object that the coroutines change, so a caller holding it sees
	/// later updates.
	/// </summary>
	public stInventory GetInventory() { return _inven; }
	
	public List<PlayerLeaderboardEntry> GetScoreList() { return _scorelist; }
	
	public int GetCoin() { return _inven.coin; }
	public float GetScore() { return _score; }
	
	public bool IsHide() { return _isHide; }
	
	public bool IsUpdateInventory() { return _isUpdateInventory; }
	public bool IsUpdateScoreList() { return _isUpdatedDB_scorelist; }

	public string GetPlayFabID() { return _playFabID; }

	public void UpdateDataFromDB(string playFabID) {
		// Gives the list an empty value first, so code that reads it while the requests below are
		// in flight sees no coupons rather than null.
		_inven.coupon = new List<stCoupon>();
		
		_playFabID = playFabID;
		// The three loads run in parallel, and their callbacks can finish in any order; each sets
		// only its own state.
		GetUserData(playFabID);
		
		UpdateInventory();
		UpdateScoreFromDB();
	}
	
	/// <summary>
	/// Returns true once the request is started, not once the server accepts it; the local count
	/// drops only after the reply. Example: with MoneyCoins 10 and amount 12 it returns false and
	/// sends nothing.
	/// </summary>
	public bool SpendCoin(int amount, int item_num, string roomCode)
	{
		if (!PlayFabClientAPI.IsClientLoggedIn()) {
			return false;
		}
		
		int money = PlayerPrefs.GetInt("MoneyCoins", 0);
		if (money < amount) {
			return false;
		}

		StartCoroutine(updateSpendCoin(amount, item_num, roomCode));
		return true;
	}

	IEnumerator updateSpendCoin (int amount, int item_num, string roomCode)
	{
		// Empty string if no UserId was ever stored; the request is still sent.
		string userId = PlayerPrefs.GetString("UserId", string.Empty);

		WWWForm form = new WWWForm();
		form.AddField("userId", userId);
		form.AddField("price", amount);
		form.AddField("itemNum", item_num);
		form.AddField("roomCode", roomCode);
		
		// The endpoint name is substituted into urlPrefix with string.Format; every request in
		// this class builds its URL this way.
		string url = string.Format(RunGameData.Instance.urlPrefix, "json_run_coin_update");
		WWW www = new WWW(url, form);
		yield return www;

		Debug.Log ("json_run_coin_update www.text : " + www.text);
		Debug.Log ("www.error : " + www.error);

		// Only transport success is checked, not the body. Example: with 10 coins and amount 4,
		// both PlayerPrefs and _inven.coin become 6.
		if(www.isDone && www.error == null)
		{
			int money = PlayerPrefs.GetInt("MoneyCoins", 0);
			money -= amount;
			PlayerPrefs.SetInt("MoneyCoins", money);
			_inven.coin = money;
		}
	}

	public void AddCoin(int itemId) {
		if (!PlayFabClientAPI.IsClientLoggedIn()) {
			return;
		}

		StartCoroutine(updatePickupCoin(itemId));
	}
	
	IEnumerator updatePickupCoin (int itemId)
	{
		string userId = PlayerPrefs.GetString("UserId", string.Empty);
		
		WWWForm form = new WWWForm();
		form.AddField("userId", userId);
		form.AddField("itemId", itemId);
		form.AddField("categoryCode", "000");
		
		string url = string.Format(RunGameData.Instance.urlPrefix, "json_run_coin_pickup");
		WWW www = new WWW(url, form);
		yield return www;

		Debug.Log ("json_run_coin_pickup www.text : " + www.text);
		Debug.Log ("www.error : " + www.error);

		if(www.isDone && www.error == null)
		{
			// ConvertResultFlag parses the reply into RunGameData.Instance.resultFlag; only "Y"
			// grants anything, and "N" or any other value changes nothing.
			RunGameData.Instance.ConvertResultFlag(www.text);

			switch(RunGameData.Instance.resultFlag.result_flag)
			{
			case "N":

				break;
				
			case "Y":
				// Adds exactly one coin whatever item was picked up (6 becomes 7), then resets the
				// egg spawner.
				int money = PlayerPrefs.GetInt("MoneyCoins", 0);
				money += 1;
				PlayerPrefs.SetInt("MoneyCoins", money);
				_inven.coin = money;

				RandomEggSpawner.GetInstance().ResetSpawn(true);
				break;
			}
		}
	}

	///////////////////////////////////////////////////////////////////////////
	public void UpdateInventory () {
		if (!PlayFabClientAPI.IsClientLoggedIn()) {
			return;
		}
		
		StartCoroutine(getUserInventory());
	}

	IEnumerator getUserInventory ()
	{
		string deviceId = SystemInfo.deviceUniqueIdentifier;
		string userId = PlayerPrefs.GetString("UserId", string.Empty);

		WWWForm form = new WWWForm();
		form.AddField("deviceId", deviceId);
		form.AddField("userId", userId);

		string url = string.Format(RunGameData.Instance.urlPrefix, "json_run_userinventory_list");
		WWW www = new WWW(url, form);
		yield return www;

		Debug.Log ("json_run_userinventory_list www.text : " + www.text);
		Debug.Log ("www.error : " + www.error);

		if(www.isDone && www.error == null)
		{
			// Set as soon as an error-free reply arrives, before parsing, so it reports a finished
			// request rather than a non-empty inventory.
			_isUpdatedDB_coin = true;

			RunGameData.Instance.ConvertDataUserInventoryList(www.text);

			// When the parsed list is null the old coupons stay, but the user-data reload below
			// still runs.
			if(RunGameData.Instance.userInventoryListObj.lists != null)
			{
				if(_inven.coupon != null)
				{
					_inven.coupon.Clear();
				}
				else 
				{
					_inven.coupon = new List<stCoupon>();
				}

				// The coin count is taken from PlayerPrefs here, not from the reply;
				// RequestReloadUserData then replaces both with the server's value.
				int money = PlayerPrefs.GetInt("MoneyCoins", 0);
				_inven.coin = money;

				foreach(UserInventoryList item in RunGameData.Instance.userInventoryListObj.lists)
				{
					int pridx = item.list.pridx;
					string category_code = item.list.category_code;
					string display_name = item.list.display_name;
					string display_desc = item.list.display_desc;
					string item_image = item.list.item_image;
					string used_yn = item.list.used_yn;

					stCoupon coupon = new stCoupon ();
					coupon.id = pridx;
					// The id as text, e.g. pridx 42 gives "42".
					coupon.instance_id = string.Empty + pridx;
					coupon.display_name = display_name;
					coupon.desc = display_desc;
					coupon.item_image = item_image;
					coupon.used_yn = used_yn;

					Debug.Log ("_inven.coupon.Count : " + _inven.coupon.Count);
					// Inserting at Count appends, so coupons keep the server's order.
					_inven.coupon.Insert (_inven.coupon.Count, coupon);
				}
			}

			// Chained here so coins and lives are refreshed only after an inventory load that
			// succeeded.
			StartCoroutine(RequestReloadUserData());
		}
	}

	IEnumerator RequestReloadUserData ()
	{
		string userId = PlayerPrefs.GetString("UserId", string.Empty);
		
		WWWForm form = new WWWForm();
		form.AddField("userId", userId);
		
		string url = string.Format(RunGameData.Instance.urlPrefix, "json_run_get_userinfo");
		WWW www = new WWW(url, form);
		yield return www;
		
		if(www.isDone && www.error == null)
		{
			RunGameData.Instance.ConvertUserData(www.text);
			
			int pridx = RunGameData.Instance.userData.pridx;
			string device_id = RunGameData.Instance.userData.device_id;
			string user_id = RunGameData.Instance.userData.user_id;
			
			int invite_cnt = RunGameData.Instance.userData.invite_cnt;
			int boost_1 = RunGameData.Instance.userData.boost_1;
			int boost_2 = RunGameData.Instance.userData.boost_2;
			int boost_3 = RunGameData.Instance.userData.boost_3;
			int boost_4 = RunGameData.Instance.userData.boost_4;
			int boost_5 = RunGameData.Instance.userData.boost_5;
			int max_heart = RunGameData.Instance.userData.max_heart;
			int heart = RunGameData.Instance.userData.heart;
			int coin = RunGameData.Instance.userData.coin;
			int point = RunGameData.Instance.userData.point;
			int daycnt = RunGameData.Instance.userData.daycnt;
			int payment_cnt = RunGameData.Instance.userData.payment_cnt;
			int game_charcter = RunGameData.Instance.userData.game_charcter;
			string user_image = RunGameData.Instance.userData.user_image;
			int event_code = RunGameData.Instance.userData.event_code;

			// When lives are at or above the cap, RestLifeTimer is zeroed and DateOfExit emptied.
			// Example: heart 5 and max_heart 5 resets both, while heart 4 leaves them as they
			// were.
			if (heart >= max_heart) {
				PlayerPrefs.SetFloat ("RestLifeTimer", 0);
				PlayerPrefs.SetString ("DateOfExit", string.Empty);
			}
			
			// Server values overwrite the local PlayerPrefs copies.
			PlayerPrefs.SetInt ("MoneyCoins", coin);
			PlayerPrefs.SetInt ("MoneyPoints", point);
			PlayerPrefs.SetInt ("CapOfLife", max_heart);
			PlayerPrefs.SetInt ("Lifes", heart);

			PlayerPrefs.SetInt("PaymentCnt", payment_cnt);
			PlayerPrefs.SetString ("UserImage", user_image);
			
			_inven.coin = coin;
			// Tells callers polling IsUpdateInventory that coins and lives are fresh.
			_isUpdateInventory = true;
		}
	}

	public void AddCouponToInventory(int couponID, int couponTp, string roomCode) {
		if (!PlayFabClientAPI.IsClientLoggedIn()) {
			return;
		}
		
		StartCoroutine(addUserInventory(couponID, couponTp, roomCode));
	}
	
	IEnumerator addUserInventory (int couponID, int couponTp, string roomCode)
	{
		string deviceId = SystemInfo.deviceUniqueIdentifier;
		string userId = PlayerPrefs.GetString("UserId", string.Empty);

		WWWForm form = new WWWForm();
		form.AddField("deviceId", deviceId);
		form.AddField("userId", userId);
		form.AddField("idx", couponID);
		form.AddField("couponTp", couponTp);
		form.AddField("roomCode", roomCode);

		string url = string.Format(RunGameData.Instance.urlPrefix, "json_run_userinventory_add");
		WWW www = new WWW(url, form);
		yield return www;

		Debug.Log ("json_run_userinventory_add www.text : " + www.text);
		Debug.Log ("www.error : " + www.error);
		
		// Cleared before the reply is checked, so after an error IsUpdateInventory stays false
		// until a later reload succeeds.
		_isUpdateInventory = false;
		if(www.isDone && www.error == null)
		{
			UpdateInventory();

			// An empty roomCode also sends the same id to the pickup endpoint through
			// AddFreeCoupon, under category "001".
			if(roomCode == string.Empty) {
				AddFreeCoupon(couponID);
			}
		}
	}

	public void UpdateCouponToInventory(int couponId, string mobile) {
		if (!PlayFabClientAPI.IsClientLoggedIn()) {
			return;
		}
		
		StartCoroutine(updateUserInventory(couponId, mobile));
	}
	
	IEnumerator updateUserInventory (int couponId, string mobile)
	{
		string deviceId = SystemInfo.deviceUniqueIdentifier;
		string userId = PlayerPrefs.GetString("UserId", string.Empty);

		WWWForm form = new WWWForm();
		form.AddField("userId", userId);
		form.AddField("pridx", couponId);
		form.AddField("mobile", mobile);

		string url = string.Format(RunGameData.Instance.urlPrefix, "json_run_userinventory_update");
		WWW www = new WWW(url, form);
		yield return www;

		Debug.Log ("json_run_userinventory_update www.text : " + www.text);
		Debug.Log ("www.error : " + www.error);
		
		// Same ordering as in addUserInventory: the flag goes false first and becomes true only
		// after the chained reload finishes.
		_isUpdateInventory = false;
		if(www.isDone && www.error == null)
		{
			UpdateInventory();
		}
	}
	
	/// <summary>
	/// Unlike the other public calls, this one has no login check.
	/// </summary>
	public void AddFreeCoupon(int itemId) {
		StartCoroutine(updateFreeCoupon(itemId));
	}
	
	IEnumerator updateFreeCoupon (int itemId)
	{
		string userId = PlayerPrefs.GetString("UserId", string.Empty);
		
		WWWForm form = new WWWForm();
		form.AddField("userId", userId);
		form.AddField("itemId", itemId);
		form.AddField("categoryCode", "001");
		
		string url = string.Format(RunGameData.Instance.urlPrefix, "json_run_coin_pickup");
		WWW www = new WWW(url, form);
		yield return www;

		Debug.Log ("json_run_coin_pickup www.text : " + www.text);
		Debug.Log ("www.error : " + www.error);

		if(www.isDone && www.error == null)
		{
			RunGameData.Instance.ConvertResultFlag(www.text);
			
			// Unlike updatePickupCoin, a "Y" here leaves the coin count as it is and only resets
			// the egg spawner.
			switch(RunGameData.Instance.resultFlag.result_flag)
			{
			case "N":				
				break;
				
			case "Y":

				RandomEggSpawner.GetInstance().ResetSpawn(true);
				break;
			}
		}
	}
	///////////////////////////////////////////////////////////////////////////
	//DB : Total Score
	public void UpdateScoreFromDB()
	{
		if (!PlayFabClientAPI.IsClientLoggedIn()) { return; }

		GetPlayerStatisticsRequest request = new GetPlayerStatisticsRequest();
		request.StatisticNames = new List<string>();
		request.StatisticNames.Add("Score");			//get from character leaderboard
		
		PlayFabClientAPI.GetPlayerStatistics (request,
		                                      (GetPlayerStatisticsResult result) => {
			// If no statistic named Score comes back, for example for a player with no score yet,
			// _totalScore keeps its local value.
			foreach(var eachStat in result.Statistics) {
				if(eachStat.StatisticName == "Score")
				{
					_totalScore = eachStat.Value;
				}
			}
			
			Debug.Log("Successfully get player score from db, Total Score: " + _totalScore);
		},
		                                      (PlayFabError error) => {
			Debug.Log("Got error get player score from db, Total Score: " + _totalScore);
			Debug.Log(error.ErrorDetails);
		});
	}

	//--------------------------------------
	// Leaderboard
	//
	public void UpdateScoreListFromDB () {
		if (!PlayFabClientAPI.IsClientLoggedIn()) { return; }

		// Cleared before the call, so IsUpdateScoreList reads false while the request is pending
		// and stays false if it fails.
		_isUpdatedDB_scorelist = false;

		var request = new GetLeaderboardRequest {
			MaxResultsCount = 100,
			StatisticName = "Score"		//get from character leaderboard
		};
		
		PlayFabClientAPI.GetLeaderboard(request,
		                                (GetLeaderboardResult result) => {
			Debug.Log("Successfully got score leaderboard from db.");
			
			// Clear empties the list handed out earlier by GetScoreList, and _scorelist then
			// points to a new copy, so callers must fetch it again.
			_scorelist.Clear();
			_scorelist = new List<PlayerLeaderboardEntry>(result.Leaderboard);
			
			foreach(var eachPlayer in _scorelist) {
				// If the player appears in these entries, the server value overwrites _totalScore.
				if(eachPlayer.PlayFabId == _playFabID) {
					_totalScore = eachPlayer.StatValue;
				}
				
				Debug.Log(eachPlayer.Position + " Rank, Score: " + eachPlayer.StatValue + ", Name: " + eachPlayer.DisplayName + ", ID" + eachPlayer.PlayFabId);
			}
			
			_isUpdatedDB_scorelist = true;
		},
		                                (PlayFabError error) => {
			Debug.Log("Got error request get score leaderboard from db.");
			Debug.Log(error.ErrorDetails);
		}
		                                );
	}
	
	public void UpdateScoreAroundPlayerFromDB() {
		if (!PlayFabClientAPI.IsClientLoggedIn()) { return; }
		
		var request = new GetLeaderboardAroundPlayerRequest {
			MaxResultsCount = 5,
			StatisticName = "Score"		//get from character leaderboard
		};
		
		PlayFabClientAPI.GetLeaderboardAroundPlayer(request,
		                                            (GetLeaderboardAroundPlayerResult result) => {
			Debug.Log("Successfully got score around player from character leaderboard.");
			
			_scorelist_aroundPlayer.Clear();
			_scorelist_aroundPlayer = new List<PlayerLeaderboardEntry>(result.Leaderboard);
			
			foreach(var eachPlayer in _scorelist_aroundPlayer) {
				if(eachPlayer.PlayFabId == _playFabID) {
					_totalScore = eachPlayer.StatValue;
				}
				
				Debug.Log(eachPlayer.Position + " Rank, Score: " + eachPlayer.StatValue + ", Name: " + eachPlayer.DisplayName + ", ID" + eachPlayer.PlayFabId);
			}
			
			// Sets the same flag as the full leaderboard, so IsUpdateScoreList cannot tell which
			// list was refreshed.
			_isUpdatedDB_scorelist = true;
		},
		                                            (PlayFabError error) => {
			Debug.Log("Got error request get score around player from character leaderboard.");
			Debug.Log(error.ErrorDetails);
		}
		                                            );
	}

	//////////////////////////
	//hide data
	public void GetUserData(string playFabID) {
		if (!PlayFabClientAPI.IsClientLoggedIn()) { return; }
		
		var request = new GetUserDataRequest() { 
			PlayFabId = playFabID, 
			Keys = new List<string> {"HIDE"}
		};
		PlayFabClientAPI.GetUserData(request, 
		                             (result) => {
			Debug.Log("Got user data:");
			if ((result.Data == null) || (result.Data.Count == 0))
			{
				Debug.Log("No user data available");
			}
			else
			{
				foreach (var item in result.Data)
				{
					// Any stored number of 1 or more hides the player, e.g. "0" gives false and
					// "2" gives true. int.Parse throws on non-numeric text, ending the loop.
					if (item.Key == "HIDE") { _isHide = int.Parse(item.Value.Value) >= 1; }
					Debug.Log("    " + item.Key + " == " + item.Value.Value);
				}
			}
		}, (error) => {
			Debug.Log("Got error retrieving user data:");
			Debug.Log(error.ErrorMessage);
		});
	}
	
	/// <summary>
	/// Writes two fixed key-value pairs to the logged-in player's user data; success and failure
	/// are only logged.
	/// </summary>
	public void SetUserData() {
		if (!PlayFabClientAPI.IsClientLoggedIn()) { return; }
		
		var request = new UpdateUserDataRequest() {
			Data = new Dictionary<string, string>() {
				{"Ancestor", "Arthur"}, 
				{"Successor", "Fred"}	
			}
		};
		PlayFabClientAPI.UpdateUserData(request,
		                                (result) => { 
			Debug.Log("Successfully updated user data");
		}, (error) => {
			Debug.Log("Got error setting user data Ancestor to Arthur");
			Debug.Log(error.ErrorDetails);
		});
	}
	
	/// <summary>
	/// The login check comes before the additions, so points added while logged out are not counted
	/// at all.
	/// </summary>
	public void AddScore(float score) {
		if (!PlayFabClientAPI.IsClientLoggedIn()) { return; }
		
		_score += score;
		_totalScore += score;
		
		// Sends only whole points. Example: _score 0.4 plus AddScore(0.8) gives 1.2, so 1 point is
		// sent and _oldScore becomes 1, and the 0.2 remainder waits for later calls.
		if ((_score - _oldScore) < 1) { return; }
		
		int points = (int)(_score - _oldScore);
		_oldScore += points;
		
		UpdatePlayerStatisticsRequest request = new UpdatePlayerStatisticsRequest();
		request.Statistics = new List<StatisticUpdate>();
		StatisticUpdate statistic = new StatisticUpdate();
		
		statistic.StatisticName = "Score";
		// Sends the new whole-point increment, not the running total.
		statistic.Value = points;
		request.Statistics.Add(statistic);
		
		PlayFabClientAPI.UpdatePlayerStatistics (request,
		                                         (UpdatePlayerStatisticsResult result) => {
		},
		                                         
		                                         (PlayFabError error) => {
			Debug.Log("Got error add score to db, Total Score: " + _totalScore);
			Debug.Log(error.ErrorDetails);
		});
	}
}
