/*
 * Offers the most recently awakened instance as a static singleton and runs a shared message box.
 * ShowMessageBox plays a click sound, sets the text and shows the box. OnMessageBoxOk hides it
 * and, if isAlreadyConnect is set, clears that flag and leaves the current Photon room, so the
 * flag must be set before the player presses OK.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using PlayFab;
using PlayFab.ClientModels;
using Facebook.Unity;
using UnityEngine.UI;

public class UIMain : MonoBehaviour
{
    private static UIMain _singleton;

    public GameObject _messageBox;             // 메시지 박스 GameObject
    public Text _messageBoxText;       // 메시지 박스 메시지 텍스트

    public bool isAlreadyConnect = false;

    public static UIMain GetInstance()
    {
        return _singleton;
    }

    /// <summary>
    /// GetInstance returns null until an instance has awakened; after that it returns the last one
    /// to do so.
    /// </summary>
    void Awake()
    {
        _singleton = this;
    }
    
    /// <summary>
    /// 메시지를 보여준다.
    /// </summary>
    /// <param name="message"></param>
    public void ShowMessageBox(string message)
    {
        AudioPlayer.GetInstance().effect_02.play();

        _messageBoxText.text = message;
        _messageBox.SetActive(true);
    }

    public void OnMessageBoxOk()
    {
        AudioPlayer.GetInstance().effect_02.play();

        _messageBox.SetActive(false);

        if(isAlreadyConnect)
        {
            isAlreadyConnect = false;
            PhotonNetwork.LeaveRoom();
        }
        
    }

    /// <summary>
    /// 메시지가 보이는지 확인하기
    /// </summary>
    /// <returns></returns>
    public bool IsActiveMessageBox()
    {
        return _messageBox.activeSelf;
    }
}
