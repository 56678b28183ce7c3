/*
 * Plays the single-player map flow. After login and single play, the server's item list shows up
 * both as objects under Box_List and as map markers labelled with distances. Tests tap objects by
 * sending OnMouseDown, then read coins from PlayerPrefs and PlayerData and the labels through
 * MarkerLabels. StartSinglePlay runs the loop for 2 so the list has loaded. Each 1 + 2 * n count
 * is the player's marker plus two markers per item still standing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SinglePlayTests : GameTest
{
	UITitle StartSinglePlay()
	{
		UITitle title = LoginGuest();
		title.OnSinglePlay();
		EngineLoop.Run(2f);
		return title;
	}

	/// <summary>
	/// Returns each marker's label in marker order, so tests can look for distance texts.
	/// </summary>
	static List<string> MarkerLabels()
	{
		return OnlineMaps.instance.markers.Select(m => m.label).ToList();
	}

	[Fact]
	public void TheIntroEndsAndTheSingleAndMultiButtonsShow()
	{
		LoginGuest();
		// The single-play button is hidden right after login; after 2.5 both mode buttons show.
		Assert.False(IsActive("BtnSingle"));
		EngineLoop.Run(2.5f);
		Assert.True(IsActive("BtnSingle"));
		Assert.True(IsActive("BtnMulti"));
	}

	[Fact]
	public void TheServersCoinsBecomeObjectsAndMarkersWithTheirDistances()
	{
		StartSinglePlay();

		Assert.False(IsActive("/SinglePlay/Canvas/Loading"));
		Assert.False(IsActive("/SinglePlay/Canvas/Background"));
		// the player's marker, then an item marker and a blink marker an item: four coins and an egg
		Assert.Equal(1 + 2 * 5, OnlineMaps.instance.markers.Count);
		List<string> labels = MarkerLabels();
		// Distances below a kilometre are whole metres and those above it are kilometres, as in
		// the meter tests.
		Assert.Contains("36m", labels);
		Assert.Contains("301m", labels);
		Assert.Contains("1.5km", labels);
		// the coin 8 km away is destroyed, the others stand
		Assert.Equal(4, GameObject.Find("Box_List").transform.childCount);
		Assert.Equal(3, PlayerPrefs.GetInt("SingleLimit", 0));

		// a device with comma decimals reads the server's dotted coordinates the same
		UseCommaDecimals();
		// Spawning again under comma decimals brings back the 36m label.
		RandomEggSpawner.GetInstance().ResetSpawn(true);
		EngineLoop.Run(2f);
		Assert.Contains("36m", MarkerLabels());
	}

	[Fact]
	public void AFailedItemListIsAskedForAgainUntilItComes()
	{
		// While failPath names the item-list request it fails and the loading screen stays; once
		// cleared, retries bring the list within 7.
		server.failPath = "json_item_single_list";
		StartSinglePlay();
		Assert.True(IsActive("/SinglePlay/Canvas/Loading"));

		server.failPath = null;
		EngineLoop.Run(7f);
		Assert.False(IsActive("/SinglePlay/Canvas/Loading"));
		Assert.Equal(1 + 2 * 5, OnlineMaps.instance.markers.Count);
	}

	[Fact]
	public void WithoutCameraPermissionSinglePlayShowsTheSetupMessage()
	{
		UITitle title = LoginGuest();
		// Without camera permission the setup_camera dialog shows and single play never activates.
		Application.cameraPermission = false;
		title.OnSinglePlay();
		EngineLoop.Run(0.5f);

		Assert.Equal(Say("setup_camera"), TextOf("TitleDialogText"));
		Assert.False(IsActive("SinglePlay"));
	}

	[Fact]
	public void TappingANearCoinAddsACoinAndReloadsTheRest()
	{
		StartSinglePlay();
		// Tapping the far coin leaves 3 coins. Box_List/0, the 36m coin, adds one to both counts,
		// and the reload removes its two markers.
		GameObject far = GameObject.Find("/Box_List/1");
		far.SendMessage("OnMouseDown");
		EngineLoop.Run(1f);
		Assert.Equal(3, PlayerPrefs.GetInt("MoneyCoins", 0));

		GameObject.Find("/Box_List/0").SendMessage("OnMouseDown");
		EngineLoop.Run(3f);

		Assert.Equal(4, PlayerPrefs.GetInt("MoneyCoins", 0));
		Assert.Equal(4, PlayerData.GetInstance().GetCoin());
		Assert.Equal(1 + 2 * 4, OnlineMaps.instance.markers.Count);
		Assert.DoesNotContain("36m", MarkerLabels());
	}

	[Fact]
	public void TappingTheNearEggPutsItsCouponInTheInventoryAndTakesItOffTheMap()
	{
		StartSinglePlay();
		Assert.Contains("28m", MarkerLabels());

		// The 28m egg gives a Clothes coupon instead of a coin, leaving coins at 3 and taking its
		// two markers off the map.
		GameObject.Find("/Box_List/4").SendMessage("OnMouseDown");
		EngineLoop.Run(3f);

		PlayerData.stCoupon coupon = Assert.Single(PlayerData.GetInstance().GetInventory().coupon);
		Assert.Equal("Clothes", coupon.display_name);
		Assert.Equal(3, PlayerPrefs.GetInt("MoneyCoins", 0));
		Assert.Equal(1 + 2 * 4, OnlineMaps.instance.markers.Count);
		Assert.DoesNotContain("28m", MarkerLabels());
	}

	[Fact]
	public void PastTheDailyLimitATapShowsTheLimitMessage()
	{
		StartSinglePlay();
		// AddCoin for items 2, 3 and 4 raises coins from 3 to 6, which reaches the limit of 3. The
		// next tap only shows the message formatted with 3.
		foreach (int itemId in new int[] { 2, 3, 4 })
		{
			PlayerData.GetInstance().AddCoin(itemId);
			EngineLoop.Run(2f);
		}
		Assert.Equal(6, PlayerPrefs.GetInt("MoneyCoins", 0));

		GameObject.Find("/Box_List/0").SendMessage("OnMouseDown");
		EngineLoop.Run(2f);

		Assert.Equal(string.Format(Say("game_getcoin_info"), 3), TextOf("MainMessageText"));
		Assert.Equal(6, PlayerPrefs.GetInt("MoneyCoins", 0));
	}

	[Fact]
	public void HereFollowsThePlayerAndDraggingTheMapSwitchesToCompassMode()
	{
		LoginGuest();
		UIGPS gps = UIGPS.GetInstance();
		// OnBHere centres the map on the location fix. After a drag, the mode stops following: a
		// new fix moves UserPlayer to 37.6 while the map stays at 37.5.
		gps.OnBHere();
		Input.location.lastData = new LocationInfo { latitude = 37.5f, longitude = 127.0f };
		EngineLoop.Run(0.2f);
		double lng, lat;
		OnlineMaps.instance.GetPosition(out lng, out lat);
		Assert.Equal(37.5, lat, 3);
		Assert.Equal(127.0, lng, 3);

		GameObject.Find("Map").SendMessage("OnMouseDrag");
		EngineLoop.Run(0.1f);
		Input.location.lastData = new LocationInfo { latitude = 37.6f, longitude = 127.1f };
		EngineLoop.Run(0.2f);

		Assert.Equal(eGPS_Mode.GPS_MODE_NO_UPDATE_POSITION, gps.GetGPS_Mode());
		Assert.True(IsActive("BtnHere"));
		OnlineMaps.instance.GetPosition(out lng, out lat);
		Assert.Equal(37.5, lat, 3);
		Assert.Equal(37.6f, UserPlayer.GetInstance()._latitude, 3);
	}

	[Fact]
	public void TheDistanceLabelShowsFor5To50MetresAheadOfTheCamera()
	{
		LoginGuest();
		// Measured from the origin, z = 30 gives √(30² + 20²) ≈ 36.06, shown as 36m. z = 80 is
		// about 82.5, past 50, and z = −30 is behind, so only one distinct label appears.
		foreach (float z in new float[] { 30f, 80f, -30f })
		{
			GameObject obj = new GameObject("Egg" + z);
			obj.transform.position = new Vector3(0f, 20f, z);
			obj.AddComponent<UIMeterTextout>();
		}
		EngineLoop.Run(0.1f);

		Assert.Equal(new string[] { "36m" }, GUI.labels.Distinct().ToArray());
		Assert.Equal(9, GUI.labels.Count);
	}
}
