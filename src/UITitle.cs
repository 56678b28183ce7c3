/*
 * Drives the title screen. It reveals the single and multi play buttons once the intro animation
 * ends, opens menu panels, and switches between the title, single play and multiplayer views. Each
 * play and menu handler first checks the PlayFab client login and, without it, sends the player to
 * the Login scene through OnLogout. Both play modes also need webcam permission, and multiplayer
 * waits for a server check of the device's UTC time before connecting. A static instance set in
 * Awake lets other scripts reach it and its message dialog.
 */
using GooglePlayGames;
using P31RestKit;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using PlayFab;

public class UITitle : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so GetInstance returns null until this object has awoken.
    /// </summary>
    private static UITitle _singleton;

    public GameObject _main;
    public GameObject _Title;
    public GameObject _SinglePlay;
    public GameObject _MultiPlay;

    public GameObject _ButtonSingle;
    public GameObject _ButtonMulti;
    public GameObject _Inventory;
    public GameObject _Ranking;
    public GameObject _Profile;
    public GameObject _CoinStore;

    public GameObject _DialogPanel;
    public UnityEngine.UI.Text _DialogText;

    public UISpriteAnimation _sprAni_main;

    [HideInInspector]
    public string _playFabID = "";
    private int cameraPermission;

    public static UITitle GetInstance()
    { return _singleton; }
    private void Awake() { _singleton = this; }
    void Start ()
    {
        PlayFabSettings.TitleId = "YOUR_TITLE_ID";
    }
	
	// Update is called once per frame
	void Update ()
    {
        // 인트로 출력 완료
        if (_sprAni_main != null && _sprAni_main.isActiveAndEnabled && _sprAni_main.IsEndAni())
        {
            // The activeSelf checks make the reveal happen once per intro run; without them Run
            // would restart on both buttons every frame while the intro stays finished.
            if (!_ButtonSingle.activeSelf)
            {
                _ButtonSingle.SetActive(true);
                _ButtonSingle.GetComponent<UISpriteAnimation>().Run();
            }
            if (!_ButtonMulti.activeSelf)
            {
                _ButtonMulti.SetActive(true);
                _ButtonMulti.GetComponent<UISpriteAnimation>().Run();
            }
        }
    }


    
    // 메시지 출력
    public void showMsgDialog(string message)
    {
        AudioPlayer.GetInstance().effect_02.play();
        _DialogText.text = message;
        _DialogPanel.SetActive(true);
    }
    // 메시지 숨김
    public void hideMsgDialog()
    {
        AudioPlayer.GetInstance().effect_02.play();
        _DialogPanel.SetActive(false);
    }

    /// <summary>
    /// Replays the intro and hides both buttons, so Update reveals them again, animated, when the
    /// intro ends.
    /// </summary>
    public void RunAni()
    {
        _sprAni_main.Run();
        _ButtonSingle.SetActive(false);
        _ButtonMulti.SetActive(false);
    }

    public void OnSinglePlay()
    {
        // Without a PlayFab session nothing else runs and the Login scene is loaded instead.
        if (!IsLogin())
        {
            OnLogout();
            return;
        }

        AudioPlayer.GetInstance().gameEnter.play();

        // Only permission is checked here; the enter sound has already played even when the start
        // is refused.
        if (!Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            showMsgDialog(GameLanguage.main["setup_camera"]);
            return;
        }

        _sprAni_main.EndAni();
        _Title.SetActive(false);
        _SinglePlay.SetActive(true);
        _MultiPlay.SetActive(false);

        AdMobManager.GetInstance().ShowBannerAd();

        // 에그 생성기 활성화
        RandomEggSpawner.GetInstance().initEggCount = 0;
        RandomEggSpawner.GetInstance().isInitEgg = false;
        RandomEggSpawner.GetInstance().m_background.SetActive(false);
        RandomEggSpawner.GetInstance().m_loading.SetActive(false);
        // initEggCount and isInitEgg are reset and the background and loading objects hidden
        // before ResetSpawn(true) starts a new round.
        RandomEggSpawner.GetInstance().ResetSpawn(true);
        
        SinglePlayMarker.GetInstance().RemoveAllMarker();
        // Old markers and every child of the Box_List object, if one exists, are cleared before
        // the player marker is created again.
        GameObject singlePlayPrefab = GameObject.Find("Box_List");
        if (singlePlayPrefab != null)
        {
            // Destroy takes effect at the end of the frame, so childCount stays fixed during the
            // loop and index i reaches every child.
            for (int i = 0; i < singlePlayPrefab.transform.childCount; i++)
            {
                Destroy(singlePlayPrefab.transform.GetChild(i).gameObject);
            }
        }
        SinglePlayMarker.GetInstance().CreatePlayerMarker();
        TitleData.GetInstance().GetConfigData();


    }

    public void OnMultiPlay()
    {
        if (!IsLogin())
        {
            OnLogout();
            return;
        }

        AudioPlayer.GetInstance().gameEnter.play();

        if (!Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            showMsgDialog(GameLanguage.main["setup_camera"]);
            return;
        }

        // The multiplayer view opens only after checkCurTime gets a "Y" flag back from the server.
        StartCoroutine(checkCurTime());
    }

    /// <summary>
    /// Shows the multiplayer view and connects; RoomList.Login is skipped when no PlayFab session
    /// is live.
    /// </summary>
    public void OnMuntiConnect()
    {
        _sprAni_main.EndAni();
        _Title.SetActive(false);
        _SinglePlay.SetActive(false);
        _MultiPlay.SetActive(true);

        RoomCreateOrJoin.GetInstance().Connect();
        if (PlayFabClientAPI.IsClientLoggedIn())
        {
            RoomList.GetInstance().Login();
        }

    }
    // 로그아웃
    public void OnLogout()
    {
        // A Google login also signs out of Play Games before the Login scene loads.
        if (PlayerPrefs.GetInt("UserLoginTp", 0) == (int)LoginType.Google)
        {
            PlayGamesPlatform.Instance.SignOut();
        }

        SceneManager.LoadScene("Login");
    }
    // 평점 주기
    public void OnBRateUs()
    {
        Application.OpenURL(GameConfig.marketUrl);
    }
    // 랭킹 보기
    public void OnBRanking()
    {
        if (!IsLogin())
        {
            OnLogout();
            return;
        }

        AudioPlayer.GetInstance().effect_03.play();
        _Ranking.GetComponent<UIRanking>().Open();
    }
    // 인벤토리 보기
    public void OnBIventory()
    {
        if (!IsLogin())
        {
            OnLogout();
            return;
        }

        AudioPlayer.GetInstance().effect_03.play();
        _Inventory.GetComponent<UIInventory>().Open();
    }
    // 프로필 보기
    public void OnBProfile()
    {
        if (!IsLogin())
        {
            OnLogout();
            return;
        }

        AudioPlayer.GetInstance().effect_03.play();
        _Profile.GetComponent<UIProfile>().Open();
    }
    // 코인 스토어
    public void OnBCoinStore()
    {
        if (!IsLogin())
        {
            OnLogout();
            return;
        }

        AudioPlayer.GetInstance().effect_03.play();
        _CoinStore.GetComponent<UICoinStore>().Open();
        
    }
    // 로그인 여부 체크
    public bool IsLogin()
    {
        return PlayFabClientAPI.IsClientLoggedIn();
    }


    /// <summary>
    /// Posts the device's UTC time as a 14-digit yyyyMMddHHmmss string to the endpoint built from
    /// urlPrefix, then acts on the parsed result flag.
    /// </summary>
    private IEnumerator checkCurTime() {

        string checkTime = DateTime.UtcNow.ToString("yyyyMMddHHmmss");

        WWWForm form = new WWWForm();
        form.AddField("checkTime", checkTime);

		string url = string.Format(RunGameData.Instance.urlPrefix, "json_run_utctime_check");
        WWW www = new WWW(url, form);
        // Yielding the WWW suspends the coroutine until the request finishes.
        yield return www;

        Debug.Log("json_run_time_checkcoin_free www.text : " + www.text);
		Debug.Log ("www.error : " + www.error);

        // On a request error nothing is shown and the player stays on the title screen.
        if( www.isDone && www.error == null){
            // 결과값 파싱
            RunGameData.Instance.ConvertResultFlag(www.text);
            // 서버 체크 타임 

            string responseCode = RunGameData.Instance.resultFlag.result_flag;
            Debug.Log("responseCode : " + responseCode);
            // "N" shows the time setup message, "Y" opens multiplayer, and any other flag is
            // ignored.
            switch( responseCode ){
                case "N":
                    showMsgDialog(GameLanguage.main["setup_time"]);
                    break;
                case "Y":
                    OnMuntiConnect(); 
                    break;
                default: 
                    break;
            }

        }
       
    }
}
