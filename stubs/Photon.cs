// Stand-in for Photon Unity Networking (the multiplayer server): a connection and the rooms that exist,
// kept in memory for the process.
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon { internal static class Placeholder { } }

public class RoomInfo { public string Name; public int PlayerCount; public byte MaxPlayers; }
public class RoomOptions { public byte MaxPlayers; }
public class TypedLobby { public static readonly TypedLobby Default = new TypedLobby(); }

public static class PhotonNetwork
{
	static List<RoomInfo> _rooms = new List<RoomInfo>();
	static RoomInfo _room;
	public static bool connectedAndReady { get; private set; }
	public static bool inRoom { get { return _room != null; } }
	public static int countOfRooms { get { return _rooms.Count; } }

	/// <summary>For tests: disconnects and forgets every room.</summary>
	public static void Reset() { _rooms.Clear(); _room = null; connectedAndReady = false; }

	public static bool ConnectUsingSettings(string gameVersion) { connectedAndReady = true; return true; }
	public static RoomInfo[] GetRoomList() { return _rooms.ToArray(); }

	// Enters the named room, making it when new; false when not connected, already in a room or the room is full.
	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!connectedAndReady || _room != null) return false;
		var room = _rooms.FirstOrDefault(r => r.Name == roomName);
		if (room == null) _rooms.Add(room = new RoomInfo { Name = roomName, MaxPlayers = roomOptions == null ? (byte)0 : roomOptions.MaxPlayers });
		else if (room.MaxPlayers > 0 && room.PlayerCount >= room.MaxPlayers) return false;
		room.PlayerCount++; _room = room;
		return true;
	}

	// Leaves the room; a room nobody is left in is gone.
	public static bool LeaveRoom()
	{
		if (_room == null) return false;
		if (--_room.PlayerCount <= 0) _rooms.Remove(_room);
		_room = null;
		return true;
	}
}
