// The engine's part of the start: builds what the game's two scene files would hold, with blank
// placeholder art (empty sprites, textures and clips).
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder creates named GameObjects, adds the components the game scripts read and fills
/// those scripts' public fields. Names matter because commands reach objects through
/// GameObject.Find, which sees only active ones; an object built inactive becomes reachable only
/// after a script activates it.
/// </summary>
public static class Scenes
{
	// SceneManager.sceneBuilder: "Login", or the main scene for any other name.
	public static void Build(string name)
	{
		if (name == "Login")
			BuildLogin();
		else
			BuildMain();
	}

	public static void BuildLogin()
	{
		AddAudioPlayer();
		Obj<Camera>("Main Camera", null);

		// The inner call makes a root Canvas, UILogin sits on its child, and the login parts hang
		// below UILogin's object.
		UILogin login = Obj<UILogin>("UILogin", Obj("Canvas", null));
		GameObject ui = login.gameObject;
		login._logo = Animation("Logo", ui, 10, true).gameObject;
		login._Title = Obj("LoginTitle", ui);
		// The group starts inactive and its seven buttons are inactive too, so showing the group
		// alone still leaves every button hidden.
		login._login = Obj("LoginGroup", ui, false);
		login._login_google = Button("BtnGoogle", login._login, false);
		login._login_gamecenter = Button("BtnGameCenter", login._login, false);
		login._login_facebook = Button("BtnFacebook", login._login, false);
		login._login_google_eng = Button("BtnGoogleEng", login._login, false);
		login._login_gamecenter_eng = Button("BtnGameCenterEng", login._login, false);
		login._login_facebook_eng = Button("BtnFacebookEng", login._login, false);
		login._login_guest = Button("BtnGuest", login._login, false);
		// The same toggle object fills both agreeCheckBox and _agreeChk.
		login.agreeCheckBox = Obj<Toggle>("AgreeCheck", ui, false);
		login._agreeChk = login.agreeCheckBox.gameObject;
		login._agreeTxt = Obj<Text>("AgreeText", ui, false).gameObject;
		login._DialogPanel = Obj("AgreeDialog", ui, false);
		login._agreeAlertTxt = Obj<Text>("AgreeAlertText", login._DialogPanel);
		// Label is a Text child of the BtnTerms button inside the dialog; Button returns the
		// GameObject so that it can be the parent.
		login._agreeBtnLbl = Obj<Text>("Label", Button("BtnTerms", login._DialogPanel, true));
	}

	public static void BuildMain()
	{
		// Templates go under this inactive root, which keeps them hidden; UIInventory, UIRoomList
		// and RandomEgg copy them with Instantiate into live parents.
		GameObject prefabs = Obj("Prefabs", null, false);
		AddAudioPlayer();
		Obj<PlayerData>("PlayerData", null);
		Obj<TitleData>("TitleData", null);
		Obj<RoomList>("RoomList", null);
		Obj<UserPlayer>("UserPlayer", null);
		GameObject map = Obj("Map", null);
		map.AddComponent<OnlineMaps>();
		map.AddComponent<OnlineMapsGUITextureControl>();
		Obj<Camera>("Main Camera", null).transform.position = new Vector3(0f, 20f, 0f);

		GameObject canvas = Obj("Canvas", null);
		UIGPS gps = Obj<UIGPS>("UIGPS", canvas);
		gps._bhere = Button("BtnHere", gps.gameObject, false);
		gps._bcompass = Button("BtnCompass", gps.gameObject, true);

		UITitle title = Obj<UITitle>("UITitle", canvas);
		// _main is the whole canvas, not UITitle's own object.
		title._main = canvas;
		title._Title = Obj("Title", title.gameObject);
		title._sprAni_main = Animation("Intro", title._Title, 20, true);
		title._ButtonSingle = Animation("BtnSingle", title._Title, 5, false).gameObject;
		title._ButtonMulti = Animation("BtnMulti", title._Title, 5, false).gameObject;
		// These six buttons fill no field; only GameObject.Find reaches them, by name.
		foreach (string button in new string[] { "BtnInventory", "BtnRanking", "BtnProfile", "BtnCoinStore", "BtnRateUs", "BtnLogout" })
			Button(button, title._Title, true);
		title._DialogPanel = Obj("TitleDialog", canvas, false);
		title._DialogText = Obj<Text>("TitleDialogText", title._DialogPanel);

		// Each panel opened from the title starts inactive, and its GameObject goes into a UITitle
		// field.
		UIInventory inventory = Obj<UIInventory>("UIInventory", canvas, false);
		inventory._content = Obj("Content", inventory.gameObject).transform;
		inventory._coin = Obj<Text>("InventoryCoin", inventory.gameObject);
		// UIInventory copies this template into Content once per coupon.
		inventory._blockPrefab = CouponBlock(prefabs);
		title._Inventory = inventory.gameObject;

		UIRanking ranking = Obj<UIRanking>("UIRanking", canvas, false);
		ranking._list = Obj<Text>("RankingList", ranking.gameObject);
		title._Ranking = ranking.gameObject;

		UIProfile profile = Obj<UIProfile>("UIProfile", canvas, false);
		profile._nickname = Obj<Text>("ProfileNickname", profile.gameObject);
		profile._coin = Obj<Text>("ProfileCoin", profile.gameObject);
		title._Profile = profile.gameObject;

		UICoinStore store = Obj<UICoinStore>("UICoinStore", canvas, false);
		// The close button is a child of the canvas rather than of the store, and it starts
		// inactive.
		store._bclose = Button("BtnStoreClose", canvas, false);
		store._BtnUnityAds = Button("BtnUnityAds", store.gameObject, true).GetComponent<Button>();
		// Reflection fills payBtn_1 to payBtn_6 and payText_1 to payText_6 by name, and each text
		// is a child of its button. If there is no public field with that exact name, GetField
		// returns null and SetValue throws.
		for (int i = 1; i <= 6; i++)
		{
			GameObject pay = Button("PayBtn" + i, store.gameObject, true);
			typeof(UICoinStore).GetField("payBtn_" + i).SetValue(store, pay.GetComponent<Button>());
			typeof(UICoinStore).GetField("payText_" + i).SetValue(store, Obj<Text>("PayText" + i, pay));
		}
		store.m_background = Obj("StoreBackground", store.gameObject, false);
		store.m_loading = Obj("StoreLoading", store.gameObject, false);
		title._CoinStore = store.gameObject;

		UIMain main = Obj<UIMain>("UIMain", canvas);
		main._messageBox = Obj("MainMessageBox", main.gameObject, false);
		main._messageBoxText = Obj<Text>("MainMessageText", main._messageBox);

		UITutorialBox tutorial = Obj<UITutorialBox>("UITutorialBox", canvas);
		tutorial._messageBox = Obj("TutorialBox", tutorial.gameObject, false);
		tutorial._dialog_tutorial_text = Obj<Text>("TutorialText", tutorial._messageBox);

		// Both play modes are inactive roots outside the canvas; UIRoomList later hides _MultiPlay
		// and shows _Title again after a network error.
		title._SinglePlay = BuildSinglePlay(prefabs);
		title._MultiPlay = BuildMultiPlay(prefabs);
	}

