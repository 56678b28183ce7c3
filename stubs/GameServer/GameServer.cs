// Stand-in for the game's own web server (the json_* endpoints): a plain HttpListener program
// that keeps its state in memory and answers in the JSON shapes of src/DataSnapShot.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;

public class GameServer
{
	public class User
	{
		public int pridx;
		public string device_id = "", user_id = "", nicknm = "", facebook_id = "";
		public int boost_1, boost_2, boost_3, boost_4, boost_5, max_heart = 5, heart = 5, coin = 3, point;
		public string exitdate = "";
		public int daycnt, invite_cnt, payment_cnt, game_charcter;
		public string user_image = "";
		public int event_code;
		[JsonIgnore] public int loginTp;
		[JsonIgnore] public List<Coupon> coupons = new List<Coupon>();
		[JsonIgnore] public Dictionary<string, DateTime> pickups = new Dictionary<string, DateTime>(); // "category:itemId" -> day
		[JsonIgnore] public HashSet<string> rooms = new HashSet<string>();
	}

	public class Coupon
	{
		public int pridx;
		public string device_id, user_id, category_code, instance_id, display_name, display_desc, item_image, used_yn;
	}

	const int SingleLimit = 3;
	static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
	static readonly string[][] CouponKinds = {	// idx 1..6: name, description, image
		new[] { "Coffee", "One cup of americano", "coupon_coffee" },
		new[] { "Ice cream", "One ice cream cone", "coupon_icecream" },
		new[] { "Sweets", "A box of sweets", "coupon_sweets" },
		new[] { "Book", "A book voucher", "coupon_book" },
		new[] { "Clothes", "A clothes voucher", "coupon_clothes" },
		new[] { "Event", "An event gift", "coupon_event" },
	};
	static readonly Dictionary<string, int> Products = new Dictionary<string, int> {
		{ "coin_1", 1 }, { "coin_2", 2 }, { "coin_3", 5 }, { "coin_4", 10 }, { "coin_5", 100 } };

	readonly object _lock = new object();
	readonly Dictionary<string, User> _users = new Dictionary<string, User>();
	readonly List<string[]> _items = new List<string[]>();	// id, category_code, latitude, longitude
	public readonly List<string[]> payments = new List<string[]>();	// userId, transactionId, productId, successYn, message, resCode
	public TimeSpan clockOffset;	// how far this server's clock is off, for a test of a wrong device clock
	public string failPath;	// a path this server answers 404, for a test of a failing request
	int _nextUser = 1, _nextCoupon = 1;
	HttpListener _listener;

	public int Port { get; private set; }

	public GameServer(int port)
	{
		Port = port;
		double lat = 37.5665, lng = 126.9780, mLat = 111320, mLng = 111320 * Math.Cos(lat * Math.PI / 180);
		double[][] offsets = { new[] { 30.0, 0 }, new[] { 0, 300.0 }, new[] { -1500.0, 0 }, new[] { 0, -8000.0 } };	// metres north, east
		for (int i = 0; i < offsets.Length; i++)
			_items.Add(new[] { (i + 1).ToString(), "000", F(lat + offsets[i][0] / mLat), F(lng + offsets[i][1] / mLng) });
		// one egg, 20 m north-east; its id is also the coupon kind that json_run_userinventory_add gives for it (5, Clothes)
		_items.Add(new[] { "5", "001", F(lat + 14.142 / mLat), F(lng + 14.142 / mLng) });
	}

	static string F(double v) { return v.ToString("F6", CultureInfo.InvariantCulture); }

