/*
 * Tests the multiplayer lobby from login to room entry. A guest opens multiplayer, then each test
 * reads the room banners, taps them, answers the join dialogs and checks Photon's room state and
 * the MoneyCoins count in PlayerPrefs. StartMultiPlay and Tap wrap the two steps most tests
 * repeat. Each ends with an engine run, so the UI has caught up before anything is asserted. Every
 * refusal is expected to put its message, looked up through Say, into a dialog text.
 */
using System;
using UnityEngine;
using Xunit;

public class MultiPlayTests : GameTest
{
	/// <summary>
	/// Scene path of the lobby UI. Banner lookups add /RoomListContent/ and the room code, which is
	/// also the banner object's name.
	/// </summary>
	const string Lobby = "/MultiPlay/Canvas/UILobby";

	/// <summary>
	/// Runs the loop for 1.5 after opening multiplayer, so the connection and room list exist
	/// before the lobby singleton is returned.
	/// </summary>
	UIRoomList StartMultiPlay()
	{
		LoginGuest().OnMultiPlay();
		EngineLoop.Run(1.5f);
		return UIRoomList.GetInstance();
	}

	/// <summary>
	/// Calls the start handler of the banner named roomCode. The short run afterwards lets the
	/// dialog appear before the caller reads it.
	/// </summary>
	static void Tap(string roomCode)
	{
		Get<RoomBanner>(Lobby + "/RoomListContent/" + roomCode).OnClick_GameStart();
		EngineLoop.Run(0.5f);
	}

	[Fact]
	public void AWrongDeviceClockShowsTheSetupMessage()
	{
		UITitle title = LoginGuest();
		// A one-hour clock offset on the server is enough to refuse entry: the title dialog shows
		// setup_time and the multiplayer root stays inactive.
		server.clockOffset = TimeSpan.FromHours(1);
		title.OnMultiPlay();
		EngineLoop.Run(0.5f);

		Assert.Equal(Say("setup_time"), TextOf("TitleDialogText"));
		Assert.False(IsActive("MultiPlay"));
	}

	[Fact]
	public void ConnectingListsTheRoomsAsBannersWithPlayersAndTimers()
	{
		// Set before connecting, so the banners are built under comma decimals; the exact 37.5665f
		// at the end shows the latitude still parses.
		UseCommaDecimals();
		StartMultiPlay();

		Assert.True(PhotonNetwork.connectedAndReady);
		Assert.False(IsActive("Title"));
		Assert.Equal(3, GameObject.Find(Lobby + "/RoomListContent").transform.childCount);
		Assert.Equal("0/4", TextOf(Lobby + "/RoomListContent/R001/MaxPlayers"));
		// The regex accepts any countdown from 02:00:00 to 03:59:59 for R001, while R003's timer
		// sits at zero.
		Assert.Matches(@"^0[23]:[0-5]\d:[0-5]\d$", TextOf(Lobby + "/RoomListContent/R001/Timer"));
		Assert.Equal("00:00:00", TextOf(Lobby + "/RoomListContent/R003/Timer"));
		Assert.Equal(37.5665f, Get<RoomBanner>(Lobby + "/RoomListContent/R001").latitude);
	}

	[Fact]
	public void PayingACoinJoinsAndARoomEnteredBeforeIsJoinedWithoutOne()
	{
		UIRoomList lobby = StartMultiPlay();
		Tap("R001");
		// Confirming pays one coin, leaving 2, and swaps the lobby for the game UI.
		Assert.Equal(Say("room_enter_coin"), TextOf("JoinRoomText"));
		lobby.OnJoinRoomOk();
		EngineLoop.Run(0.5f);

		Assert.True(PhotonNetwork.inRoom);
		Assert.Equal(2, PlayerPrefs.GetInt("MoneyCoins", 0));
		Assert.True(IsActive("/MultiPlay/Canvas/UIGame"));
		Assert.False(IsActive(Lobby));

		// On a second tap the room is remembered: the no-coin text is formatted with the room's
		// display name, and joining leaves MoneyCoins at 2.
		PhotonNetwork.LeaveRoom();
		EngineLoop.Run(0.2f);
		Tap("R001");
		Assert.Equal(string.Format(Say("game_enter_nocoin"), "City Hall Coin Rush"), TextOf("JoinRoomText"));
		lobby.OnJoinRoomOk();
		EngineLoop.Run(0.5f);

		Assert.True(PhotonNetwork.inRoom);
		Assert.Equal(2, PlayerPrefs.GetInt("MoneyCoins", 0));
	}

