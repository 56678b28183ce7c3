using UnityEngine;
using ExitGames.Client.Photon;

public class UIManager : MonoBehaviour
{
    public GameObject _ui_lobby;               // 로비 UI GameObject
    public GameObject _ui_game;               // 게임 UI GameObject

    void Update()
    {
        // Checked every frame, so the game UI is shown exactly while inside a room and the lobby
        // UI at all other times.
        if (PhotonNetwork.inRoom)   // 현재 룸에 입장해 있는가?
        {
            _ui_game.SetActive(true);
            _ui_lobby.SetActive(false);
        }
        else
        {
            _ui_game.SetActive(false);
            _ui_lobby.SetActive(true);
        }
    }
}
