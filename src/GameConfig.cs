/// <summary>
/// Addresses and ids of the game. The server address points at this machine.
/// </summary>
public class GameConfig
{
	public static string termsUrl_1 = "YOUR_TERMS_URL_KOR";
	public static string termsUrl_1_eng = "YOUR_TERMS_URL_ENG";
	public static string privacyUrl = "YOUR_PRIVACY_URL";
	public static string marketUrl = "YOUR_MARKET_URL";
	public static string appVersion_android = "1.0";

	// {0} is the endpoint name.
	public static string urlPrefix = "http://localhost:8080/{0}";

	public static string admobBannerId = "YOUR_ADMOB_BANNER_ID";
}
