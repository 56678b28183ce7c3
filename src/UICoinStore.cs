/*
 * Runs the coin store popup: purchase buttons start an in-app purchase, the store reports the
 * purchase result to the game server, and after a successful purchase it reloads the user's data
 * from the server into PlayerPrefs. A purchase click calls enablerPayBtn(false), which disables
 * the six buttons and shows the loading overlay. The N, Y and network-error branches of the result
 * handling call enablerPayBtn(true) to undo this. The purchase result arrives through
 * IABManager.StoreCoinFinishedEvent, which is subscribed only while the object is enabled. A
 * separate Unity Ads button plays a video; when the video finishes, the store asks the server for
 * a free coin and adds one coin locally.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class UICoinStore : MonoBehaviour {

	public GameObject	_bclose;

	private const float _rank_block_height = 100.0f;
	private GameObject _rank_block;
	private bool	_need_update = false;
	private ShowOptions _ShowOpt = new ShowOptions();       // 초기 show설정값. 호출전에 새로 설정 가능함.
    public Button _BtnUnityAds;

	public Text payText_1;
	public Text payText_2;
	public Text payText_3;
	public Text payText_4;
	public Text payText_5;
	public Text payText_6;

	public Button payBtn_1;
	public Button payBtn_2;
	public Button payBtn_3;
	public Button payBtn_4;
	public Button payBtn_5;
	public Button payBtn_6;

	public GameObject m_background;
	public GameObject m_loading;

	/// <summary>
	/// Subscribing here and removing in OnDisable means a hidden store gets no purchase results,
	/// and re-enabling never adds the handler twice.
	/// </summary>
	void OnEnable() {
		//...Item item consume complete
		IABManager.StoreCoinFinishedEvent += StoreCoinFinishedEvent;
	}

	void OnDisable() {
		IABManager.StoreCoinFinishedEvent -= StoreCoinFinishedEvent;
	}

	void Start() {
		// The price labels are fixed strings chosen by language; every language other than English
		// gets the second set.
		if (GameLanguage.main.current_language == SystemLanguage.English) {
			payText_1.text = "$1.03";
			payText_2.text = "$2.06";
			payText_3.text = "$5.14";
			payText_4.text = "$10.28";
			payText_5.text = "$102.79";
		} else {
			payText_1.text = "\\1,100";
			payText_2.text = "\\2,200";
			payText_3.text = "\\5,500";
			payText_4.text = "\\11,000";
			payText_5.text = "\\110,000";
		}

		payText_6.text = GameLanguage.main ["store_coin_free"];

		enablerPayBtn (true);

	}

	/// <summary>
	/// This sets Button.enabled on all six buttons and moves the overlay the opposite way: false
	/// locks the buttons and shows background and spinner, true unlocks them and hides both.
	/// </summary>
	private void enablerPayBtn(bool flg) {
		payBtn_1.enabled = flg;
		payBtn_2.enabled = flg;
		payBtn_3.enabled = flg;
		payBtn_4.enabled = flg;
		payBtn_5.enabled = flg;
		payBtn_6.enabled = flg;

		if (flg == true) {
			PopupBaseClose ();
		} else {
			PopupBaseOpen ();
		}
	}

	/// <summary>
	/// The response needs at least two elements: element 0 is the pay flag, where only 1 is
	/// reported as "Y", and element 1 is the result code.
	/// </summary>
	private void StoreCoinFinishedEvent(int[] response, string transactionId, string productId, string message) {
		//...access server transaction result
		int pay_result_flag = response [0];

		int resCode = response [1];

		StartCoroutine (RequestPaymentResultPopup (pay_result_flag, transactionId, productId, message, resCode));
	}

	/// <summary>
	/// WaitForSeconds(0) resumes on a later frame, so the server request starts from a coroutine
	/// rather than inside the purchase event callback.
	/// </summary>
	IEnumerator RequestPaymentResultPopup(int response, string transactionId, string productId, string message, int resCode) {
		yield return new WaitForSeconds (0.0f);

		StartCoroutine (RequestPaymentResult (response, transactionId, productId, message, resCode));
	}


	public void OnButton_Privacy() {
		Application.OpenURL(GameConfig.privacyUrl);
	}

	/// <summary>
	/// Each buy button locks the UI before anything else, so a second tap cannot start another
	/// purchase while this one is pending.
	/// </summary>
	public void OnBuyBtn_1() {

		enablerPayBtn (false);

		StartPurchaseCoin (1, 1.0f);
	}

	public void OnBuyBtn_2() {

		enablerPayBtn (false);

		StartPurchaseCoin (2, 1.0f);
	}

	public void OnBuyBtn_3() {

		enablerPayBtn (false);

		StartPurchaseCoin (3, 1.0f);
	}

	public void OnBuyBtn_4() {

		enablerPayBtn (false);

		StartPurchaseCoin (4, 1.0f);
	}

	public void OnBuyBtn_5() {

		enablerPayBtn (false);

		StartPurchaseCoin (5, 1.0f);
	}

	/// <summary>
	/// The chosen pack number is written to "CoinTp" and saved at once. The store then waits 0.2 s
	/// plus delayTime before calling PurchaseSku, for example 1.2 s for the buy buttons.
	/// </summary>
	public void StartPurchaseCoin(int coinTp, float delayTime) {

		AudioPlayer.GetInstance().effect_03.play();

		PlayerPrefs.SetInt ("CoinTp", coinTp);
		PlayerPrefs.Save ();

		StartCoroutine(RequestPaymentStartPopup(coinTp, delayTime));
	}

	IEnumerator RequestPaymentStartPopup(int coinTp, float delayTime) {
		yield return new WaitForSeconds (0.2f);

		StartCoroutine (PurchaseCoin (coinTp, delayTime));
	}

	IEnumerator PurchaseCoin(int coinTp, float delayTime) {
		yield return new WaitForSeconds (delayTime);

		// A coinTp outside 1 to 5 falls back to the Coin_1 product.
		switch( coinTp ) {
		case 1 :
			MonoSingleton<IABManager>.instance.PurchaseSku(IABManager.ProductId.Coin_1);
			break;
		case 2 :
			MonoSingleton<IABManager>.instance.PurchaseSku(IABManager.ProductId.Coin_2);
			break;
		case 3 :
			MonoSingleton<IABManager>.instance.PurchaseSku(IABManager.ProductId.Coin_3);
			break;
		case 4 :
			MonoSingleton<IABManager>.instance.PurchaseSku(IABManager.ProductId.Coin_4);
			break;
		case 5 :
			MonoSingleton<IABManager>.instance.PurchaseSku(IABManager.ProductId.Coin_5);
			break;
		default:
			MonoSingleton<IABManager>.instance.PurchaseSku(IABManager.ProductId.Coin_1);
			break;
		}
			
	}


	/// <summary>
	/// The endpoint name is substituted into the urlPrefix format string. successYn is "Y" only for
	/// response 1; every other value is sent as "N".
	/// </summary>
	IEnumerator RequestPaymentResult(int response, string transactionId, string productId, string message, int resCode) {
		string deviceId = PlayerPrefs.GetString("DeviceId", string.Empty);
		string userId = PlayerPrefs.GetString("UserId", string.Empty);

		WWWForm form = new WWWForm();
		form.AddField("os",            "android");
		form.AddField("deviceId",      deviceId);
		form.AddField("userId",        userId);
		form.AddField("transactionId", transactionId);
		form.AddField("productId",     productId);
		form.AddField("successYn",     response==1?"Y":"N");
		form.AddField("message",       message);
		form.AddField("resCode",       resCode);

		string url = string.Format(RunGameData.Instance.urlPrefix, "json_run_payment_insert");

		WWW www = new WWW(url, form);

		yield return www;

		// On a network error the buttons are unlocked again and no message is shown.
		if( www.isDone && www.error == null ) {
			RunGameData.Instance.ConvertResultFlag(www.text);

			// On "Y", a successful purchase goes on to reload the user data. A non-successful one
			// shows the cancel message and unlocks the buttons.
			switch(RunGameData.Instance.resultFlag.result_flag) {
			case "N":
				//...consume error

				enablerPayBtn(true);

				break;
			case "Y":
				{
					//...Reload user info

					if( response == 1) {
						StartCoroutine( RequestReloadUserData() );
					}else{
						UITitle.GetInstance().showMsgDialog( GameLanguage.main["store_payment_cancel"] );

						enablerPayBtn (true);
					}
				}

				break;
			}
		}else{
			enablerPayBtn(true);
		}
	}


	/// <summary>
	/// The server's user info is fetched, and only coins, points, hearts, heart cap, payment count
	/// and image are written to PlayerPrefs.
	/// </summary>
	IEnumerator RequestReloadUserData() {
		string userId = PlayerPrefs.GetString("UserId", string.Empty);

		WWWForm form = new WWWForm();
		form.AddField("userId",   userId);

		string url = string.Format(RunGameData.Instance.urlPrefix, "json_run_get_userinfo");

		WWW www = new WWW(url, form);

		yield return www;

		if( www.isDone && www.error == null ) {
			RunGameData.Instance.ConvertUserData( www.text );

			int  pridx           = RunGameData.Instance.userData.pridx;
			string device_id      = RunGameData.Instance.userData.device_id;
			string user_id        = RunGameData.Instance.userData.user_id;

			int  invite_cnt      = RunGameData.Instance.userData.invite_cnt;

			int  boost_1         = RunGameData.Instance.userData.boost_1;
			int  boost_2         = RunGameData.Instance.userData.boost_2;
			int  boost_3         = RunGameData.Instance.userData.boost_3;
			int  boost_4         = RunGameData.Instance.userData.boost_4;
			int  boost_5         = RunGameData.Instance.userData.boost_5;

			int  max_heart      = RunGameData.Instance.userData.max_heart;
			int  heart      = RunGameData.Instance.userData.heart;
			int  coin           = RunGameData.Instance.userData.coin;
			int  point          = RunGameData.Instance.userData.point;
			int  daycnt          = RunGameData.Instance.userData.daycnt;

			int payment_cnt			= RunGameData.Instance.userData.payment_cnt;

			int game_charcter = RunGameData.Instance.userData.game_charcter;
			string user_image = RunGameData.Instance.userData.user_image;

			int event_code   = RunGameData.Instance.userData.event_code;

			// The life timer and exit date are reset only when hearts are at or above the cap; for
			// example, heart 5 with max_heart 5 clears them.
			if( heart >= max_heart ) {
				PlayerPrefs.SetFloat("RestLifeTimer", 0.0f);
				PlayerPrefs.SetString("DateOfExit", string.Empty);
			}

			// Local values are overwritten with the server's values, not added to them.
			PlayerPrefs.SetInt("MoneyCoins", coin);
			PlayerPrefs.SetInt("MoneyPoints", point);

			PlayerPrefs.SetInt("CapOfLife", max_heart);
			PlayerPrefs.SetInt("Lifes", heart);

			PlayerPrefs.SetInt("PaymentCnt", payment_cnt);
			PlayerPrefs.SetString("UserImage", user_image);
			
			UITitle.GetInstance().showMsgDialog( GameLanguage.main["store_payment_success"] );

			enablerPayBtn( true );

		}else{
			enablerPayBtn( true );
		}
	}


	/// <summary>
	/// The ad result callback is attached to the shared ShowOptions once, so every later Show call
	/// uses it.
	/// </summary>
	void Awake() {
		Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", true);

		_ShowOpt.resultCallback = OnAdsShowResultCallBack;      // 콜백 함수를 실행하고 싶다면, ShowOption의 값으로 callback함수를 만들어서 등록하면 된다.
        UpdateButton();
    }

    /// <summary>
    /// Only a Finished result grants the free coin; a skipped or failed ad gives nothing.
    /// </summary>
    void OnAdsShowResultCallBack(ShowResult result) {

		if( result == ShowResult.Finished ) {
			//...access server
			StartCoroutine( updateFreeCoin() );
		}
    }

    /// <summary>
    /// This is called every frame from Update, so the ad button becomes interactable as soon as an
    /// ad is ready and is locked while none is.
    /// </summary>
    void UpdateButton() {

		_BtnUnityAds.interactable = Advertisement.IsReady();
    }

    // Call this function when you are ready to show an Advertisement.
    public void OnBtnUnityAds() {

		AudioPlayer.GetInstance().effect_03.play ();

        // No placement id is passed, so Unity Ads uses its default placement.
        Advertisement.Show(null, _ShowOpt);
    }

	void Update () {
        UpdateButton();
	}

	/// <summary>
	/// Opening always resets to the unlocked state, which hides any loading overlay left from an
	/// earlier session.
	/// </summary>
	public void Open() {
		_bclose.SetActive(true);
		gameObject.SetActive(true);

		enablerPayBtn (true);

	}

	/// <summary>
	/// Deactivating the object stops this store's running coroutines and, through OnDisable,
	/// unsubscribes it from purchase results.
	/// </summary>
	public void OnBClose() {
		AudioPlayer.GetInstance().effect_03.play();

		_bclose.SetActive(false);
		gameObject.SetActive(false);
	}

	public void delayOpen(float delay) {
		StartCoroutine(startDelayOpen(delay));
	}

	IEnumerator startDelayOpen(float delay) {
		yield return new WaitForSeconds(delay);
		Open ();
	}

	/// <summary>
	/// After a 0.5 s wait the server is asked for the free coin. On success the local count goes up
	/// by one, for example 10 to 11, rather than being read back from the server.
	/// </summary>
	IEnumerator updateFreeCoin() {

		yield return new WaitForSeconds (0.5f);

		string userId = PlayerPrefs.GetString("UserId", string.Empty);

		WWWForm form = new WWWForm();
		form.AddField("userId",   userId);

		string url = string.Format(RunGameData.Instance.urlPrefix, "json_run_coin_free");

		WWW www = new WWW(url, form);

		yield return www;

		Debug.Log ("json_run_coin_free www.text : " + www.text);
		Debug.Log ("www.error : " + www.error);

		if( www.isDone && www.error == null ) {
			int  coins   = PlayerPrefs.GetInt("MoneyCoins", 0);
			coins++ ;

			PlayerPrefs.SetInt("MoneyCoins", coins);

			UITitle.GetInstance().showMsgDialog( GameLanguage.main["store_coin_paid"] );
		}
	}

	public void PopupBaseOpen() {

		m_background.SetActive (true);
		m_loading.SetActive (true);
	}

	public void PopupBaseClose() {

		m_background.SetActive (false);
		m_loading.SetActive (false);
	}

}
