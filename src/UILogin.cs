/*
 * Drives the login screen. Once the logo sprite animation ends, Update calls enableLogin. It
 * either shows the agreement checkbox and sign-in buttons or, when PlayerPrefs already holds a
 * PlayFab id, repeats the sign-in recorded under UserLoginTp without input. Each provider path
 * (device id, Game Center, Google Play Games, Facebook) checks isAgree, authenticates, then signs
 * in to PlayFab with CreateAccount set. Success handlers store UserId and UserLoginTp and call
 * checkDeviceInfo, which registers the device, fetches the user record into PlayerPrefs and loads
 * the Run4Luck scene. Failures log through SetMessage and call enableLoginBtn so the player can
 * choose again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using PlayFab;
using PlayFab.ClientModels;
using Facebook.Unity;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using UnityEngine.SceneManagement;

public class UILogin : MonoBehaviour
{

    public GameObject _logo;
    public GameObject _Title;

    public GameObject _login;
    public GameObject _login_google;
    public GameObject _login_gamecenter;
    public GameObject _login_facebook;
    public GameObject _login_google_eng;
    public GameObject _login_gamecenter_eng;
    public GameObject _login_facebook_eng;
    public GameObject _login_guest;
    public GameObject _agreeChk;
    public GameObject _agreeTxt;
    public Toggle agreeCheckBox;
    public GameObject _DialogPanel;
    public Text _agreeBtnLbl;
    public Text _agreeAlertTxt;

    [HideInInspector]
    public string _playFabID;

    /// <summary>
    /// Latched true by Update on the first frame the logo animation is seen as finished, so that
    /// check fires once.
    /// </summary>
    [HideInInspector]
    public bool _initLogoAni;
	
    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        AudioPlayer.GetInstance().gameEnter.play();

        // The title id has to be set before any PlayFabClientAPI login call below; OnLoginGoogle
        // also copies it into its request.
        PlayFab.PlayFabSettings.TitleId = "YOUR_PLAYFAB_TITLE_ID";
        // Requests the profile scope and a server auth code without forcing a refresh, so
        // OnLoginGoogle can read that code after authentication.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().AddOauthScope("profile").RequestServerAuthCode(false).Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate installs Play Games as the active Social platform, so the
        // Social.localUser.Authenticate call in OnLoginGoogle goes through it.
        PlayGamesPlatform.Activate();
    }

    // Update is called once per frame
    void Update()
    {
        // The null check comes first so a missing logo never reaches GetComponent; the logo must
        // also be active and the flag unset.
        if (_logo != null && _logo.GetComponent<UISpriteAnimation>().IsEndAni() && _logo.activeSelf && !_initLogoAni)
        {
            	_initLogoAni = true;
            	enableLogin();
		}
    }

    public void openMsgDialog()
    {
        AudioPlayer.GetInstance().effect_02.play();
        _DialogPanel.SetActive(true);
    }

    public void closeMsgDialog()
    {
        AudioPlayer.GetInstance().effect_02.play();
        _DialogPanel.SetActive(false);
    }

    /// <summary>
    /// Re-runs enableLogin, so a player with a stored UserId goes straight back into automatic
    /// login instead of seeing the buttons.
    /// </summary>
    public void closeAgreeDialog()
    {
        enableLogin();
    }

    /// <summary>
    /// A stored UserId can only come from an earlier successful login, so returning players skip
    /// the checkbox; first-time players must have ticked it.
    /// </summary>
    public bool isAgree()
    {
        if (PlayerPrefs.GetString("UserId", string.Empty) != string.Empty) { return true; }
        return agreeCheckBox.isOn;
    }    

    /// <summary>
    /// Opens the English terms page when the game language is English, otherwise the default terms
    /// page.
    /// </summary>
    public void OnButton_LinkAgree()
    {
        if (GameLanguage.main.current_language == SystemLanguage.English)
            Application.OpenURL(GameConfig.termsUrl_1_eng);
        else
            Application.OpenURL(GameConfig.termsUrl_1);        
    }

    /// <summary>
    /// Shows the logo and starts its sprite animation; Update then watches for the animation's end.
    /// </summary>
    public void enableLogo()
    {
        _logo.SetActive(true);
        _logo.GetComponent<UISpriteAnimation>().Load();
    }

    /// <summary>
    /// Toggles only the Button components, so all seven buttons, including hidden ones, stay on
    /// screen as they are but ignore or accept clicks.
    /// </summary>
    public void enablerLoginButton(bool flg)
    {
        _login_gamecenter.GetComponent<Button>().enabled = flg;
        _login_google.GetComponent<Button>().enabled = flg;
        _login_facebook.GetComponent<Button>().enabled = flg;        
        _login_gamecenter_eng.GetComponent<Button>().enabled = flg;
        _login_google_eng.GetComponent<Button>().enabled = flg;
        _login_facebook_eng.GetComponent<Button>().enabled = flg;
        _login_guest.GetComponent<Button>().enabled = flg;
    }

    /// <summary>
    /// Builds the manual login view from localized strings. It is also the recovery path every
    /// failure handler returns to, which is why it ends by re-enabling the buttons.
    /// </summary>
    public void enableLoginBtn()
    {
        _agreeTxt.GetComponent<Text>().text = GameLanguage.main["etc_agree"];
        _agreeAlertTxt.text = GameLanguage.main["etc_accept_agree"];

        _agreeBtnLbl.text = GameLanguage.main["etc_agree_btn"];

        // English uses a fixed label size of 60 without best fit; other languages let Unity
        // best-fit the text.
        if (GameLanguage.main.current_language == SystemLanguage.English)
        {
            _agreeBtnLbl.resizeTextForBestFit = false;
            _agreeBtnLbl.fontSize = 60;            
        }
        else
        {
            _agreeBtnLbl.resizeTextForBestFit = true;
            _agreeBtnLbl.fontSize = 20;
        }

        _agreeChk.SetActive(true);
        _agreeTxt.SetActive(true);

        _login.SetActive(true);
        // Both Game Center buttons are hidden in either language, so only Google, Facebook and
        // guest buttons appear.
        if (GameLanguage.main.current_language == SystemLanguage.English)
        {
            _login_google.SetActive(false);
            _login_google_eng.SetActive(true);
            _login_gamecenter.SetActive(false);
            _login_gamecenter_eng.SetActive(false);
        }
        else
        {
            _login_google.SetActive(true);
            _login_google_eng.SetActive(false);
            _login_gamecenter.SetActive(false);
            _login_gamecenter_eng.SetActive(false);
        }

        if (GameLanguage.main.current_language == SystemLanguage.English)
        {            
            _login_facebook.SetActive(false);
            _login_facebook_eng.SetActive(true);
        }
        else
        {
            _login_facebook.SetActive(true);
            _login_facebook_eng.SetActive(false);
        }

        _login_guest.SetActive(true);

        enablerLoginButton(true);
    }
    
    /// <summary>
    /// An empty UserId means no earlier success, so the buttons are shown. Otherwise the stored
    /// UserLoginTp picks the provider to retry: a value equal to (int)LoginType.Google calls
    /// OnLoginGoogle. Any value that matches none of Facebook, Google or GameCenter falls through
    /// to guest login.
    /// </summary>
    public void enableLogin()
    {
        string userId = PlayerPrefs.GetString("UserId", string.Empty);

        if (userId == string.Empty)
        {
            enableLoginBtn();
        }
        else
        {
            int userLoginTp = PlayerPrefs.GetInt("UserLoginTp", 0);
            if (userLoginTp == (int)LoginType.FaceBook)
            {
                // The Facebook SDK is initialised first; facebookOnInitComplete then decides
                // whether an existing token can be reused.
                Facebook.Unity.FB.Init(facebookOnInitComplete, OnHideUnity);
            }
            else if (userLoginTp == (int)LoginType.Google)
            {
                OnLoginGoogle();
            }
            else if (userLoginTp == (int)LoginType.GameCenter)
            {
                OnLoginGameCenter();
            }
            else
            {
                OnLoginGuest();
            }
        }
    }

    /// <summary>
    /// Reuses the current Facebook access token for PlayFab when the SDK reports a logged-in user.
    /// Otherwise it falls back to OnLoginFacebook, whose isAgree check passes because a UserId is
    /// already stored.
    /// </summary>
    void facebookOnInitComplete()
    {
        if (FB.IsLoggedIn)
        {
            // 페이스북으로 로그인하기 
            PlayFabClientAPI.LoginWithFacebook(new LoginWithFacebookRequest
            {
                CreateAccount = true,
                AccessToken = AccessToken.CurrentAccessToken.TokenString
            }, OnPlayfabFacebookAuthComplete, OnPlayfabAuthFailed);
        }
        else
        {
            Debug.Log("-------------- AccessToken null ! -----------"); 
            // 페이스북 아이디가 없으면 페이스북 로그인창을 열어줌 
            OnLoginFacebook();
        }
    }

    
    private void OnHideUnity(bool unityIsHidden)
    {
    }

    /// <summary>
    /// Reports whether the PlayFab client currently holds a session.
    /// </summary>
    public bool IsLogin()
    {
        return PlayFabClientAPI.IsClientLoggedIn();
    }
        
    /// <summary>
    /// UserId and UserLoginTp are written before checkDeviceInfo because startCheckDeviceInfo reads
    /// both back from PlayerPrefs.
    /// </summary>
    void OnLoginGuestSuccess(LoginResult result)
    {
        Debug.Log("============================================= Guest OnLoginGuestSuccess: " + result.PlayFabId);
        PlayerPrefs.SetString("UserId", result.PlayFabId);
        PlayerPrefs.SetInt("UserLoginTp", (int)LoginType.Guest);
        PlayerPrefs.Save();
        checkDeviceInfo();
    }

    /// <summary>
    /// Failure callback used only by the guest path; it logs and returns to the manual login view.
    /// </summary>
    void OnLoginFailure(PlayFabError error)
    {
        Debug.Log("============================================= Guest OnLoginFailure: " + error.ErrorMessage);
        enableLoginBtn();
    }

    // 게스트 로그인
    public void OnLoginGuest()
    {
        if (isAgree())
        {
            // The device's unique identifier serves as the Android device id, so the same device
            // maps to the same PlayFab account, created on first use.
            var request = new LoginWithAndroidDeviceIDRequest()
            {
                AndroidDeviceId = SystemInfo.deviceUniqueIdentifier,
                CreateAccount = true
            };
            PlayFabClientAPI.LoginWithAndroidDeviceID(request, OnLoginGuestSuccess, OnLoginFailure);
        }
        else
        {
            // Without agreement the message dialog is shown and no login request is made.
            openMsgDialog();
        }
    }

    // 게임센터 로그인
    public void OnLoginGameCenter()
    {
        if (isAgree())
        {
            // Authentication completes asynchronously; on success the local player's id is sent to
            // PlayFab as the Game Center player id.
            Social.localUser.Authenticate((bool success) => {
                if (success)
                {
                    PlayFabClientAPI.LoginWithGameCenter(new LoginWithGameCenterRequest
                        {
                            PlayerId = Social.localUser.id,
                            CreateAccount = true
                        }, OnPlayfabGameCenterAuthComplete, OnPlayfabAuthFailed);
                }
                else
                {
                    // A failed or refused platform sign-in returns the player to the login
                    // buttons.
                    enableLoginBtn();
                }
            });
        }
        else
        {
            openMsgDialog();
        }
    }

    /// <summary>
    /// Same persistence as the other success handlers, recording GameCenter as the login type so
    /// enableLogin retries it next launch.
    /// </summary>
    void OnPlayfabGameCenterAuthComplete(LoginResult result)
    {
        SetMessage("PlayFab gamecenter Auth Complete.", false);
        Debug.Log("result.PlayFabId : " + result.PlayFabId);
        PlayerPrefs.SetString("UserId", result.PlayFabId);
        PlayerPrefs.SetInt("UserLoginTp", (int)LoginType.GameCenter);
        PlayerPrefs.Save();
        checkDeviceInfo();
    }

    // 구글 로그인
    public void OnLoginGoogle()
    {
        if (isAgree())
        {
            Social.localUser.Authenticate((bool success) => { 
                if(success)
                {
                    // The server auth code, enabled by the configuration in Start, is passed to
                    // PlayFab to link the Google account.
                    string serverAuthCode = PlayGamesPlatform.Instance.GetServerAuthCode();

                    PlayFabClientAPI.LoginWithGoogleAccount(new LoginWithGoogleAccountRequest
                        {
                            TitleId = PlayFabSettings.TitleId,
                            ServerAuthCode = serverAuthCode,
                            CreateAccount = true
                        }, OnPlayfabGoogleAuthComplete, OnPlayfabAuthFailed);
                }else
                {
                    Debug.Log("============ Google Failed to Authroize your login ==========");
                    enableLoginBtn();
                }
            });
        }
        else
        {
            openMsgDialog();
        }
    }

    void OnPlayfabGoogleAuthComplete(LoginResult result)
    {
        Debug.Log("Google LoginSuccess. ID: "+ result.PlayFabId);
        PlayerPrefs.SetString("UserId", result.PlayFabId);
        PlayerPrefs.SetInt("UserLoginTp", (int)LoginType.Google);
        PlayerPrefs.Save();
        checkDeviceInfo();
    }

    // 페이스 북 로그인
    public void OnLoginFacebook()
    {
        // If the SDK is not yet initialised, any existing session is logged out and Init runs with
        // OnFacebookInitialized as its callback. If it is already initialised, the login window
        // opens directly.
        if (isAgree())
        {
            // 페이스 북 SDK를 초기화 했는지 확인 
            if (!FB.IsInitialized)
            {
                // 페이스 북이 로그인 중일경우 로그아웃
                if (FB.IsLoggedIn)
                {
                    FB.LogOut();
                }
                // 초기화 
                FB.Init(OnFacebookInitialized);
            }
            else
            {
                // 페이스북이 초기화 되어있으면 페이스 북 창 열기
                OnFacebookInitialized();
            }
            
        }
        else
        {
            openMsgDialog();
        }
    }

    // 페이스 북 초기화 콜백 
    void OnFacebookInitialized()
    {
        // 페이스북 창 열기
        SetMessage("Logging into Facebook...", false);
        // Passes no permission list; OnFacebookLoggedIn receives the outcome.
        FB.LogInWithReadPermissions(null, OnFacebookLoggedIn);
    }

    // 페이스 북이 로그인 할때 마다 불리는 콜백
    void OnFacebookLoggedIn(ILoginResult result)
    {
        // A null result or an empty Error takes the first branch, where the presence of a current
        // access token separates a completed login from a cancel.
        if (result == null || string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("result : " + result);

            // 페이스 북 로그인이 성공했는지 확인
            if (AccessToken.CurrentAccessToken != null)
            {

                SetMessage("Facebook Auth Complete!\nLogging into PlayFab...", false);

                PlayFabClientAPI.LoginWithFacebook(new LoginWithFacebookRequest
                {
                    CreateAccount = true,
                    AccessToken = AccessToken.CurrentAccessToken.TokenString
                }, OnPlayfabFacebookAuthComplete, OnPlayfabAuthFailed);
            }
            else
            {
                // 페이스북 로그인이 실패할 경우 ( 취소 or 실패)
                enableLoginBtn();
            }
        }
        else
        {
            // Logs the SDK error together with the raw response, then restores the buttons.
            SetMessage("Facebook Auth Failed: " + result.Error + "\n" + result.RawResult, true);
            enableLoginBtn();
        }
    }

    // 페이스 북 로그인 성공
    void OnPlayfabFacebookAuthComplete(LoginResult result)
    {
        // 페이스북 로그인 성공
        SetMessage("PlayFab Facebook Auth Complete.", false);
        // The Facebook user id is stored as FacebookId so startCheckDeviceInfo can send it to the
        // game server.
        Debug.Log("AccessToken.CurrentAccessToken.UserId : " + AccessToken.CurrentAccessToken.UserId);
        Debug.Log("result.PlayFabId : " + result.PlayFabId);
        PlayerPrefs.SetString("UserId", result.PlayFabId);
        PlayerPrefs.SetInt("UserLoginTp", (int)LoginType.FaceBook);
        PlayerPrefs.SetString("FacebookId", AccessToken.CurrentAccessToken.UserId);
        PlayerPrefs.Save();
        checkDeviceInfo();
    }

    // 로그인 실패 -> 알림창 
    void OnPlayfabAuthFailed(PlayFabError result)
    {
        // Shared failure callback for the Game Center, Google and Facebook PlayFab requests.
        SetMessage("PlayFab Auth Failed: " + result.ErrorMessage, true);
        enableLoginBtn();
    }



    /// <summary>
    /// Only writes to the Unity log; error selects LogError instead of Log.
    /// </summary>
    public void SetMessage(string message, bool error = false)
    {
        if (error)
        {
            Debug.LogError(message);
        }
        else
        {
            Debug.Log(message);
        }
    }

    /// <summary>
    /// Lets plain callbacks such as the PlayFab success handlers start the registration coroutine.
    /// </summary>
    public void checkDeviceInfo()
    {
        StartCoroutine(startCheckDeviceInfo());
    }

    /// <summary>
    /// Collects device details and the stored login values into a form and posts it to the game
    /// server. deviceType is always "A" and appVersion always comes from the Android setting,
    /// whatever the provider.
    /// </summary>
    IEnumerator startCheckDeviceInfo()
    {
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        string deviceModel = SystemInfo.deviceModel;
        string deviceOS = SystemInfo.operatingSystem;
        string userId = PlayerPrefs.GetString("UserId", string.Empty);
        int userLoginTp = PlayerPrefs.GetInt("UserLoginTp", 0);
        string facebookId = PlayerPrefs.GetString("FacebookId", string.Empty);
        string pushToken = PlayerPrefs.GetString("PushToken", string.Empty);

        WWWForm form = new WWWForm();

        form.AddField("deviceId", deviceId);
        form.AddField("userId", userId);
        form.AddField("userLoginTp", userLoginTp);
        form.AddField("facebookId", facebookId);
        form.AddField("deviceType", "A");
        form.AddField("pushToken", pushToken);
        form.AddField("deviceVersion", deviceOS);
        form.AddField("deviceModel", deviceModel);
        form.AddField("appVersion", GameConfig.appVersion_android);

        // urlPrefix is a format string whose placeholder is filled with the endpoint name.
        string url = string.Format(RunGameData.Instance.urlPrefix, "json_run_userinfo_reg");
        WWW www = new WWW(url, form);

        // Waits for the request; only a response without an error counts as success.
        yield return www;
        if (www.isDone && null == www.error)
        {
            // DeviceId is stored because RequestUserData reads it back from PlayerPrefs rather
            // than taking it as an argument.
            PlayerPrefs.SetString("DeviceId", deviceId);
            PlayerPrefs.Save();
            StartCoroutine(RequestUserData());
        }
        else
        {
            SetMessage("Device registration failed: " + www.error, true);
            enableLoginBtn();
        }
    }

    /// <summary>
    /// Posts the stored device and user ids, has RunGameData parse the response into userData,
    /// copies those fields into PlayerPrefs and enters the game scene.
    /// </summary>
    IEnumerator RequestUserData()
    {
        string deviceId = PlayerPrefs.GetString("DeviceId", string.Empty);
        string userId = PlayerPrefs.GetString("UserId", string.Empty);

        WWWForm form = new WWWForm();

        form.AddField("deviceId", deviceId);
        form.AddField("userId", userId);

        string url = string.Format(RunGameData.Instance.urlPrefix, "json_run_get_userinfo");
        WWW www = new WWW(url, form);

        yield return www;
        Debug.Log("www.text : " + www.text);
        if (www.isDone && null == www.error)
        {
            RunGameData.Instance.ConvertUserData(www.text);
            int pridx = RunGameData.Instance.userData.pridx;
            string deviceId_2 = RunGameData.Instance.userData.device_id;
            string userId_2 = RunGameData.Instance.userData.user_id;
            string nickNm = RunGameData.Instance.userData.nicknm;
            string facebookId_2 = RunGameData.Instance.userData.facebook_id;
            int inviteCnt = RunGameData.Instance.userData.invite_cnt;
            int boost_1 = RunGameData.Instance.userData.boost_1;
            int boost_2 = RunGameData.Instance.userData.boost_2;
            int boost_3 = RunGameData.Instance.userData.boost_3;
            int boost_4 = RunGameData.Instance.userData.boost_4;
            int boost_5 = RunGameData.Instance.userData.boost_5;
            int maxHeart = RunGameData.Instance.userData.max_heart;
            int heart = RunGameData.Instance.userData.heart;
            int coin = RunGameData.Instance.userData.coin;
            int point = RunGameData.Instance.userData.point;
            int dayCnt = RunGameData.Instance.userData.daycnt;
            int paymentCnt = RunGameData.Instance.userData.payment_cnt;
            int gameCharcter = RunGameData.Instance.userData.game_charcter;
            string userImage = RunGameData.Instance.userData.user_image;
            int userEventCode = RunGameData.Instance.userData.event_code;

            PlayerPrefs.SetString("FacebookId", facebookId_2);
            PlayerPrefs.SetString("NickNm", nickNm);
            // With full hearts the refill timer and exit date are cleared: heart 5 with max_heart
            // 5 resets RestLifeTimer to 0. With heart 4 the stored timer is kept.
            if (heart >= maxHeart)
            {
                PlayerPrefs.SetFloat("RestLifeTimer", 0);
                PlayerPrefs.SetString("DateOfExit", string.Empty);
            }
            PlayerPrefs.SetInt("MoneyCoins", coin);
            PlayerPrefs.SetInt("MoneyPoints", point);
            PlayerPrefs.SetInt("CapOfLife", maxHeart);
            PlayerPrefs.SetInt("Lifes", heart);
            PlayerPrefs.SetInt("DayCnt", dayCnt);
            PlayerPrefs.SetInt("InviteCnt", inviteCnt);
            PlayerPrefs.SetInt("PaymentCnt", paymentCnt);
            PlayerPrefs.SetInt("GameCharcter", gameCharcter);
            PlayerPrefs.SetInt("EventCode", userEventCode);
            PlayerPrefs.SetString("UserImage", userImage);
            // Every login resets the lobby type to 0.
            PlayerPrefs.SetInt("LobbyTp", 0);
            PlayerPrefs.SetInt("Boost1", boost_1);
            PlayerPrefs.SetInt("Boost2", boost_2);
            PlayerPrefs.SetInt("Boost3", boost_3);
            PlayerPrefs.SetInt("Boost4", boost_4);
            PlayerPrefs.SetInt("Boost5", boost_5);

            // On the first login of a new local day the three popup flags are reset to "Y". Later
            // logins on the same day find a matching date and leave them as they are.
            string newEventDate = DateTime.Now.ToString("yyyyMMdd");
            string currEventDate = PlayerPrefs.GetString("PopupEventDate", string.Empty);
            if (newEventDate != currEventDate)
            {
                PlayerPrefs.SetString("PopupEventDate", newEventDate);
                PlayerPrefs.SetString("PopupEvent_1", "Y");
                PlayerPrefs.SetString("PopupEvent_2", "Y");
                PlayerPrefs.SetString("PopupEvent_3", "Y");
            }
            // CheckEvent is set to "Y" on every successful login, not just once a day.
            PlayerPrefs.SetString("CheckEvent", "Y");


            // Every value above is written before the scene switch so the next scene can read it
            // from PlayerPrefs.
            SceneManager.LoadScene("Run4Luck");
        }
        else
        {
            // A failed user data request returns the player to the login buttons.
            SetMessage("User data request failed: " + www.error, true);
            enableLoginBtn();
        }
    }
}