	/// <summary>
	/// Builds the single-play root with its data, marker and ad scripts and a canvas, plus the
	/// spawner wired to the egg box template and the effects kept under prefabs. The root it
	/// returns is still inactive.
	/// </summary>
	static GameObject BuildSinglePlay(GameObject prefabs)
	{
		GameObject single = Obj("SinglePlay", null, false);
		Obj<SinglePlayDB>("SinglePlayDB", single);
		Obj<SinglePlayMarker>("SinglePlayMarker", single)._playerMarker = new Texture2D(32, 32);
		Obj<AdMobManager>("AdMobManager", single);
		GameObject canvas = Obj("Canvas", single);
		Obj<Slider>("Slider", canvas).value = 1f;

		RandomEggSpawner spawner = Obj<RandomEggSpawner>("RandomEggSpawner", single);
		// The egg box template sits under prefabs beside the two models; ChangeModel copies the
		// coin model for category "000" and the egg model for any other category.
		RandomEgg egg = Obj<RandomEgg>("EggBox", prefabs);
		// The meter text goes on the egg box itself, not on a child.
		egg._meterText = egg.gameObject.AddComponent<UIMeterTextout>();
		egg._anim = Obj("Anim", egg.gameObject);
		egg._coinModel = Obj("CoinModel", prefabs);
		egg._eggModel = Obj("EggModel", prefabs);
		spawner._boxObject = egg.gameObject;
		spawner._itemMarker = new Texture2D(32, 32);
		spawner._blinkMarker = new Texture2D(32, 32);
		spawner.effect_screen = Obj("EffectScreen", prefabs);
		spawner.effect = Obj("Effect", prefabs);
		spawner.m_background = Obj("Background", canvas);
		spawner.m_loading = Obj("Loading", canvas);
		return single;
	}

