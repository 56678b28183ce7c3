/*
 * Puts the player's marker on the map at UserPlayer's longitude and latitude, clears all markers,
 * and passes collected coins on to PlayerData; Awake sets the singleton.
 */
using UnityEngine;

public class SinglePlayMarker : MonoBehaviour
{
	private static SinglePlayMarker _singleton;

	public Texture2D _playerMarker;

	public static SinglePlayMarker GetInstance()
	{
		return _singleton;
	}

	void Awake()
	{
		_singleton = this;
	}

	public void CreatePlayerMarker()
	{
		OnlineMaps.instance.AddMarker(UserPlayer.GetInstance()._longitude, UserPlayer.GetInstance()._latitude, _playerMarker, string.Empty);
	}

	public void RemoveAllMarker()
	{
		OnlineMaps.instance.RemoveAllMarkers();
	}

	public void AddCoin(int itemId)
	{
		PlayerData.GetInstance().AddCoin(itemId);
	}
}
