// Stand-in for the Google Play Games plugin for Unity (sign-in): the server auth code of this device
// once Social.localUser is authenticated, and signing out.
using UnityEngine;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder AddOauthScope(string scope) { return this; }
			public Builder RequestServerAuthCode(bool forceRefresh) { return this; }
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }
		public static PlayGamesPlatform Activate() { return Instance; }
		public string GetServerAuthCode() { return Social.localUser.authenticated ? "GAUTH-" + SystemInfo.deviceUniqueIdentifier : null; }
		public void SignOut() { Social.localUser.authenticated = false; }
	}
}
