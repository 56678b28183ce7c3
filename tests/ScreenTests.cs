/*
 * Drives the title screen's panels: coin store, inventory, ranking, profile, message boxes, and
 * the title-data and player-data readers. Most tests log in as a guest, call a button handler
 * directly, run the loop briefly, then assert on texts, active objects and PlayerPrefs. A guest
 * reads 3 coins after login, so every coin total here counts from 3. OpenURL calls are checked
 * through the captured log text.
 */
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : GameTest
{
	[Fact]
	public void APurchaseRefusedByBillingIsRecordedAsNAndOneLetThroughAddsItsCoins()
	{
		LoginGuest().OnBCoinStore();
		UICoinStore store = Get<UICoinStore>("UICoinStore");
		// Without letNextPurchaseSucceed the purchase is refused. While it is pending, pay button
		// 1 is disabled and StoreLoading shows.
		store.OnBuyBtn_1();
		Assert.False(store.payBtn_1.enabled);
		Assert.True(IsActive("StoreLoading"));
		EngineLoop.Run(2f);

		Assert.Equal(Say("store_payment_cancel"), TextOf("TitleDialogText"));
		// The server records one payment whose fourth column is N, the store UI is restored, and
		// coins stay at 3.
		Assert.Equal("N", server.payments.Single()[3]);
		Assert.True(store.payBtn_1.enabled);
		Assert.False(IsActive("StoreLoading"));
		Assert.Equal(3, PlayerPrefs.GetInt("MoneyCoins", 0));

		// One purchase is let through: pack 3 raises coins from 3 to 8, and PaymentCnt counts only
		// this success.
		GoogleIAB.letNextPurchaseSucceed();
		store.OnBuyBtn_3();
		EngineLoop.Run(2f);

		Assert.Equal(Say("store_payment_success"), TextOf("TitleDialogText"));
		Assert.Equal(8, PlayerPrefs.GetInt("MoneyCoins", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("PaymentCnt", 0));
	}

	[Fact]
	public void AnAdWatchedToItsEndGivesAFreeCoin()
	{
		LoginGuest().OnBCoinStore();
		UICoinStore store = Get<UICoinStore>("UICoinStore");
		EngineLoop.Run(0.1f);
		// The ad button is interactable after a short run, and one finished ad raises coins from 3
		// to 4.
		Assert.True(store._BtnUnityAds.interactable);
		store.OnBtnUnityAds();
		EngineLoop.Run(1f);

		Assert.Equal(Say("store_coin_paid"), TextOf("TitleDialogText"));
		Assert.Equal(4, PlayerPrefs.GetInt("MoneyCoins", 0));

		store.OnButton_Privacy();
		Assert.Contains("OpenURL: " + GameConfig.privacyUrl, log.ToString());
		store.OnBClose();
		EngineLoop.Run(0.1f);
		Assert.False(IsActive("UICoinStore"));
	}

	[Fact]
	public void TheInventoryListsCouponsAndSendingANumberMarksOneWaiting()
	{
		UITitle title = LoginGuest();
		// Two coupons give two rows under UIInventory/Content. The first row's description joins
		// the name key, the display name Coffee and the info text, and both new coupons start with
		// NewAni on.
		PlayerData.GetInstance().AddCouponToInventory(1, 0, "R001");
		PlayerData.GetInstance().AddCouponToInventory(2, 0, "R001");
		EngineLoop.Run(0.5f);
		title.OnBIventory();
		EngineLoop.Run(0.5f);

		Assert.Equal("3", TextOf("InventoryCoin"));
		Assert.Equal(2, GameObject.Find("UIInventory/Content").transform.childCount);
		Assert.Equal(Say("inventory_coupon_name") + "Coffee\n" + Say("inventory_coupon_info"), TextOf("Coupon0/Desc"));
		Assert.True(IsActive("Coupon0/NewAni"));
		Assert.False(IsActive("Coupon0/Message"));

		// one field left empty: nothing is sent
		Get<InputField>("Coupon0/Number1").text = "010";
		Get<InputField>("Coupon0/Number2").text = "1234";
		GameObject.Find("Coupon0").SendMessage("OnSendToAdmin");
		EngineLoop.Run(0.5f);
		Assert.False(IsActive("Coupon0/Message"));

		// With the third field filled, OnSendToAdmin goes through; SendMessage reaches it by name
		// on any component of Coupon0.
		Get<InputField>("Coupon0/Number3").text = "5678";
		GameObject.Find("Coupon0").SendMessage("OnSendToAdmin");
		EngineLoop.Run(0.5f);

		// listed again from the server
		Assert.Equal(Say("inventory_coupon_wait"), TextOf("Coupon0/Message"));
		// The sent coupon loses its new marker, while the unsent Coupon1 keeps it.
		Assert.False(IsActive("Coupon0/NewAni"));
		Assert.True(IsActive("Coupon1/NewAni"));
	}

	[Fact]
	public void TheRankingListsScoresHighToLowAndTheProfileShowsNicknameAndCoins()
	{
		// Another account posts 5 before the guest logs in. The guest's AddScore calls of 1 and 2
		// total 3, so the list reads 5 then 3.
		PlayFabClientAPI.LoginWithAndroidDeviceID(new LoginWithAndroidDeviceIDRequest { AndroidDeviceId = "other", CreateAccount = true }, r => { }, e => { });
		PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest { Statistics = new List<StatisticUpdate> { new StatisticUpdate { StatisticName = "Score", Value = 5 } } }, r => { }, e => { });
		UITitle title = LoginGuest();
		PlayerData.GetInstance().AddScore(1f);
		PlayerData.GetInstance().AddScore(2f);
		title.OnBRanking();
		EngineLoop.Run(0.1f);

		// The empty last element comes from the trailing newline, and trimming carriage returns
		// lets either line ending pass.
		Assert.Equal(new string[] { "1.  5", "2.  3", "" }, TextOf("RankingList").Split('\n').Select(l => l.TrimEnd('\r')).ToArray());

		title.OnBProfile();
		// The nickname is the generated Guest name stored under NickNm.
		Assert.StartsWith("Guest", TextOf("ProfileNickname"));
		Assert.Equal(PlayerPrefs.GetString("NickNm", string.Empty), TextOf("ProfileNickname"));
		Assert.Equal("3", TextOf("ProfileCoin"));
	}

	[Fact]
	public void MessageBoxesShowAndHideAndUIMainsOkLeavesTheRoom()
	{
		UITitle title = LoginGuest();
		UIMain main = UIMain.GetInstance();
		// With isAlreadyConnect set, OK on UIMain's box both hides it and leaves the Photon room
		// joined just before.
		main.ShowMessageBox("hello");
		Assert.Equal("hello", TextOf("MainMessageText"));
		PhotonNetwork.ConnectUsingSettings(GameConfig.appVersion_android);
		PhotonNetwork.JoinOrCreateRoom("R001", new RoomOptions { MaxPlayers = 4 }, TypedLobby.Default);
		main.isAlreadyConnect = true;
		main.OnMessageBoxOk();
		Assert.False(main.IsActiveMessageBox());
		Assert.False(PhotonNetwork.inRoom);

		UITutorialBox tutorial = UITutorialBox.GetInstance();
		tutorial.ShowMessageBox();
		Assert.True(tutorial.IsActiveMessageBox());
		Assert.Equal(Say("etc_egg_tutorial"), TextOf("TutorialText"));
		tutorial.OnMessageBoxOk();
		Assert.False(tutorial.IsActiveMessageBox());

		title.showMsgDialog("hi");
		Assert.True(IsActive("TitleDialog"));
		title.hideMsgDialog();
		Assert.False(IsActive("TitleDialog"));

		title.OnBRateUs();
		Assert.Contains("OpenURL: " + GameConfig.marketUrl, log.ToString());
	}

	[Fact]
	public void TitleDataReadsTitleDataAndTheSingleLimit()
	{
		// The title data supplies 45 and 4, which come back through the getters. The clairvoyance
		// time is not set here yet reads 30, and the config read leaves SingleLimit at 3.
		PlayFabClientAPI.titleData["MaxTransperencyTime"] = "45";
		PlayFabClientAPI.titleData["MaxItemList"] = "4";
		LoginGuest();
		TitleData data = TitleData.GetInstance();
		data.GetClientData();
		data.GetConfigData();
		EngineLoop.Run(0.2f);

		Assert.True(data.IsGetDB());
		Assert.Equal(45, data.GetMaxTransperencyTime());
		Assert.Equal(30, data.GetMaxClairvoyanceTime());
		Assert.Equal(4, data.GetMaxItemList());
		Assert.Equal(3, PlayerPrefs.GetInt("SingleLimit", 0));
	}

	[Fact]
	public void PlayerDataReadsTheHideFlagAndTheLeaderboardAroundThePlayer()
	{
		LoginGuest();
		string id = PlayerPrefs.GetString("UserId", string.Empty);
		PlayerData player = PlayerData.GetInstance();
		player.GetUserData(id);
		Assert.False(player.IsHide());
		// Writing HIDE as 1 and calling GetUserData again turns IsHide true.
		PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest { Data = new Dictionary<string, string> { { "HIDE", "1" } } }, r => { }, e => { });
		player.GetUserData(id);
		Assert.True(player.IsHide());

		// After AddScore(1), the around-player list contains this player with 1, and the update
		// flag is set.
		player.AddScore(1f);
		player.UpdateScoreAroundPlayerFromDB();
		Assert.Contains(player._scorelist_aroundPlayer, e => e.PlayFabId == id && e.StatValue == 1);
		Assert.True(player.IsUpdateScoreList());
	}
}
