/*
 * Connects to Photon and joins a room by code, creating it when missing, with the given player
 * cap; Awake sets the singleton.
 */
using UnityEngine;

public class RoomCreateOrJoin : MonoBehaviour
{
	private static RoomCreateOrJoin _singleton;

	public static RoomCreateOrJoin GetInstance()
	{
		return _singleton;
	}

	void Awake()
	{
		_singleton = this;
	}

	public void Connect()
	{
		PhotonNetwork.ConnectUsingSettings(GameConfig.appVersion_android);
	}

	public void JoinRoom(string roomCode, int maxPlayer)
	{
		RoomOptions options = new RoomOptions();
		// The cast to byte wraps values above 255, so 256 becomes 0.
		options.MaxPlayers = (byte)maxPlayer;
		PhotonNetwork.JoinOrCreateRoom(roomCode, options, TypedLobby.Default);
	}
}
