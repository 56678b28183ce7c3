using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LoginTests : GameTest
{
	[Fact]
	public void GuestLoginNeedsTheAgreementThenRegistersAndLoadsTheMainScene()
	{
		UILogin login = StartLogin();
		Assert.True(IsActive("BtnGuest"));

		login.OnLoginGuest();
		EngineLoop.Run(0.5f);
		Assert.True(IsActive("AgreeDialog"));
		Assert.Equal(Say("etc_accept_agree"), TextOf("AgreeAlertText"));
		Assert.Equal(string.Empty, PlayerPrefs.GetString("UserId", string.Empty));

		login.closeMsgDialog();
		login.agreeCheckBox.isOn = true;
		login.OnLoginGuest();
		EngineLoop.Run(0.5f);

		Assert.NotEqual(string.Empty, PlayerPrefs.GetString("UserId", string.Empty));
		Assert.Equal((int)LoginType.Guest, PlayerPrefs.GetInt("UserLoginTp", -1));
		Assert.StartsWith("Guest", PlayerPrefs.GetString("NickNm", string.Empty));
		Assert.Equal(3, PlayerPrefs.GetInt("MoneyCoins", 0));
		Assert.Equal(5, PlayerPrefs.GetInt("Lifes", 0));
		Assert.True(IsActive("UITitle"));
		Assert.False(IsActive("UILogin"));
	}

	[Fact]
	public void AReturningUserWhoseServerCallFailsGetsTheLoginButtonsBack()
	{
		LoginGuest();
		// One server call at a time is made to fail, and in each case the automatic login of a
		// returning user must leave the login buttons up rather than reach the title.
		foreach (string path in new string[] { "json_run_userinfo_reg", "json_run_get_userinfo" })
		{
			server.failPath = path;
			StartLogin();
			Assert.True(IsActive("BtnGuest"));
			Assert.False(IsActive("UITitle"));
		}

		server.failPath = null;
		Get<UILogin>("UILogin").OnLoginGuest();
		EngineLoop.Run(0.5f);
		Assert.True(IsActive("UITitle"));
	}

	[Theory]
	[InlineData("OnLoginGoogle", LoginType.Google)]
	[InlineData("OnLoginFacebook", LoginType.FaceBook)]
	[InlineData("OnLoginGameCenter", LoginType.GameCenter)]
	public void EachSignInStoresItsLoginTypeAndLoadsTheMainScene(string button, LoginType type)
	{
		UILogin login = StartLogin();
		login.agreeCheckBox.isOn = true;
		// SendMessage by name reaches private handlers too and logs an error when no component has
		// the method, so a renamed handler shows up in the log, not as a compile error.
		login.gameObject.SendMessage(button);
		EngineLoop.Run(0.5f);

		Assert.Equal((int)type, PlayerPrefs.GetInt("UserLoginTp", -1));
		Assert.NotEqual(string.Empty, PlayerPrefs.GetString("UserId", string.Empty));
		Assert.True(IsActive("UITitle"));
	}

	[Fact]
	public void AReturningUserIsLoggedInByTheStoredTypeAndLogoutGoesBackToLogin()
	{
		UILogin login = StartLogin();
		login.agreeCheckBox.isOn = true;
		login.OnLoginGoogle();
		EngineLoop.Run(0.5f);
		string userId = PlayerPrefs.GetString("UserId", string.Empty);

		UITitle.GetInstance().OnLogout();
		// One 0.1 s frame is enough, because LoadScene takes effect at the end of the frame it is
		// called in.
		EngineLoop.Run(0.1f);
		Assert.True(IsActive("UILogin"));
		Assert.False(Social.localUser.authenticated);

		// the logo ends, and the stored type logs in without a tap
		EngineLoop.Run(1.5f);
		Assert.True(IsActive("UITitle"));
		Assert.Equal(userId, PlayerPrefs.GetString("UserId", string.Empty));
	}
}
