// Stand-in for the PlayFab client SDK (sign-in and backend): accounts, statistics, leaderboards,
// user data and title data kept in memory for the process; callbacks run at once. An account's id
// is a hash of its sign-in kind and key, so it is the same in every run. When PLAYFAB_DATA names a
// JSON file, the title starts from it, as set up in PlayFab's console:
// {"titleData": {"Key": "value"}, "scores": {"DisplayName": Score}}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using PlayFab.ClientModels;
using Err = System.Action<PlayFab.PlayFabError>;

namespace PlayFab
{
	/// <summary>
	/// TitleId is never read in this stub, so logins go through with it unset; the PlayFab SDK
	/// refuses such a call when no title id is set.
	/// </summary>
	public static class PlayFabSettings { public static string TitleId; }
	public class PlayFabError { public string ErrorMessage; public string ErrorDetails; }

	public static class PlayFabClientAPI
	{
		public static Dictionary<string, string> titleData = new Dictionary<string, string>();
		static List<string> _players = new List<string>();
		static Dictionary<string, Dictionary<string, int>> _stats = new Dictionary<string, Dictionary<string, int>>();
		static Dictionary<string, Dictionary<string, string>> _data = new Dictionary<string, Dictionary<string, string>>();
		static Dictionary<string, string> _names = new Dictionary<string, string>();
		static string _me;

		static PlayFabClientAPI()
		{
			string file = Environment.GetEnvironmentVariable("PLAYFAB_DATA");
			if (string.IsNullOrEmpty(file)) return;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file))) {
				JsonElement e;
				if (doc.RootElement.TryGetProperty("titleData", out e))
					foreach (JsonProperty p in e.EnumerateObject()) titleData[p.Name] = p.Value.GetString();
				if (doc.RootElement.TryGetProperty("scores", out e))
					foreach (JsonProperty p in e.EnumerateObject()) {
						string id = Id("Title ", p.Name);
						_players.Add(id); _names[id] = p.Name; Of(_stats, id)["Score"] = p.Value.GetInt32();
					}
			}
		}

		/// <summary>For tests: forgets every account, statistic, user datum, title datum and the login.</summary>
		public static void Reset() { _players.Clear(); _stats.Clear(); _data.Clear(); _names.Clear(); titleData.Clear(); _me = null; }
		public static bool IsClientLoggedIn() { return _me != null; }

		public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest r, Action<LoginResult> ok, Err fail) { Login("Android ", r.AndroidDeviceId, r.CreateAccount, ok, fail); }
		public static void LoginWithGoogleAccount(LoginWithGoogleAccountRequest r, Action<LoginResult> ok, Err fail) { Login("Google ", r.ServerAuthCode, r.CreateAccount, ok, fail); }
		public static void LoginWithFacebook(LoginWithFacebookRequest r, Action<LoginResult> ok, Err fail) { Login("Facebook ", r.AccessToken, r.CreateAccount, ok, fail); }
		public static void LoginWithGameCenter(LoginWithGameCenterRequest r, Action<LoginResult> ok, Err fail) { Login("GameCenter ", r.PlayerId, r.CreateAccount, ok, fail); }

		static void Login(string kind, string key, bool? create, Action<LoginResult> ok, Err fail)
		{
			if (string.IsNullOrEmpty(key)) { Fail(fail, "Invalid input parameters: the " + kind + "login key is empty"); return; }
			string id = Id(kind, key); bool isNew = !_players.Contains(id);
			if (isNew && create != true) { Fail(fail, "User not found: no account has this " + kind + "login"); return; }
			if (isNew) _players.Add(id);
			_me = id;
			ok?.Invoke(new LoginResult { PlayFabId = id, NewlyCreated = isNew });
		}

		static string Id(string kind, string key) { return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(kind + key))).Substring(0, 16); }

		static void Fail(Err fail, string message) { fail?.Invoke(new PlayFabError { ErrorMessage = message, ErrorDetails = message }); }

		// Every call but a login: an error while nobody is logged in, else the result (none when make returns null).
		static void Call<T>(Action<T> ok, Err fail, Func<T> make) where T : class
		{
			if (_me == null) { Fail(fail, "Must be logged in to call this method"); return; }
			T result = make();
			if (result != null && ok != null) ok(result);
		}

		static Dictionary<string, T> Of<T>(Dictionary<string, Dictionary<string, T>> all, string id)
		{
			Dictionary<string, T> d; if (!all.TryGetValue(id, out d)) all[id] = d = new Dictionary<string, T>(); return d;
		}

		static bool Wanted(List<string> keys, string key) { return keys == null || keys.Count == 0 || keys.Contains(key); }

		public static void GetTitleData(GetTitleDataRequest r, Action<GetTitleDataResult> ok, Err fail)
		{
			Call(ok, fail, () => new GetTitleDataResult { Data = titleData.Where(p => Wanted(r.Keys, p.Key)).ToDictionary(p => p.Key, p => p.Value) });
		}

		public static void GetPlayerStatistics(GetPlayerStatisticsRequest r, Action<GetPlayerStatisticsResult> ok, Err fail)
		{
			Call(ok, fail, () => new GetPlayerStatisticsResult { Statistics = Of(_stats, _me).Where(p => Wanted(r.StatisticNames, p.Key))
				.Select(p => new StatisticValue { StatisticName = p.Key, Value = p.Value }).ToList() });
		}

		public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest r, Action<UpdatePlayerStatisticsResult> ok, Err fail)
		{
			Call(ok, fail, () => {
				var mine = Of(_stats, _me);
				// Each update adds its value to the stored one. In PlayFab, the statistic's
				// aggregation method decides instead, and by default the new value replaces the
				// old one.
				foreach (var s in r.Statistics ?? new List<StatisticUpdate>()) { int v; mine.TryGetValue(s.StatisticName, out v); mine[s.StatisticName] = v + s.Value; }
				return new UpdatePlayerStatisticsResult();
			});
		}

		// The players with the statistic (and the caller, when asked), high to low, Position from 0; ties keep account order.
		static List<PlayerLeaderboardEntry> Board(string stat, bool withMe)
		{
			var list = new List<PlayerLeaderboardEntry>();
			foreach (var p in _players) {
				int v = 0;
				if ((Of(_stats, p).TryGetValue(stat ?? "", out v)) || (withMe && p == _me)) list.Add(new PlayerLeaderboardEntry { PlayFabId = p, DisplayName = _names.GetValueOrDefault(p), StatValue = v });
			}
			list = list.OrderByDescending(e => e.StatValue).ToList();
			for (int i = 0; i < list.Count; i++) list[i].Position = i;
			return list;
		}

		public static void GetLeaderboard(GetLeaderboardRequest r, Action<GetLeaderboardResult> ok, Err fail)
		{
			// The board always starts at the top, because this stub's request has no
			// StartPosition; in PlayFab, the request pages from its StartPosition.
			Call(ok, fail, () => new GetLeaderboardResult { Leaderboard = Board(r.StatisticName, false).Take(r.MaxResultsCount ?? 10).ToList() });
		}

		public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest r, Action<GetLeaderboardAroundPlayerResult> ok, Err fail)
		{
			Call(ok, fail, () => {
				var all = Board(r.StatisticName, true);
				int n = r.MaxResultsCount ?? 10, start = Math.Max(0, Math.Min(all.FindIndex(e => e.PlayFabId == _me) - n / 2, all.Count - n));
				return new GetLeaderboardAroundPlayerResult { Leaderboard = all.Skip(start).Take(n).ToList() };
			});
		}

		public static void GetUserData(GetUserDataRequest r, Action<GetUserDataResult> ok, Err fail)
		{
			Call(ok, fail, () => {
				string id = string.IsNullOrEmpty(r.PlayFabId) ? _me : r.PlayFabId;
				if (!_players.Contains(id)) { Fail(fail, "User not found: " + id); return null; }
				return new GetUserDataResult { Data = Of(_data, id).Where(p => Wanted(r.Keys, p.Key)).ToDictionary(p => p.Key, p => new UserDataRecord { Value = p.Value }) };
			});
		}

		public static void UpdateUserData(UpdateUserDataRequest r, Action<UpdateUserDataResult> ok, Err fail)
		{
			Call(ok, fail, () => {
				foreach (var p in r.Data ?? new Dictionary<string, string>()) Of(_data, _me)[p.Key] = p.Value;
				return new UpdateUserDataResult();
			});
		}
	}
}