	/// <summary>
	/// Builds the multiplayer root: lobby and game panels under one canvas, both handed to
	/// UIManager, with the room banner template kept under prefabs. The root it returns is still
	/// inactive.
	/// </summary>
	static GameObject BuildMultiPlay(GameObject prefabs)
	{
		GameObject multi = Obj("MultiPlay", null, false);
		Obj<RoomCreateOrJoin>("RoomCreateOrJoin", multi);
		UIManager manager = Obj<UIManager>("UIManager", multi);
		GameObject canvas = Obj("Canvas", multi);

		UIRoomList lobby = Obj<UIRoomList>("UILobby", canvas);
		lobby._list = Obj("RoomListContent", lobby.gameObject).transform;
		// UIRoomList copies this banner once per room into RoomListContent and names each copy
		// after the room key.
		RoomBanner banner = Obj<RoomBanner>("RoomBanner", prefabs);
		banner.text_maxPlayers = Obj<Text>("MaxPlayers", banner.gameObject);
		banner.text_timer = Obj<Text>("Timer", banner.gameObject);
		lobby._bannerPrefab = banner.gameObject;
		lobby._messageBox = Obj("LobbyMessageBox", lobby.gameObject, false);
		lobby._messageBoxText = Obj<Text>("LobbyMessageText", lobby._messageBox);
		lobby._joinRoomBox = Obj("JoinRoomBox", lobby.gameObject, false);
		lobby._joinRoomText = Obj<Text>("JoinRoomText", lobby._joinRoomBox);
		manager._ui_lobby = lobby.gameObject;

		GameObject game = Obj("UIGame", canvas);
		game.AddComponent<GameManager>();
		UpdateItemAbleCloak cloak = Obj<UpdateItemAbleCloak>("Cloak", game);
		cloak._able = Button("CloakAble", cloak.gameObject, true);
		cloak._disable = Button("CloakDisable", cloak.gameObject, true);
		UpdateItemAbleGlass glass = Obj<UpdateItemAbleGlass>("Glass", game);
		glass._able = Button("GlassAble", glass.gameObject, true);
		glass._disable = Button("GlassDisable", glass.gameObject, true);
		Obj<Slider>("Slider", game).value = 1f;
		manager._ui_game = game;

		Obj("MessageBox", canvas, false);
		return multi;
	}

	/// <summary>
	/// Each AudioSource sits beside the script that plays on it, because AudioPlayer and
	/// SoundEffect fetch it with GetComponent. Both scene builders call this, so each scene gets
	/// its own player.
	/// </summary>
	static void AddAudioPlayer()
	{
		GameObject obj = Obj("AudioPlayer", null);
		obj.AddComponent<AudioSource>();
		AudioPlayer audio = obj.AddComponent<AudioPlayer>();
		// There is one blank clip, so 0 is the only index playBgm accepts.
		audio._bgm = new AudioClip[] { new AudioClip() };
		audio.effect_02 = Obj<SoundEffect>("Effect02", obj);
		audio.effect_03 = Obj<SoundEffect>("Effect03", obj);
		audio.gameEnter = Obj<SoundEffect>("GameEnter", obj);
		foreach (SoundEffect effect in new SoundEffect[] { audio.effect_02, audio.effect_03, audio.gameEnter })
		{
			effect.gameObject.AddComponent<AudioSource>();
			effect._clip = new AudioClip();
		}
	}

	static GameObject CouponBlock(GameObject prefabs)
	{
		UICouponBlock block = Obj<UICouponBlock>("CouponBlock", prefabs);
		GameObject obj = block.gameObject;
		block._coffee = new Sprite();
		block._icecream = new Sprite();
		block._sweet = new Sprite();
		block._book = new Sprite();
		block._cloth = new Sprite();
		block._event = new Sprite();
		block._new_spr_ani = Animation("NewAni", obj, 5, false).gameObject;
		block._coupon_image = Obj<Image>("CouponImage", obj);
		block._desc = Obj<Text>("Desc", obj);
		block._number_1 = Obj<InputField>("Number1", obj);
		block._number_2 = Obj<InputField>("Number2", obj);
		block._number_3 = Obj<InputField>("Number3", obj);
		block._send = Button("BtnSend", obj, true).GetComponent<Button>();
		block.msgBg = Obj("MsgBg", obj, false);
		block.message = Obj<Text>("Message", obj, false);
		return obj;
	}

	/// <summary>
	/// A null parent makes a scene root; active defaults to true, so only objects that start hidden
	/// pass false.
	/// </summary>
	static GameObject Obj(string name, GameObject parent, bool active = true)
	{
		GameObject obj = new GameObject(name);
		if (parent != null)
			obj.transform.SetParent(parent.transform);
		obj.SetActive(active);
		return obj;
	}

	/// <summary>
	/// Works like Obj but returns the added component of type T rather than the GameObject.
	/// </summary>
	static T Obj<T>(string name, GameObject parent, bool active = true) where T : Component
	{
		return Obj(name, parent, active).AddComponent<T>();
	}

	/// <summary>
	/// Adds an Image and a Button and returns the GameObject, so callers can hang children under it
	/// or fetch the Button.
	/// </summary>
	static GameObject Button(string name, GameObject parent, bool active)
	{
		GameObject obj = Obj(name, parent, active);
		obj.AddComponent<Image>();
		obj.AddComponent<Button>();
		return obj;
	}

	/// <summary>
	/// Makes a button object with a UISpriteAnimation holding that many blank sprite frames, for
	/// example 20 for Intro; a count of 0 gives an empty array.
	/// </summary>
	static UISpriteAnimation Animation(string name, GameObject parent, int frames, bool active)
	{
		UISpriteAnimation animation = Button(name, parent, active).AddComponent<UISpriteAnimation>();
		animation._frames = new Sprite[frames];
		for (int i = 0; i < frames; i++)
			animation._frames[i] = new Sprite();
		return animation;
	}
}