	[Fact]
	public void EachRefusalOnTheWayIntoARoomShowsItsMessage()
	{
		UIRoomList lobby = StartMultiPlay();
		Tap("R003");
		// R003, whose timer reads 00:00:00, is refused with a message that is just its code.
		Assert.Equal("R003", TextOf("LobbyMessageText"));
		lobby.OnMessageBoxOk();

		// four players stay in R001
		PhotonNetwork.JoinOrCreateRoom("R001", new RoomOptions { MaxPlayers = 4 }, TypedLobby.Default);
		// PlayerCount is set to 5 while this client is inside. After it leaves, 4 remain and the
		// banner reads 4/4, so confirming gives room_full without entering.
		PhotonNetwork.GetRoomList()[0].PlayerCount = 5;
		PhotonNetwork.LeaveRoom();
		EngineLoop.Run(1f);
		Assert.Equal("4/4", TextOf(Lobby + "/RoomListContent/R001/MaxPlayers"));
		Tap("R001");
		lobby.OnJoinRoomOk();
		Assert.Equal(Say("room_full"), TextOf("LobbyMessageText"));
		Assert.False(PhotonNetwork.inRoom);
		lobby.OnMessageBoxOk();

		// With zero coins the tap is refused at once, and dismissing the message opens the coin
		// store.
		PlayerPrefs.SetInt("MoneyCoins", 0);
		Tap("R002");
		Assert.Equal(Say("store_coin_empty"), TextOf("LobbyMessageText"));
		lobby.OnMessageBoxOk();
		EngineLoop.Run(0.1f);
		Assert.True(IsActive("UICoinStore"));

		// Coins are restored, so the location check is the one that fails; dismissing setup_gps
		// returns to the title.
		PlayerPrefs.SetInt("MoneyCoins", 3);
		Input.location.Stop();
		Tap("R002");
		Assert.Equal(Say("setup_gps"), TextOf("LobbyMessageText"));
		lobby.OnMessageBoxOk();
		EngineLoop.Run(0.1f);
		Assert.True(IsActive("Title"));
		Assert.False(IsActive("MultiPlay"));
		Assert.False(PhotonNetwork.inRoom);
	}

	[Fact]
	public void CloakAndGlassNeedThreeCoinsAndTheGlassIsOffWhileHoldingTheEgg()
	{
		UITitle title = LoginGuest();
		PlayerData.GetInstance().UpdateInventory();
		// Skips the lobby: the multiplayer root is activated by hand and R001 is joined straight
		// through Photon.
		title._MultiPlay.SetActive(true);
		PhotonNetwork.ConnectUsingSettings(GameConfig.appVersion_android);
		PhotonNetwork.JoinOrCreateRoom("R001", new RoomOptions { MaxPlayers = 4 }, TypedLobby.Default);
		EngineLoop.Run(0.5f);
		Assert.True(IsActive("CloakAble"));
		Assert.True(IsActive("GlassAble"));

		// Holding the egg disables only the glass, and its disabled handler explains it with
		// item_glass_info.
		GameManager.GetInstance()._isHaveEgg = true;
		EngineLoop.Run(0.1f);
		Assert.True(IsActive("CloakAble"));
		Assert.True(IsActive("GlassDisable"));
		Get<UpdateItemAbleGlass>("Glass").OnBItemDisable();
		Assert.Equal(Say("item_glass_info"), TextOf("MainMessageText"));

		// Spending a coin leaves fewer than the three coins the items need, so both show disabled.
		// The glass now gives item_glass_use_info because the egg is no longer held.
		GameManager.GetInstance()._isHaveEgg = false;
		PlayerData.GetInstance().SpendCoin(1, 0, "R001");
		EngineLoop.Run(0.5f);
		Assert.True(IsActive("CloakDisable"));
		Assert.True(IsActive("GlassDisable"));
		// The disabled cloak Button is not interactable, yet calling its handler directly still
		// shows the info text.
		Assert.False(Get<UnityEngine.UI.Button>("CloakDisable").interactable);
		Get<UpdateItemAbleCloak>("Cloak").OnBItemDisable();
		Assert.Equal(Say("item_cloak_info"), TextOf("MainMessageText"));
		Get<UpdateItemAbleGlass>("Glass").OnBItemDisable();
		Assert.Equal(Say("item_glass_use_info"), TextOf("MainMessageText"));
	}
}