namespace PlayFab.ClientModels
{
	public class LoginWithAndroidDeviceIDRequest { public string AndroidDeviceId; public bool? CreateAccount; }
	public class LoginWithGoogleAccountRequest { public string TitleId, ServerAuthCode; public bool? CreateAccount; }
	public class LoginWithFacebookRequest { public string TitleId, AccessToken; public bool? CreateAccount; }
	public class LoginWithGameCenterRequest { public string TitleId, PlayerId; public bool? CreateAccount; }
	public class LoginResult { public string PlayFabId; public bool NewlyCreated; }
	public class GetTitleDataRequest { public List<string> Keys; }
	public class GetTitleDataResult { public Dictionary<string, string> Data; }
	public class StatisticValue { public string StatisticName; public int Value; }
	public class StatisticUpdate { public string StatisticName; public int Value; }
	public class GetPlayerStatisticsRequest { public List<string> StatisticNames; }
	public class GetPlayerStatisticsResult { public List<StatisticValue> Statistics; }
	public class UpdatePlayerStatisticsRequest { public List<StatisticUpdate> Statistics; }
	public class UpdatePlayerStatisticsResult { }
	public class PlayerLeaderboardEntry { public string PlayFabId, DisplayName; public int Position, StatValue; }
	public class GetLeaderboardRequest { public string StatisticName; public int? MaxResultsCount; }
	public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard; }
	public class GetLeaderboardAroundPlayerRequest { public string StatisticName; public int? MaxResultsCount; }
	public class GetLeaderboardAroundPlayerResult { public List<PlayerLeaderboardEntry> Leaderboard; }
	/// <summary>
	/// A record here carries only Value; PlayFab's UserDataRecord also carries LastUpdated and
	/// Permission.
	/// </summary>
	public class UserDataRecord { public string Value; }
	public class GetUserDataRequest { public string PlayFabId; public List<string> Keys; }
	public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }
	public class UpdateUserDataRequest { public Dictionary<string, string> Data; }
	public class UpdateUserDataResult { }
}
