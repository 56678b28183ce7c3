using System;
using System.Globalization;
using System.IO;
using PlayFab;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test: a clean engine and stand-ins, the server stand-in in-process on a free port, the
// example's scene builders, and the game's log captured.
public abstract class GameTest : IDisposable
{
	protected readonly GameServer server = new GameServer(GameServer.FreePort());
	protected readonly StringWriter log = new StringWriter();
	readonly TextWriter _out = Console.Out;
	readonly CultureInfo _culture = CultureInfo.CurrentCulture;

	protected GameTest()
	{
		EngineLoop.Reset();
		PlayFabClientAPI.Reset();
		PhotonNetwork.Reset();
		Facebook.Unity.FB.Reset();
		server.Start();
		RunGameData.Instance.urlPrefix = "http://localhost:" + server.Port + "/{0}";
		SceneManager.sceneBuilder = Scenes.Build;
		Console.SetOut(log);
	}

	public void Dispose()
	{
		Console.SetOut(_out);
		CultureInfo.CurrentCulture = _culture;
		server.Stop();
		EngineLoop.Reset();
	}

	// The Login scene up to the end of the logo.
	protected UILogin StartLogin()
	{
		SceneManager.LoadScene("Login");
		EngineLoop.Run(1.5f);
		return Get<UILogin>("UILogin");
	}

	// A new guest, agreed and logged in, on the title.
	protected UITitle LoginGuest()
	{
		UILogin login = StartLogin();
		login.agreeCheckBox.isOn = true;
		login.OnLoginGuest();
		EngineLoop.Run(0.5f);
		return UITitle.GetInstance();
	}

	// A device whose numbers read "1.234,5".
	protected static void UseCommaDecimals()
	{
		CultureInfo culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		culture.NumberFormat.NumberDecimalSeparator = ",";
		culture.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = culture;
	}

	protected static T Get<T>(string name) where T : Component
	{
		GameObject obj = GameObject.Find(name);
		Assert.True(obj != null, name + " is not active");
		return obj.GetComponent<T>();
	}

	protected static string TextOf(string name)
	{
		return Get<Text>(name).text;
	}

	protected static bool IsActive(string name)
	{
		return GameObject.Find(name) != null;
	}

	protected static string Say(string key)
	{
		return GameLanguage.main[key];
	}
}
