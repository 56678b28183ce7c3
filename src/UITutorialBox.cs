/*
 * Holds the tutorial message box: Start fills its text from the localized strings, and the show
 * and OK handlers toggle the box with a sound. IsActiveMessageBox lets other scripts test whether
 * it is on screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITutorialBox : MonoBehaviour
{
    private static UITutorialBox _singleton;
    public GameObject _messageBox;
    public Text _dialog_tutorial_text;
    public static UITutorialBox GetInstance()
    { return _singleton; }
    private void Awake() { _singleton = this; }
    void Start()
    {
        _dialog_tutorial_text.text = GameLanguage.main["etc_egg_tutorial"];
    }

    // 튜토리얼 메시지 상자 보이기
    public void ShowMessageBox()
    {
        AudioPlayer.GetInstance().effect_02.play();
        _messageBox.SetActive(true);
    }

    // 튜토리얼 메시지 상자 숨기기
    public void OnMessageBoxOk()
    {
        AudioPlayer.GetInstance().effect_02.play();
        _messageBox.SetActive(false);
    }

    /// <summary>
    /// Reads activeSelf, so it reports the box's own flag even if a parent is hidden.
    /// </summary>
    public bool IsActiveMessageBox()
    {
        return _messageBox.activeSelf;
    }

}