	public static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	public void Start()
	{
		_listener = new HttpListener();
		_listener.Prefixes.Add("http://localhost:" + Port + "/");
		_listener.Start();
		var listener = _listener;
		new Thread(() => {
			while (listener.IsListening) {
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); } catch { return; }
				Task.Run(() => Serve(ctx));
			}
		}) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		if (_listener == null) return;
		_listener.Close();
		_listener = null;
	}

	void Serve(HttpListenerContext ctx)
	{
		try {
			string body;
			using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
			string reply, path = ctx.Request.Url.AbsolutePath.Trim('/');
			lock (_lock) reply = path == failPath ? null : Handle(path, ParseForm(body));
			ctx.Response.KeepAlive = false;
			ctx.Response.StatusCode = reply == null ? 404 : 200;
			ctx.Response.ContentType = reply == null ? "text/plain" : "application/json; charset=utf-8";
			byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "Not Found");
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		} catch (Exception e) {
			Console.Error.WriteLine("GameServer: " + e.Message);
			try { ctx.Response.Abort(); } catch { }
		}
	}

	static Dictionary<string, string> ParseForm(string body)
	{
		var form = new Dictionary<string, string>();
		foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
			string[] kv = pair.Split('=', 2);
			form[Decode(kv[0])] = kv.Length > 1 ? Decode(kv[1]) : "";
		}
		return form;
	}

	static string Decode(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }

	static string Flag(bool ok, string message) { return Flag(ok ? "Y" : "N", message); }
	static string Flag(string flag, string message)
	{
		return JsonSerializer.Serialize(new { result_flag = flag, result_message = message }, Json);
	}
	static string Lists<T>(IEnumerable<T> items) { return JsonSerializer.Serialize(new { lists = items.Select(i => new { list = i }) }, Json); }

	static string Day(DateTime d) { return d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }

	static int Int(Dictionary<string, string> form, string key)
	{
		int v;
		return form.TryGetValue(key, out string s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
	}

	string Handle(string path, Dictionary<string, string> form)
	{
		string Get(string key) { return form.TryGetValue(key, out string v) ? v : ""; }
		_users.TryGetValue(Get("userId"), out User user);
		DateTime now = DateTime.Now;
		switch (path) {
		case "json_run_userinfo_reg":
			if (Get("userId") == "") return Flag(false, "no userId");
			if (user == null) {
				user = new User { pridx = _nextUser++, user_id = Get("userId") };
				user.nicknm = "Guest" + user.pridx;
				_users[user.user_id] = user;
			}
			user.device_id = Get("deviceId");
			user.loginTp = Int(form, "userLoginTp");
			user.facebook_id = Get("facebookId");
			return Flag(true, "registered");
		case "json_run_get_userinfo":
			return user == null ? Flag(false, "unknown user") : JsonSerializer.Serialize(user, Json);
		case "json_run_config":
			return JsonSerializer.Serialize(new { single_limit = SingleLimit }, Json);
		case "json_item_single_list":
			return Lists(_items.Where(i => user == null || !user.pickups.ContainsKey(i[1] + ":" + i[0]))
				.Select(i => new { id = i[0], category_code = i[1], latitude = i[2], longitude = i[3] }));
		case "json_run_coin_check":
			int today = user == null ? 0 : user.pickups.Count(p => p.Key.StartsWith("000:") && p.Value == now.Date);
			return today >= SingleLimit ? Flag("O", "single play limit reached today") : Flag(true, "can pick up");
		case "json_run_coin_pickup": {
			string code = Get("categoryCode"), key = code + ":" + Get("itemId");
			if (user == null || (code != "000" && code != "001") || user.pickups.ContainsKey(key)) return Flag(false, "not picked up");
			user.pickups[key] = now.Date;
			if (code == "000") user.coin++;
			return Flag(true, "picked up");
		}
		case "json_run_coin_free":
			if (user == null) return Flag(false, "unknown user");
			user.coin++;
			return Flag(true, "free coin");
		case "json_run_coin_update": {
			int price = Int(form, "price");
			if (user == null || price < 0 || user.coin < price) return Flag(false, "not enough coins");
			user.coin -= price;
			user.rooms.Add(Get("roomCode"));
			return Flag(true, "entered " + Get("roomCode"));
		}
		case "json_run_userinventory_list":
			return Lists(user == null ? new List<Coupon>() : user.coupons);
		case "json_run_userinventory_add": {
			int idx = Int(form, "idx");
			if (user == null || idx < 1 || idx > CouponKinds.Length) return Flag(false, "unknown coupon");
			string[] kind = CouponKinds[idx - 1];
			int pridx = _nextCoupon++;
			user.coupons.Add(new Coupon { pridx = pridx, device_id = user.device_id, user_id = user.user_id, category_code = "001",
				instance_id = pridx.ToString(), display_name = kind[0], display_desc = kind[1], item_image = kind[2], used_yn = "N" });
			return Flag(true, "coupon added");
		}
		case "json_run_userinventory_update": {
			Coupon coupon = user == null ? null : user.coupons.FirstOrDefault(c => c.pridx == Int(form, "pridx"));
			if (coupon == null) return Flag(false, "unknown coupon");
			coupon.used_yn = "U";
			return Flag(true, "coupon will be sent to " + Get("mobile"));
		}
		case "json_run_room_list":
			return Lists(Rooms(now).Select(r => new { room_code = r[0], room_name = r[1], start_date = r[2], end_date = r[3],
				big_image = "", max_player = "4", content = r[4], category_code = "000", latitude = r[5], longitude = r[6], locate = r[7] }));
		case "json_run_room_enter_check": {
			string code = Get("roomCode");
			if (user == null || !user.rooms.Contains(code)) return Flag(false, "not entered yet");
			string[] room = Rooms(now).FirstOrDefault(r => r[0] == code);
			return Flag(true, room == null ? code : room[1]);
		}
		case "json_run_utctime_check": {
			bool ok = DateTime.TryParseExact(Get("checkTime"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture,
				DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out DateTime t);
			return Flag(ok && Math.Abs((DateTime.UtcNow + clockOffset - t).TotalMinutes) <= 10, ok ? "server time " + (DateTime.UtcNow + clockOffset).ToString("yyyyMMddHHmmss") : "bad time");
		}
		case "json_run_payment_insert": {
			string product = Get("productId").ToLowerInvariant();
			product = product.Substring(product.LastIndexOf('.') + 1);
			bool success = Get("successYn") == "Y";
			if (user == null || (success && !Products.ContainsKey(product))) return Flag(false, "payment not recorded");
			payments.Add(new[] { user.user_id, Get("transactionId"), Get("productId"), Get("successYn"), Get("message"), Get("resCode") });
			if (success) { user.coin += Products[product]; user.payment_cnt++; }
			return Flag(true, "payment recorded");
		}
		}
		return null;
	}

	// room_code, room_name, start_date, end_date, content, latitude, longitude, locate; dates relative to now
	static List<string[]> Rooms(DateTime now)
	{
		return new List<string[]> {
			new[] { "R001", "City Hall Coin Rush", Day(now.AddHours(-1)), Day(now.AddHours(3)), "Grab the coins around City Hall", "37.5665", "126.9780", "Y" },
			new[] { "R002", "Weekend Treasure Hunt", Day(now.AddDays(-1)), Day(now.AddDays(2)), "Hunt coins anywhere this weekend", "37.5512", "126.9882", "N" },
			new[] { "R003", "Midnight Sprint", Day(now.AddHours(-5)), Day(now.AddHours(-1)), "A short night run, already over", "37.5796", "126.9770", "Y" },
		};
	}

	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
		var server = new GameServer(port);
		server.Start();
		Console.WriteLine("listening on http://localhost:" + port + "/");
		Thread.Sleep(Timeout.Infinite);
	}
}
