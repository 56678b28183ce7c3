/*
 * Looks up a UI text by key in a table of Korean and English pairs. Korean is chosen only when the
 * device's system language is Korean, and English for every other language. Callers use the shared
 * instance as GameLanguage.main["key"], and texts holding {0} are filled in by the caller with
 * string.Format.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts in Korean and English; the device language picks one.
/// </summary>
public class GameLanguage
{
	/// <summary>
	/// One shared instance, created when the class is first used.
	/// </summary>
	public static GameLanguage main = new GameLanguage();

	// key → { Korean, English }
	private Dictionary<string, string[]> _texts = new Dictionary<string, string[]>
	{
		{ "game_getcoin_info", new string[] { "코인은 하루에 {0}개까지 얻을 수 있습니다.", "You can get up to {0} coins a day." } },
		{ "setup_time", new string[] { "기기의 시간을 올바르게 설정해 주세요.", "Please set the time of your device correctly." } },
		{ "setup_gps", new string[] { "GPS를 켜 주세요.", "Please turn on GPS." } },
		{ "setup_camera", new string[] { "카메라 권한을 허용해 주세요.", "Please allow the camera." } },
		{ "store_coin_empty", new string[] { "코인이 부족합니다. 코인 상점에서 충전해 주세요.", "Not enough coins. Get more in the coin store." } },
		{ "store_coin_free", new string[] { "무료", "Free" } },
		{ "store_coin_paid", new string[] { "코인이 지급되었습니다.", "You got a coin." } },
		{ "store_payment_cancel", new string[] { "결제가 취소되었습니다.", "The payment was cancelled." } },
		{ "store_payment_success", new string[] { "결제가 완료되었습니다.", "The payment is complete." } },
		{ "game_enter_nocoin", new string[] { "{0}에 입장한 적이 있습니다. 코인 없이 입장합니다.", "You have entered {0} before. You enter without a coin." } },
		{ "inventory_coupon_name", new string[] { "쿠폰 : ", "Coupon : " } },
		{ "inventory_coupon_info", new string[] { "휴대폰 번호를 입력하면 쿠폰을 보내 드립니다.", "Enter your mobile number to receive the coupon." } },
		{ "inventory_coupon_wait", new string[] { "발송 대기 중", "Waiting to be sent" } },
		{ "inventory_coupon_complete", new string[] { "발송 완료", "Sent" } },
		{ "etc_agree", new string[] { "이용약관에 동의합니다.", "I agree to the terms of service." } },
		{ "etc_accept_agree", new string[] { "이용약관에 동의해 주세요.", "Please agree to the terms of service." } },
		{ "etc_agree_btn", new string[] { "약관 보기", "Terms" } },
		{ "etc_egg_tutorial", new string[] { "지도의 코인까지 걸어가서 가까워지면 터치하세요.", "Walk to a coin on the map and tap it when it is near." } },
		{ "item_cloak_info", new string[] { "망토는 코인 3개가 있어야 쓸 수 있습니다.", "The cloak needs 3 coins." } },
		{ "item_glass_info", new string[] { "알을 가진 동안에는 돋보기를 쓸 수 없습니다.", "You can't use the glass while you hold the egg." } },
		{ "item_glass_use_info", new string[] { "돋보기는 코인 3개가 있어야 쓸 수 있습니다.", "The glass needs 3 coins." } },
		{ "network_error", new string[] { "네트워크 오류입니다. 다시 시도해 주세요.", "Network error. Please try again." } },
		{ "room_enter_coin", new string[] { "코인 1개를 내고 입장하시겠습니까?", "Enter the room for 1 coin?" } },
		{ "room_full", new string[] { "방이 가득 찼습니다.", "The room is full." } },
	};

	public SystemLanguage current_language
	{
		// Any language other than Korean falls back to English; Japanese, for example, gives
		// English.
		get { return Application.systemLanguage == SystemLanguage.Korean ? SystemLanguage.Korean : SystemLanguage.English; }
	}

	public string this[string key]
	{
		// Index 0 is Korean and 1 is English. The language is read again on each lookup, and an
		// unknown key makes the dictionary throw KeyNotFoundException.
		get { return _texts[key][current_language == SystemLanguage.Korean ? 0 : 1]; }
	}
}
