// Stand-in for the Facebook SDK for Unity (sign-in): initialising and logging in succeed at once,
// with a token and user id made from this device.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public interface ILoginResult { string Error { get; } string RawResult { get; } }

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		internal AccessToken(string token, string userId) { TokenString = token; UserId = userId; }
	}

	public static class FB
	{
		class Result : ILoginResult { public string Error { get; set; } public string RawResult { get; set; } }
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		/// <summary>For tests: back to not initialised and logged out.</summary>
		public static void Reset() { IsInitialized = false; AccessToken.CurrentAccessToken = null; }

		public static void Init(Action onInitComplete, Action<bool> onHideUnity = null) { IsInitialized = true; onInitComplete?.Invoke(); }
		public static void LogOut() { AccessToken.CurrentAccessToken = null; }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
		{
			string device = SystemInfo.deviceUniqueIdentifier;
			AccessToken.CurrentAccessToken = new AccessToken("FBTOKEN-" + device, "FB" + device);
			callback?.Invoke(new Result { RawResult = "{\"access_token\":\"FBTOKEN-" + device + "\",\"user_id\":\"FB" + device + "\"}" });
		}
	}
}
